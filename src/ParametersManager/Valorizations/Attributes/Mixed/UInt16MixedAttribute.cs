using ParametersManager.Descriptors.DataTypes.Mixed;

namespace ParametersManager.Valorizations.Attributes.Mixed
{
    /// <summary>
    /// Mixed attribute over 16-bit unsigned values.
    /// </summary>
    public sealed class UInt16MixedAttribute
        : MixedAttribute<ushort>
    {
        /// <summary>
        /// Constructeur.
        /// </summary>
        /// <param name="myDataType">Le type de donnée original de l'attribut à créer.</param>
        public UInt16MixedAttribute(MixedType<ushort> myDataType, string myId, bool asConstant, string myInitialValue)
            : base(myDataType, myId, asConstant, myInitialValue)
        {}
    }
}
