using System.Collections.Generic;

namespace ParametersManager.Operations
{
    /// <summary>
    /// Base class of an Operation factory. Indeed, there might be several signatures per Operation subclass, and therefore we need a way to
    /// instantiate the correct Operation (sub)class when we have the right operation. The GetNewOperation method takes a signature as parameter,
    /// and returns the subclass of Operation that has to be returned.
    /// </summary>
    public abstract class OperationFactory
    {
        /// <summary>
        /// The parameterless constructor keeps this list and AddSignatures fills it. The other
        /// constructor replaces it with the caller's list, so the two lists are shared.
        /// </summary>
        protected readonly IList<OperationSignatureBase> signatures = new List<OperationSignatureBase>();

        protected OperationFactory(IList<OperationSignatureBase> signatures)
        {
            this.signatures = signatures;
        }

        protected OperationFactory()
        {
        }

        /// <summary>
        /// Instantiates a new Operation for the specified signature.
        /// </summary>
        /// <param name="signature">The signature for which we need an instance of Operation.</param>
        /// <returns>The instance created, or null if the signature is not handled by this OperationFactory.</returns>
        public virtual Operation GetNewOperation(OperationSignature signature)
        {
            // Null when no signature of this factory supports the one asked for.
            Operation result = null;
            foreach (OperationSignatureBase supportedSignature in signatures)
                if (supportedSignature.SupportsSignature(signature))
                {
                    // The first matching signature in insertion order decides which Operation
                    // subclass is returned.
                    result = supportedSignature.NewOperation();
                    break;
                }
            return result;
        }

        /// <summary>
        /// Returns the list of operation's signatures, supported by this factory
        /// </summary>        
        public IList<OperationSignatureBase> GetOperationSignatures()
        {
            return signatures;
        }

        protected void AddSignatures(Operation operation)
        {
            foreach (OperationSignatureBase signature in operation.OperationSignatures)
                signatures.Add(signature);
        }
    }
}
