/*
 * Subclasses supply only their signature list. Execute does the operand checks, the signature
 * search and the building of the result id that every comparison shares.
 */
using System.Collections.Generic;
using System.Text;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Comparison
{
    /// <summary>
    /// Compares two operands with the first of its signatures that accepts their types, and
    /// returns the answer as a constant boolean attribute named name_id1_id2.
    /// </summary>
    internal abstract class ComparisonOperation : Operation
    {
        protected ComparisonOperation(IEnumerable<OperationSignatureBase> operationSignatures)
            : base(operationSignatures)
        {
        }

        public override IAttribute Execute(params IAttribute[] operands)
        {
            // Exactly two non-null operands are required; any other count, or a null operand,
            // throws before any signature is tried.
            if ((operands.Length != TwoArguments) || (operands[0] == null) || (operands[1] == null))
            {
                throw new OperandsNotValidException();
            }

            // The stored order decides which signature is used: when several accept the same pair
            // of data types, the earlier one wins. The cast requires every stored signature to be
            // a ComparisonOperationSignature.
            foreach (ComparisonOperationSignature signature in operationSignatures)
            {
                if (signature.CheckArguments(operands[0].DataType, operands[1].DataType))
                {
                    bool result = signature.ExecuteComparison(operands[0], operands[1]);

                    // Example: signature Equal with operand ids a and b gives Equal, separator, a,
                    // separator, b.
                    StringBuilder attributeId = new StringBuilder(signature.Name);
                    attributeId.Append(OperationResultSeparator);
                    attributeId.Append(operands[0].Id);
                    attributeId.Append(OperationResultSeparator);
                    attributeId.Append(operands[1].Id);

                    return BooleanTypeFactory._BooleanType.InstantiateAttribute(attributeId.ToString(), true, result ? "True" : "False");
                }
            }
            // Reached only when no signature accepted the two data types.
            throw new OperandsNotValidException();
        }
    }
}
