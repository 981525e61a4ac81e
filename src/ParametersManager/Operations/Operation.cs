/*
 * Base for operations: keeps its own copy of the signatures it was built with and takes its
 * ReturnType from the first of them. Subclasses implement Execute on attribute operands.
 */
using System.Collections.Generic;
using System.Collections;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Operations
{
    public abstract class Operation : IOperation
    {
        public const int FirstArrayElement = 0;
        public const int OneArgument = 1;
        public const string OperationResultSeparator = "_";
        public const int SecundArrayElement = 1;
        public const int ThirdArrayElement = 2;
        public const int TwoArguments = 2;

        /// <summary>
        /// Replaced in the constructor by a copy of the given signatures, so later changes to the
        /// caller's collection are not seen.
        /// </summary>
        protected ICollection<OperationSignatureBase> operationSignatures = new List<OperationSignatureBase>();
        protected IDataType returnType;

        public abstract IAttribute Execute(params IAttribute[] operands);

        protected Operation(IEnumerable<OperationSignatureBase> operationSignatures)
        {
            IDataType myType = null;
            // Only the first signature is read; with no signatures, the return type stays null.
            foreach (OperationSignatureBase sign in operationSignatures)
            {
                myType = sign.ReturnType;
                break;
            }

            this.returnType = myType;
            this.operationSignatures = new List<OperationSignatureBase>(operationSignatures);
        }

        public IList<OperationSignatureBase> OperationSignatures
        {
            get
            {
                // Each call returns a new list, so callers cannot change the stored signatures.
                List<OperationSignatureBase> result = new List<OperationSignatureBase>();
                foreach (OperationSignatureBase sign in operationSignatures)
                {
                    result.Add(sign);
                }
                return result;
            }
        }

        public IDataType ReturnType
        {
            get
            {
                return returnType;
            }
        }
    }
}
