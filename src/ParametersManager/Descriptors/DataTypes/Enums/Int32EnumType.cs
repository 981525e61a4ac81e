/*
 * Specializes the generic enumeration type for Int32 item values, which are parsed through the
 * Int32 data type given to the base constructor.
 */
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Descriptors.DataTypes.Enums
{
    internal class Int32EnumType : EnumType< System.Int32 >
    {
        public Int32EnumType(string myId)
            : base(myId, Int32TypeFactory._Int32Type)
        {
        }

        /// <summary>
        /// Reached only through the base InstantiateAttribute, after it has confirmed that
        /// initialValue is a known item code.
        /// </summary>
        protected override Attribute InstantiateSpecificEnum( string attributeId, bool asConstant, string initialValue )
        {
            return new Int32EnumAttribute( this, attributeId, asConstant, initialValue );
        }
    }
}
