/*
 * Creates one DoubleType when the class is initialized and passes that single instance to the
 * StaticDataTypeFactory base, so every DoubleTypeFactory shares it.
 */
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Descriptors.DataTypes
{
	internal sealed class DoubleTypeFactory : StaticDataTypeFactory
	{
		#region class constants:

		internal static readonly DoubleType _DoubleType = new DoubleType();
		#endregion

		#region instantiation and initialisation:

		public DoubleTypeFactory()
			: base(_DoubleType)
		{ }
		#endregion
	}
}
