/*
 * Mixed data type whose numeric part is the shared UInt32 type and whose enum part is a UInt32
 * enum type; it creates UInt32MixedAttribute values.
 */
using System;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Mixed;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Descriptors.DataTypes.Mixed
{
    internal class UInt32MixedType : MixedType<uint>
    {
        /// <summary>
        /// Each instance builds its own enum type with id "Enum" but reuses the single static
        /// UInt32 numeric type.
        /// </summary>
        public UInt32MixedType(string myId)
            : base(myId, UInt32TypeFactory._UInt32Type, new UInt32EnumType("Enum")) { }

        public override Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
        {
            return new UInt32MixedAttribute(this, attributeId, asConstant, initialValue);
        }
    }
}
