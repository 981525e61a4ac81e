/*
 * Base class for two-operand Boolean operations. Execute checks for exactly two non-null
 * BooleanAttribute operands, lets the subclass compute the bool through ComputeResult, and wraps
 * the outcome in a new constant Boolean attribute. The result's id joins the operation name and
 * both operand ids with underscores, and its value is the text "True" or "False".
 */
using System.Collections.Generic;
using System.Text;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.BinaryLogic {
    internal abstract class BinaryLogicOperation : Operation {
        private readonly string operationName;

        /// <summary>
        /// Registers one signature and keeps its name, which becomes the prefix of every result id.
        /// </summary>
        protected BinaryLogicOperation(OperationSignatureBase operationSignature)
            : base(new List<OperationSignatureBase> {operationSignature}) {
            operationName = operationSignature.Name;
        }

        public override IAttribute Execute(params IAttribute[] operands) {
            // TwoArguments comes from Operation; a wrong count, a null operand or a non-Boolean
            // operand each raise OperandsNotValidException before any computation.
            if (operands.Length != TwoArguments) {
                throw new OperandsNotValidException();
            }
            IAttribute argument1 = operands[0];
            IAttribute argument2 = operands[1];
            if ((argument1 == null) || (argument2 == null)) {
                throw new OperandsNotValidException();
            }

            bool valid1 = typeof (BooleanAttribute).IsInstanceOfType(argument1);
            bool valid2 = typeof (BooleanAttribute).IsInstanceOfType(argument2);

            if (!valid1 || !valid2) {
                throw new OperandsNotValidException();
            }

            BooleanAttribute arg1 = (BooleanAttribute) operands[0];
            BooleanAttribute arg2 = (BooleanAttribute) operands[1];
            bool result = ComputeResult(arg1, arg2);
            string resultValue = "False";
            if (result) {
                resultValue = "True";
            }

            // For example, an operation named "And" applied to operands "a" and "b" gives the id
            // "And_a_b".
            StringBuilder attributeId = new StringBuilder(operationName);
            attributeId.Append("_");
            attributeId.Append(arg1.Id);
            attributeId.Append("_");
            attributeId.Append(arg2.Id);
            
            BooleanAttribute resultAttribute = BooleanTypeFactory._BooleanType.InstantiateAttribute(attributeId.ToString(),
                                                                                                 true,
                                                                                                 resultValue) as BooleanAttribute;
            return resultAttribute;
        }

        protected abstract bool ComputeResult(BooleanAttribute argument1, BooleanAttribute argument2);
    }
}
