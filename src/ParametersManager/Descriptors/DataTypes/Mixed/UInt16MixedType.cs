/*
 * Mixed data type over ushort that pairs the UInt16 type with a UInt16 enumeration type whose id
 * is "Enum", and creates UInt16MixedAttribute instances bound to itself.
 */
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Mixed;

namespace ParametersManager.Descriptors.DataTypes.Mixed {
    internal class UInt16MixedType : MixedType<ushort> {
        public UInt16MixedType(string myId)
            : base(myId, UInt16TypeFactory._UInt16Type, new UInt16EnumType("Enum")) {
            // Nothing to do
        }

        public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue) {
            return new UInt16MixedAttribute(this, attributeId, asConstant, initialValue);
        }
    }
}
