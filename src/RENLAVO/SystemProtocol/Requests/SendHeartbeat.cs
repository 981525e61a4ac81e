/*
 * Periodic service loop that sends one heartbeat each step and stops itself when a heartbeat
 * fails. BeforeRun must store the addresses from the start arguments before any step runs. The
 * heartbeat goes through a wrapper that shares the protocol's polling loop and uses a 10000
 * timeout.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SystemProtocol.Requests.Connection;

namespace RENLAVO.SystemProtocol.Requests
{
    class SendHeartbeat : AsynchronousServiceLoop
    {
        private delegate void HeartBeatDel();

        public const string SERVICE_ID = "IocHeartBeat";

        private readonly HeartBeat heartBeat;

        private readonly SystemProtocol systemProtocol;

        /// <summary>
        /// Copied from the start arguments by BeforeRun and reused for every heartbeat.
        /// </summary>
        private byte destinationAdd, sourceAdd;

        private const int TIME_OUT = 10000;

        private IOCTransactionWrapper heartBeatTransaction;

        private bool firstTime = true;

        public SendHeartbeat(IKernel kernel, SystemProtocol serviceOwner, SendPolling pollingLoop) :
            base(SERVICE_ID, serviceOwner)
        {
            systemProtocol = serviceOwner;
            heartBeat = new HeartBeat(kernel, serviceOwner);
            // The wrapper is tied to the polling loop passed in, the same loop every other request
            // wrapper of the protocol uses.
            heartBeatTransaction = new IOCTransactionWrapper(heartBeat, pollingLoop, heartBeat.Id, systemProtocol, kernel, TIME_OUT);
        }

        public override bool BeforeRun(params object[] arguments)
        {
            // Arguments 0 and 1 must be boxed bytes: destination, then source.
            destinationAdd = (byte)arguments[0];
            sourceAdd = (byte)arguments[1];
            return true;
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            return new object[] {};
        }

        protected override void DoOneStep()
        {
            if (firstTime)
            {
                firstTime = false;
            }

            // Each step takes a fresh transaction id from the protocol, so every heartbeat
            // advances the shared counter.
            object[] heartBeatResponse = heartBeatTransaction.Execute(destinationAdd, sourceAdd,
                                        systemProtocol.GetCurrentTransactionId(),
                                        systemProtocol.GetHeaderVersionSize());

            if (heartBeatResponse == null)
            {
                // A null result ends the loop; a non-null result, even an empty one, keeps it
                // running.
                Stop();
            }
        }
    }
}
