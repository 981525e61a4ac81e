using System;

namespace ArchitectureLayer.Architecture.Attributes
{
	/// <summary>
	/// Defines informations used to identify a functional port
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
	public class ProvidedService:Attribute
	{
        /// <summary>
        /// Constructor
        /// </summary>
		public ProvidedService()
		{
		}
	}
}
