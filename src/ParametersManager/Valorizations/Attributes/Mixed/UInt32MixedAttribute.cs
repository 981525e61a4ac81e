/*
 * Binds the generic mixed attribute to unsigned 32-bit values, and all of its behaviour comes from
 * MixedAttribute<uint>.
 */
using ParametersManager.Descriptors.DataTypes.Mixed;

namespace ParametersManager.Valorizations.Attributes.Mixed
{
    public sealed class UInt32MixedAttribute : MixedAttribute<uint>
    {
        public UInt32MixedAttribute(MixedType<uint> myDataType, string myId, bool asConstant, string myInitialValue)
                : base(myDataType, myId, asConstant, myInitialValue)
        {
        }
    }
}
