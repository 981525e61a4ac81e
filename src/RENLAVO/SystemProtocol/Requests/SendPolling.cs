/*
 * Polling loop that runs a Polling transaction each step and passes any OK reply to the request
 * registered through SetCurrentRequest. A null result is treated as a lost link. The pending
 * request is notified of the error, the protocol is marked in timeout and disconnected, and the
 * loop stops. BeforeRun must receive the addresses before the first step.
 */
using System;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SystemProtocol.Requests.Connection;

namespace RENLAVO.SystemProtocol.Requests
{
    class SendPolling : AsynchronousServiceLoop
    {
        private delegate object[] ExecuteRequest();

        public const string SERVICE_ID = "IocPolling";

        /// <summary>
        /// Replaced by SetCurrentRequest; only this wrapper receives replies from polling.
        /// </summary>
        private IOCTransactionWrapper pendingTransaction;
        private readonly Polling polling;
        private readonly SystemProtocol systemProtocol;

        private byte destinationAdd, sourceAdd;

        public SendPolling(IKernel kernel, SystemProtocol serviceOwner) :
            base(SERVICE_ID, serviceOwner)
        {
            polling = new Polling(kernel, serviceOwner);
            systemProtocol = serviceOwner;
        }

        public override bool BeforeRun(params object[] arguments)
        {
            // Arguments 0 and 1 must be boxed bytes: destination, then source.
            destinationAdd = (byte) arguments[0];
            sourceAdd = (byte) arguments[1];
            return true;
        }

        public override Object[] AfterRun(bool interupted, params Object[] arguments)
        {
            return new Object[] { };
        }

        protected override void DoOneStep()
        {
            var result = polling.Execute(destinationAdd, sourceAdd,
                                         systemProtocol.GetCurrentTransactionId(),
                                         systemProtocol.GetHeaderVersionSize());
            if(result != null)
            {
                // An empty result means nothing arrived in this step.
                if (result.Length == 0)
                    return;
                // The first element must be a boxed int to unbox; result codes other than OK and
                // NO_RESPONSE are ignored.
                switch ((int) result[0])
                {
                    case (int) IOCTransaction.ExecutionResult.OK:
                        // An OK result must carry the reply bytes as its second element.
                        byte[] response = (byte[]) result[1];

                        // A reply that arrives with no pending request is dropped.
                        if (pendingTransaction != null)
                        {
                            pendingTransaction.NotifyOnResponse(response);
                        }
                        break;
                    case (int) IOCTransaction.ExecutionResult.NO_RESPONSE:
                        break;
                }
            }
            else
            {
                // The pending request is failed first, then the timeout flag is raised.
                // OnDisconnected then stops both loops and clears the sockets.
                if (pendingTransaction != null)
                {
                    pendingTransaction.NotifyOnError();
                }
                systemProtocol.OnTimeoutChange(true);
                systemProtocol.OnDisconnected();
                Stop();
            }
            
        }

        public void SetCurrentRequest(IOCTransactionWrapper currentTransaction)
        {
            // The new wrapper replaces the previous one; passing null stops delivery to any
            // request.
            lock (this)
            {
                this.pendingTransaction = currentTransaction;
            }
        }
    }
}
