/*
 * Defines the signed 16-bit mixed data type by pairing the plain Int16 type with an Int16
 * enumeration type whose id is "Enum", and makes it create Int16MixedAttribute values.
 */
using System;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Mixed;

namespace ParametersManager.Descriptors.DataTypes.Mixed
{
    public class Int16MixedType : MixedType<short>
    {
        public Int16MixedType(string myId)
            :
            base(myId, Int16TypeFactory._Int16Type, new Int16EnumType("Enum"))
        {
        }

        public override Valorizations.Attributes.Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
        {
            // The constant flag and the initial string are passed to the attribute unchanged, and
            // this type becomes the attribute's data type.
            return new Int16MixedAttribute(this, attributeId, asConstant, initialValue);
        }
    }
}
