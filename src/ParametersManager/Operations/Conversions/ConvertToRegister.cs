/*
 * Conversion operation that produces register attributes from signatures given at construction.
 * Execute takes the first operand, finds the first signature whose operand type supports that
 * operand's type, and returns that signature's converted attribute directly.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Conversions
{
    internal abstract class ConvertToRegister : Operation
    {
        protected ConvertToRegister(IEnumerable<OperationSignatureBase> operationSignatures) 
            : base(operationSignatures)
        {}

        public override IAttribute Execute(params IAttribute[] operands)
        {
            IAttribute opA = operands[0];
            // A null first operand, like an operand type with no matching signature below, throws
            // OperandsNotValidException.
            if (opA == null)
            {
                throw new OperandsNotValidException();
            }
            var opADataType = opA.DataType;
            bool found = false;
            IAttribute result = null;
            foreach (var operationSignature in operationSignatures)
            {
                // Entries that are not ConvertToRegisterSignature throw InvalidCastException here.
                var convertSignature = (ConvertToRegisterSignature) operationSignature;
                if (convertSignature.OperandType.SupportsType(opADataType))
                {
                    found = true;
                    result = convertSignature.Convert(opA);
                    break;
                }
            }
            if (!found) throw new OperandsNotValidException();

            return result;
        }
    }
}
