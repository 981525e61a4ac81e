/*
 * Carries one connect request and sends it through the communication object kept by the
 * RequestParameters base, adding the request text and protocol id to the base's invoke id and
 * event sink.
 */
using Jigfdt.Fdt100;

namespace TechnologicalKernel.Communication
{
    internal class ConnectParameters : RequestParameters
    {
        private readonly string connectRequest;
        private readonly string protocolId;

        public ConnectParameters(IFdtCommunication comDtm, string fdtConnectRequest,
                                 string invokeId, IFdtCommunicationEvents launcher, string protocolId,string systemTag)
            : base(comDtm, invokeId, launcher,systemTag)
        {
            connectRequest = fdtConnectRequest;
            this.protocolId = protocolId;
        }

        protected override bool SendRequest()
        {
        	bool result = false; //by default init to false
        	// result keeps its initial false when ConnectRequest throws, because the exception is
        	// swallowed.
        	try
            {            			    		
            		result = fdtCommunication.ConnectRequest(launcher,invokeId, protocolId, connectRequest);
            }
            catch(System.Exception)
            {
            }
            return result;            			
        }
    }
}
