/*
 * Specializes the generic enumeration type for Int16 item values, which are parsed through the
 * Int16 data type given to the base constructor.
 */
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Descriptors.DataTypes.Enums
{
    internal class Int16EnumType : EnumType< System.Int16 >
    {
        public Int16EnumType(string myId)
            : base( myId, Int16TypeFactory._Int16Type )
        {
        }

        /// <summary>
        /// Reached only through the base InstantiateAttribute, after it has confirmed that
        /// initialValue is a known item code.
        /// </summary>
        protected override Attribute InstantiateSpecificEnum( string attributeId, bool asConstant, string initialValue )
        {
            return new Int16EnumAttribute( this, attributeId, asConstant, initialValue );
        }
    }
}
