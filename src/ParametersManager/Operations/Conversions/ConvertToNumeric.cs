/*
 * Conversion operation whose result is one numeric type. Subclasses register source signatures
 * with AddSignature. Execute picks the first signature whose source type supports the operand's
 * type and converts with it. The result is then wrapped as a new constant attribute of the result
 * type, named after the operation and the operand.
 */
using System;
using System.Globalization;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.DataTypes.Enums;
using ParametersManager.Descriptors.DataTypes.Registers;
using ParametersManager.Descriptors.DataTypes.Registers.Bits;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Conversions
{
    internal abstract class ConvertToNumeric : Operation
    {
        private readonly string operationName;
        private readonly DataType resultType;

        /// <summary>
        /// Starts with an empty signature array; subclasses fill the list in their constructors.
        /// </summary>
        protected ConvertToNumeric(DataType resultType, string operationName)
            : base(new OperationSignatureBase[0])
        {
            this.resultType = resultType;
            returnType = resultType;
            this.operationName = operationName;
        }

        protected void AddSignature(ConvertToNumericOperationSignature signature)
        {
            operationSignatures.Add(signature);
        }

        /// <summary>
        /// For operation "ConvertToUInt16", operand "P1" and result 42, this creates constant
        /// attribute "ConvertToUInt16_P1" with value "42". Invariant culture keeps decimal
        /// separators fixed.
        /// </summary>
        private IAttribute ConvertResult(IConvertible result, string FirstOperand)
        {
            string resultString = result.ToString(CultureInfo.InvariantCulture);
            return resultType.InstantiateAttribute(operationName + "_" + FirstOperand, true, resultString);
        }

        /// <summary>
        /// Only operands[0] is used. An empty array throws IndexOutOfRangeException, and a null
        /// operand throws OperandsNotValidException.
        /// </summary>
        public override IAttribute Execute(params IAttribute[] operands)
        {
            IAttribute Operand = operands[0];
            if (Operand == null)
            {
                throw new OperandsNotValidException();
            }
            IDataType dataType1 = Operand.DataType;
            bool found = false;
            IConvertible result = 0;
            // The foreach casts each entry to ConvertToNumericOperationSignature, and registration
            // order decides which signature wins when several source types match.
            foreach (ConvertToNumericOperationSignature current in operationSignatures)
            {
                if (current.SourceType.SupportsType(dataType1))
                {
                    found = true;
                    result = current.Convert(Operand);
                    break;
                }
            }
            // An operand type that no signature supports throws OperandsNotValidException.
            if (!found)
                throw new OperandsNotValidException();

            return ConvertResult(result, Operand.Id);
        }
    }
}
