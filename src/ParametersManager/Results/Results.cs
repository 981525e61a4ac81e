/*
 * Reports the outcome of an operation on a parameter descriptor, identified by an IdentifierClass.
 * A success carries only that id; a failure also carries a ResultDescriptorFailureType code.
 * Fields are readonly, so a result does not change after construction.
 */
using ParametersManager.Exceptions;
using ParametersManager.Identifier;

namespace ParametersManager.Results
{
    public abstract class Result
    {
        /// <summary>
        /// Id of the descriptor the result refers to, set once by the constructor.
        /// </summary>
        protected readonly IdentifierClass parameterDescriptorId;

        protected Result(IdentifierClass myParameterDescriptorId)
        {
            lock (this)
            {
                this.parameterDescriptorId = myParameterDescriptorId;
            }
        }

        public IdentifierClass GetParameterDescriptorId()
        {
            IdentifierClass result;

            lock (this)
            {
                result = parameterDescriptorId;
            }
            return result;
        }
    }

    public sealed class ResultDescriptorSuccess : Result
    {
        public ResultDescriptorSuccess(IdentifierClass myParameterDescriptorId)
            : base(myParameterDescriptorId)
        {
        }
    }
    
    /// <summary>
    /// Adds the reason for the failure to the descriptor id.
    /// </summary>
    public sealed class ResultDescriptorFailure : Result
    {
        private readonly ResultDescriptorFailureType resultCode;

        public ResultDescriptorFailure(IdentifierClass myParameterDescriptorId, ResultDescriptorFailureType myResultCode) : base(myParameterDescriptorId)
        {
            lock (this)
            {
                this.resultCode = myResultCode;
            }
        }
        
        public ResultDescriptorFailureType GetResultCode()
        {
            ResultDescriptorFailureType resultDescriptorFailureType;
            
            lock (this)
            {
                resultDescriptorFailureType = resultCode;
            }
            return resultDescriptorFailureType;
        }
    }
    
    /// <summary>
    /// Tells apart a missing descriptor, a missing attribute and a missing sub-attribute.
    /// </summary>
    public enum ResultDescriptorFailureType
    {
        DescriptorNotFound,
        AttributeNotFound,
        SubAttributeNotFound,
    }
}
