/*
 * Describes one source-type variant of an enum conversion. It registers the source type and the
 * type-descriptor type as its two operands, keeps the source type for matching, and leaves the
 * conversion itself to subclasses.
 */
using System;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Operations.Conversions
{
    abstract class ConvertToEnumSignature : OperationSignatureBase
    {
        private readonly IDataType operandType;

        protected ConvertToEnumSignature(IDataType operandType, IDataType returnType, string operationName)
            :
            base(returnType, operationName, new IDataType[] { operandType, TypeDataTypeFactory._TypeDataType })
        {
            this.operandType = operandType;
        }

        public IDataType OperandType
        {
            get
            {
                return operandType;
            }
        }

        public abstract IAttribute Convert(IAttribute sourceOperand, TypeAttribute resultTypeAttribute);
    }
}
