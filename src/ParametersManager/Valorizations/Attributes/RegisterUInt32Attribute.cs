/*
 * Fixes the register's base type to a 32-bit unsigned value held by a UInt32 attribute. It
 * converts that value and its field values to and from bytes and bit arrays in the machine's byte
 * order.
 */
using System;
using System.Collections;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Valorizations.Attributes
{
    public sealed class RegisterUInt32Attribute: RegisterTemplateAttribute<UInt32>
    {
        public RegisterUInt32Attribute(IDataType type, String myId, Boolean asConstant, String initialValue)
            : base(type, myId, asConstant, initialValue, UInt32TypeFactory._UInt32Type)
        {
        }

        protected override byte[] GetInternalValueInByteArray()
        {
            UInt32Attribute attr = Value as UInt32Attribute;
            return BitConverter.GetBytes(attr.Value);
        }

        protected override object ConvertBitArrayToBaseTypeValue(BitArray bitArray)
        {
            // Four bytes hold at most 32 bits: a BitArray with more bits makes CopyTo throw, and
            // fewer bits leave the high bytes zero.
            byte[] tmpByteArray = new byte[4];
            bitArray.CopyTo(tmpByteArray, 0);
            return BitConverter.ToUInt32(tmpByteArray, 0);
        }

        protected override byte[] GetFiedlValueInByteArray(FieldAttribute field)
        {
            UInt32Attribute attribute = field._value as UInt32Attribute;
            return BitConverter.GetBytes(attribute.Value);
        }
        public override byte[] AsBytes()
        {
            return BitConverter.GetBytes((UInt32)InternalValue.AsObject());
        }
    }
}
