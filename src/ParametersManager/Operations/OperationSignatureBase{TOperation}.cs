using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Operations
{
    /// <summary>
    /// Signature whose operation is created by the default constructor of its operation class.
    /// </summary>
    public class OperationSignatureBase<TOperation> : OperationSignatureBase
        where TOperation : Operation, new()
    {
        public OperationSignatureBase(IDataType returnType, string operationName, params IDataType[] operationArguments)
            : base(returnType, operationName, operationArguments)
        {}

        public OperationSignatureBase(string operationName, params IDataType[] operationArguments)
            : base(operationName, operationArguments)
        {}

        public override Operation NewOperation()
        {
            return new TOperation();
        }
    }
}
