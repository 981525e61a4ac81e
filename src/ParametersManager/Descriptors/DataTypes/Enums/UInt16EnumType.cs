/*
 * Specializes the generic enumeration type for UInt16 item values, which are parsed through the
 * UInt16 data type given to the base constructor.
 */
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Descriptors.DataTypes.Enums
{
    internal class UInt16EnumType : EnumType< System.UInt16 >
    {
        public UInt16EnumType(string myId)
            : base(myId, UInt16TypeFactory._UInt16Type)
        {
        }

        /// <summary>
        /// Reached only through the base InstantiateAttribute, after it has confirmed that
        /// initialValue is a known item code.
        /// </summary>
        protected override Attribute InstantiateSpecificEnum( string attributeId, bool asConstant, string initialValue )
        {
            return new UInt16EnumAttribute( this, attributeId, asConstant, initialValue );
        }
    }
}
