using System;

namespace ArchitectureLayer.Architecture.Attributes
{
	/// <summary>
	/// Base type for defining attribute to publish ports
	/// </summary>
	public abstract class FunctionalPortAttribute:Attribute
	{
		private string portId = string.Empty;

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="publishedPortId">published port id</param>
		protected FunctionalPortAttribute(string publishedPortId)
		{
			// Stored as given; a null id is kept as null and replaces the empty default.
			portId=publishedPortId;
		}

		/// <summary>
		/// Gets the id of the port
		/// </summary>
		public string PublishedPortId
		{
			get { return portId; }
		}
	}
}
