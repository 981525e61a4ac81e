namespace ParametersManager.Descriptors.DataTypes
{
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Attributes.Ranges;
    using Tools;

    /// <summary>
    /// Describes object representing factory of the PairDoubleType class.
    /// </summary>
    internal sealed class PairDoubleTypeFactory : StaticDataTypeFactory
    {
        /// <summary>
        /// Unique object representing pair of double type.
        /// </summary>
        internal static readonly PairDoubleType _PairDoubleType = new PairDoubleType();

        /// <summary>
        /// Initializes a new instance of the PairDoubleTypeFactory class.
        /// </summary>
        public PairDoubleTypeFactory()
            : base(_PairDoubleType)
        {
        }
    }
}
