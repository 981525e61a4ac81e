using System;

namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>String type factory.</summary>
	sealed internal class StringTypeFactory : StaticDataTypeFactory
	{
		/// <summary>String type instance.</summary>
		public StringTypeFactory()
			: base(StringTypeFactory._StringType)
		{
			//nothing to do	
		}
		/// <summary>
		/// A single StringType is shared by every StringTypeFactory. It is initialized before any
		/// constructor uses it.
		/// </summary>
		internal static readonly StringType _StringType = new StringType();
	}
}
