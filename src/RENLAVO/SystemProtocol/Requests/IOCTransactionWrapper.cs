using System;
using System.Threading;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.SystemProtocol.Requests
{
    /// <summary>
    ///     This class permit to wrap request of types IOCTransactions to a format acceptable by the IOCManagement system.
    ///     All transaction are not compatible with IOCManagement system, IOCManagement manage two types of command, the connection
    ///     type and the
    ///     data type. By this class, a command sended by IOCManagement must follow this process:
    ///     1- IOCManagement request an operation
    ///     2- The IOCTransacation or another embedded structure support the execution of the IOCTransaction
    ///     3- The answer of the device is temporary stored by the response of the Request
    ///     4- The answer is given to the embedding structure by signalling. The signalling use the presence of the
    ///     currentResponse class by the
    ///     currentResponseReceived.
    ///     5- Embedding structure complete the process
    ///     6- The wrapper return the formated response.
    /// </summary>
    internal class IOCTransactionWrapper : Request
    {
        /// <summary>
        /// The default reply wait is 30000 ms, which is 30 s, unless the second constructor sets
        /// another value.
        /// </summary>
        private const int TIME_OUT = 30000;
        private byte[] currentResponse;
        private readonly ManualResetEvent responseReceived;
        private readonly SendPolling pollingLoop;
        private readonly IOCTransaction embeddedTransaction;
        private readonly SystemProtocol systemProtocol;
        private int responseTimeout = TIME_OUT;

        /// <summary>
        ///     Initialize an IOCTransactionWrapper.
        /// </summary>
        /// <param name="embeddedTransaction">IOCTransaction to embed.</param>
        /// <param name="pollingLoop">Device polling loop.</param>
        /// <param name="requestId">Request identifier.</param>
        /// <param name="owner">Device owner.</param>
        /// <param name="kernel">SolveRo kernel.</param>
        public IOCTransactionWrapper(IOCTransaction embeddedTransaction, SendPolling pollingLoop, string requestId,
            SystemProtocol owner, IKernel kernel)
            : base(requestId, owner, kernel)
        {
            this.pollingLoop = pollingLoop;
            this.embeddedTransaction = embeddedTransaction;
            this.currentResponse = null;
            // Starts unsignalled, so Execute blocks until NotifyOnResponse or NotifyOnError is
            // called or the wait times out.
            this.responseReceived = new ManualResetEvent(false);
            systemProtocol = owner;
        }

        /// <summary>
        ///     Initialize an IOCTransactionWrapper.
        /// </summary>
        /// <param name="embeddedTransaction">IOCTransaction to embed.</param>
        /// <param name="pollingLoop">Device polling loop.</param>
        /// <param name="requestId">Request identifier.</param>
        /// <param name="owner">Device owner.</param>
        /// <param name="kernel">SolveRo kernel.</param>
        /// <param name="responseTimeout">Response timeout for this request.</param>
        public IOCTransactionWrapper(IOCTransaction embeddedTransaction, SendPolling pollingLoop, string requestId,
            SystemProtocol owner, IKernel kernel, int responseTimeout)
            : this(embeddedTransaction, pollingLoop, requestId, owner, kernel)
        {
            this.responseTimeout = responseTimeout;
        }

        /// <summary>
        ///     Unwrap a native response.
        /// </summary>
        /// <param name="response">Response of the device.</param>
        /// <returns>Request arguments.</returns>
        public override object[] DecodeFromNativeFormat(byte[] response)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        ///     Wrap a request.
        /// </summary>
        /// <param name="arguments">arguments of the request.</param>
        /// <returns>Request frame usable by the device.</returns>
        public override byte[] EncodeInNativeFormat(params object[] arguments)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        ///     Store the response of the embedded transaction and signal it.
        /// </summary>
        /// <param name="response">a IOCTransaction response.</param>
        public void NotifyOnResponse(byte[] response)
        {
            // The response has to be stored before Set. Otherwise the waiting thread could wake up
            // and read a stale or null value.
            currentResponse = response;
            responseReceived.Set();
        }

        /// <summary>
        ///     Provoke a signalling and an error occurred by the embedded transaction.
        /// </summary>
        public void NotifyOnError()
        {
            // A null response makes Execute treat the wake-up as a failure.
            currentResponse = null;
            responseReceived.Set();
        }

        /// <summary>
        ///     Execute the action.
        /// </summary>
        /// <param name="arguments">arguments.</param>
        /// <returns>true if all of the request is successfully executed, false either.</returns>
        public override object[] Execute(params object[] arguments)
        {
            // Returns null when the protocol is already on timeout or not connected, or when no
            // usable reply arrives.
            object[] result = null;
            if (!systemProtocol.IsOnTimeout())
            {
                bool signalized = false;
                try
                {
                    systemProtocol.StartIOCRequest();
                    if (systemProtocol.IsConnected())
                    {
                        //Wait for an incomming event... by the polling loop mecanism.

                        pollingLoop.SetCurrentRequest(this);

                        // A non-empty result here counts as an immediate answer. The code only
                        // waits for the signal when the result is null or empty.
                        result = embeddedTransaction.Execute(arguments);
                        if (result == null || result.Length == 0)
                        {
                            signalized = responseReceived.WaitOne(responseTimeout);
                        }

                        // A timeout, or a signal sent by NotifyOnError, lands in the else branch.
                        if (signalized && currentResponse != null)
                        {
                            result = embeddedTransaction.DecodeFromNativeFormat(currentResponse);
                            currentResponse = null;
                        }
                        else
                        {
                            // The "disconnection" transaction keeps whatever it returned, so a
                            // missing reply does not null it out or trigger the timeout handling
                            // below.
                            if (embeddedTransaction.Id != "disconnection" && (result == null || result.Length == 0))
                            {
                                result = null;
                            }
                        }
                    }
                }
                finally
                {
                    // Reset runs even when something throws, so the next request does not see a
                    // signal left over from this one.
                    responseReceived.Reset();
                    systemProtocol.FinishIOCRequest();
                }
                // A null result while still connected is taken as a device timeout. The timeout
                // flag and the disconnect are raised only once, guarded by IsAlReadyInTimeOut.
                if (systemProtocol.IsConnected() && (result == null) && !systemProtocol.IsAlReadyInTimeOut())
                {
                    systemProtocol.OnTimeoutChange(true);
                    systemProtocol.OnDisconnected();
                }
            }
            return result;
        }
    }
}
