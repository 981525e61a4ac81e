/*
 * Base for signatures that take one operand of a source data type and yield a value of a numeric
 * target type. The source type is the signature's only operand type, and each subclass turns an
 * operand's value into an IConvertible through Convert.
 */
using System;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace ParametersManager.Operations.Conversions
{
    internal abstract class ConvertToNumericOperationSignature : OperationSignatureBase
    {
        private readonly IDataType sourceType;

        protected ConvertToNumericOperationSignature(IDataType sourceType, IDataType targetType, String operationName)
            : base(targetType, operationName, new IDataType[] { sourceType })
        {
            this.sourceType = sourceType;
        }

        public IDataType SourceType
        {
            get { return sourceType; }
        }

        public abstract IConvertible Convert(IAttribute sourceOperand);
    }
}
