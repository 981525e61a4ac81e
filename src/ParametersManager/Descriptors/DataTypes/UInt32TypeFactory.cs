/*
 * Creates one UInt32Type when the class is initialized and passes that single instance to the
 * StaticDataTypeFactory base, so every UInt32TypeFactory shares it.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Descriptors.DataTypes
{
	internal sealed class UInt32TypeFactory : StaticDataTypeFactory
	{
		#region class constants:

		internal static readonly UInt32Type _UInt32Type = new UInt32Type();
		#endregion

		#region instantiation and initialisation:

		public UInt32TypeFactory()
			: base(_UInt32Type)
		{ }
		#endregion
	}
}
