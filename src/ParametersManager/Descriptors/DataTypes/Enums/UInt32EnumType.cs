/*
 * Specializes the generic enumeration type for UInt32 item values, which are parsed through the
 * UInt32 data type given to the base constructor.
 */
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Descriptors.DataTypes.Enums
{
    internal class UInt32EnumType : EnumType< System.UInt32 >
    {
        public UInt32EnumType(string myId)
            : base(myId, UInt32TypeFactory._UInt32Type)
        {
        }

        /// <summary>
        /// Reached only through the base InstantiateAttribute, after it has confirmed that
        /// initialValue is a known item code.
        /// </summary>
        protected override Attribute InstantiateSpecificEnum( string attributeId, bool asConstant, string initialValue )
        {
            return new UInt32EnumAttribute( this, attributeId, asConstant, initialValue );
        }
    }
}
