/*
 * Signature that adds a return type and a factory, NewOperation, which creates the operation the
 * signature stands for.
 */
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Operations
{
    public abstract class OperationSignatureBase : OperationSignature
    {
        protected readonly IDataType returnType;

        protected OperationSignatureBase(IDataType returnType, string operationName, params IDataType[] operationArguments)
            : base(operationName, operationArguments)
        {
            this.returnType = returnType;
        }

        /// <summary>
        /// This constructor leaves returnType null, so ReturnType returns null.
        /// </summary>
        protected OperationSignatureBase(string operationName, params IDataType[] operationArguments)
            : base(operationName, operationArguments)
        {}

        public IDataType ReturnType
        {
            get { return returnType; }
        }

        public abstract Operation NewOperation();
    }
}
