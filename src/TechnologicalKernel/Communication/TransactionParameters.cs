/*
 * Carries one transaction request string and sends it through the base class's communication
 * object with the stored invoke id. It returns the call's result, or false if the call throws.
 */
using Jigfdt.Fdt100;

namespace TechnologicalKernel.Communication
{
    internal class TransactionParameters:RequestParameters
    {
        private readonly string transactionRequest;

        public TransactionParameters(IFdtCommunication comDtm,string invokeId, IFdtCommunicationEvents launcher, string transactionRequest,string systemTag)
            :base(comDtm,invokeId,launcher, systemTag)
        {
            this.transactionRequest = transactionRequest;
        }

        protected override bool SendRequest()
        {
            try
            {
                return fdtCommunication.TransactionRequest(invokeId, transactionRequest);
            }
            catch(System.Exception)
            {
              return false;            
            }
        }
    }
}
