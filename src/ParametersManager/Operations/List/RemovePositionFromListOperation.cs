/*
 * Implements "RemoveAtList", which deletes the item at an Int32 index from a list attribute in
 * place. There is one signature for each of five list types: Int16, Int32, UInt16, UInt32 and
 * strings. Execute picks the signature whose list and index type ids match the operands and lets
 * it perform the removal.
 */
namespace ParametersManager.Operations.List
{
    using ParametersManager.Descriptors.DataTypes;
    using ParametersManager.Operations;
    using ParametersManager.Valorizations.Attributes;

    internal sealed class RemovePositionFromListOperation : Operation
    {
        public const string _OperationName = "RemoveAtList";

        internal static readonly OperationSignatureBase[] s_OperationSignatureBaseArray =  new OperationSignatureBase[]{
            new RemovePositionFromListOperationSignature(ListTypeFactory._ListOfInt16Type),
            new RemovePositionFromListOperationSignature(ListTypeFactory._ListOfInt32Type),
            new RemovePositionFromListOperationSignature(ListTypeFactory._ListOfUInt16Type),
            new RemovePositionFromListOperationSignature(ListTypeFactory._ListOfUInt32Type),
            new RemovePositionFromListOperationSignature(ListTypeFactory._ListOfStringsType),
        };

        public RemovePositionFromListOperation()
            : base(s_OperationSignatureBaseArray)
        {
        }

        public override IAttribute Execute(params IAttribute[] operands)
        {
            IAttribute listOperand = operands[0];
            IAttribute itemOperand = operands[1];

            // If either operand is null, the call stops here, before any signature lookup.
            if (listOperand == null || itemOperand == null)
            {
                throw new OperandsNotValidException();
            }

            IDataType listType = listOperand.DataType;
            IDataType itemType = itemOperand.DataType;
            
            bool operationFound = false;
            foreach (RemovePositionFromListOperationSignature operationSignature in this.operationSignatures)
            {
                // Matching is done by type id, and every signature's index type is Int32, so an
                // index of any other type finds no signature and leads to
                // OperandsNotValidException.
                if (operationSignature.IndexType.Id.Equals(itemType.Id)
                    && operationSignature.DataType.Id.Equals(listType.Id))
                {
                    operationSignature.ExecuteOperation(listOperand, itemOperand);
                    operationFound = true;
                    break;
                }
            }

            if (!operationFound)
            {
                throw new OperandsNotValidException();
            }

            // The list operand has already been changed in place; no result attribute is produced,
            // so callers always get null.
            return null;
        }
    }
}
