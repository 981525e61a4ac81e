using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Operations.List
{
    /// <summary>
    /// Adds the value of an item attribute at the end of a list attribute of the same base type.
    /// </summary>
    internal sealed class AddToListOperationSignature<BaseType, AttributeType> : AddToListOperationSignature where AttributeType : Attribute
    {
        public AddToListOperationSignature(IDataType listDataType, IDataType valueType)
            : base(listDataType, valueType)
        { }

        public override void ExecuteOperation(IAttribute listOperand, IAttribute itemOperand)
        {
            ListTemplateAttribute<BaseType> myListOperand = (ListTemplateAttribute<BaseType>)listOperand;
            AttributeType myItemOperand = (AttributeType)itemOperand;
            myListOperand.Add((BaseType)myItemOperand.AsObject());
        }
    }
}
