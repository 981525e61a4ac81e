using System;

namespace ArchitectureLayer.Architecture.Attributes
{
	/// <summary>
	/// Information provided by metacomponent.
	/// Surrounds fields defining "SynchronousInformation. Ignores others fields.
	/// This attribute is used for Informations.RegisterInformations and is accessible with private scope.
	/// </summary>
	[AttributeUsage(AttributeTargets.Field, Inherited = false, AllowMultiple = false)]
	public class ProvidedInformation : Attribute
	{
		#region constructors
		/// <summary>
		/// Constructor.
		/// </summary>
		/// <returns>Nothing.</returns>
		public ProvidedInformation() { }
		#endregion
	}
}
