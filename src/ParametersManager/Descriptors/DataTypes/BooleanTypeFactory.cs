namespace ParametersManager.Descriptors.DataTypes
{
	/// <summary>
	/// Managed factory for the Boolean data type.
	/// </summary>
	internal sealed class BooleanTypeFactory : StaticDataTypeFactory
	{
        #region Constants
        /// <summary>
        /// Shared instance, also used directly by operations such as BinaryLogicOperation to build
        /// result attributes.
        /// </summary>
        internal static readonly BooleanType _BooleanType = new BooleanType();
        #endregion

        /// <summary>
		/// Builds a Boolean type factory.
		/// </summary>
		/// <remarks>
		/// Just initiates the associated standard DataTypeFactory and the Boolean type.
		/// </remarks>
        public BooleanTypeFactory()
			: base(_BooleanType)
		{
		}
	}
}
