/*
 * Base conversion operation that turns an attribute into a value of an enumeration type given as
 * the second operand. It checks both operands, then hands the conversion to the first signature
 * whose operand type supports the source's data type.
 */
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Operations.Conversions
{
    abstract class ConvertToEnum : Operation
    {
        protected ConvertToEnum(IEnumerable<OperationSignatureBase> operationSignatures)
            :
            base(operationSignatures)
        {
        }

        public override IAttribute Execute(params IAttribute[] operands)
        {
            // At least two operands are expected; with fewer, this indexing throws before any
            // validation runs.
            IAttribute sourceOperand = operands[0];
            IAttribute typeOperand = operands[1];
            if((sourceOperand == null) || (typeOperand == null))
            {
                throw new OperandsNotValidException();
            }

            // The second operand must be a type attribute naming the target enumeration; any other
            // kind is rejected.
            TypeAttribute resultTypeOperand = typeOperand as TypeAttribute;
            if(resultTypeOperand == null)
            {
                throw new OperandsNotValidException();
            }

            IDataType sourceType = sourceOperand.DataType;
            bool operandIsSupported = false;

            IAttribute result = null;
            // Every stored signature must be a ConvertToEnumSignature for this cast to succeed.
            // Signatures are tried in stored order, so when several support the source type, the
            // first one wins.
            foreach(ConvertToEnumSignature signature in operationSignatures)
            {
                if(signature.OperandType.SupportsType(sourceType))
                {
                    operandIsSupported = true;
                    result = signature.Convert(sourceOperand, resultTypeOperand);
                    break;
                }
            }

            if(!operandIsSupported)
            {
                throw new OperandsNotValidException();
            }

            return result;
        }
    }
}
