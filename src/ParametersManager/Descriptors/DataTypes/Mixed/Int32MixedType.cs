/*
 * Defines a mixed type over Int32 that pairs the shared Int32 data type with its own Int32 enum
 * type whose id is "Enum". Attributes of this type are created as Int32MixedAttribute instances
 * bound to this type.
 */
namespace ParametersManager.Descriptors.DataTypes.Mixed
{
    using ParametersManager.Descriptors.DataTypes.Enums;
    using ParametersManager.Valorizations.Attributes.Mixed;

    /// <summary>
    /// Type mixte basé sur le type Int32.
    /// </summary>
    internal class Int32MixedType : MixedType<int>
    {
        public Int32MixedType(string myId)
            : base(myId, Int32TypeFactory._Int32Type, new Int32EnumType("Enum"))
        {
        }

        public override ParametersManager.Valorizations.Attributes.Attribute InstantiateAttribute(string attributeId, bool asConstant, string initialValue)
        {
            return new Int32MixedAttribute(this, attributeId, asConstant, initialValue);
        }
    }
}
