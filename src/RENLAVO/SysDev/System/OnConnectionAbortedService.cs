using System.Collections.Generic;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using System.Threading;
using RENLAVO.SysDev.Architecture;


namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Class OnConnectionAbortedService.
    /// </summary>
    internal class OnConnectionAbortedService : InputService, IAsynchronousServiceLauncher
    {
        #region Member(s)
        private string connectionId;
        /// <summary>
        /// Set by the asynchronous completion callback below; the service waits on it until the
        /// disconnect has finished.
        /// </summary>
        private ManualResetEvent disconnectFinished;
        private SystemDeviceBrick systemDevice;
        #endregion Member(s)

        #region C/D'tor(s)

        /// <summary>
        /// Constructor of the class.
        /// </summary>
        /// <param name="serviceOwner">The service's owner</param>
        public OnConnectionAbortedService(SystemDeviceBrick serviceOwner)
            : base("OnConnectionAborted", serviceOwner)
        {
            this.systemDevice = serviceOwner;
            this.disconnectFinished = new ManualResetEvent(false);
        }
        #endregion

        #region Override Method(s)

        /// <summary>
        /// Decode the parameters of the service
        /// </summary>
        /// <param name="parameters">List of the parameters</param>
        /// <returns>Decoded parameters</returns>
        protected override object[] DecodeParameters(object[] parameters)
        {
            // The connection id is stored in a field, which the service keeps between executions.
            this.connectionId = (string)parameters[0];
            return new object[]{""};
        }


        /// <summary>
        /// Method to execute the service
        /// </summary>
        /// <param name="parameters">Parameters of the execution</param>
        /// <returns>Result of the command</returns>
        protected override object[] ExecuteService(object[] parameters)
        {
            //Check if it was a successful Disconnect
            bool disconnectStarted = this.systemDevice.ExecuteAsynchronousDeviceService("Disconnect", this, null);
            // The wait happens only if the asynchronous disconnect was actually started; otherwise
            // no completion callback would come to set the event.
            if (disconnectStarted)
            {
                //Wait until DisconnectService either Finished or Timed out
                this.disconnectFinished.WaitOne();
                // Reset so the next abort waits for its own disconnect completion.
                this.disconnectFinished.Reset();
            }

            //Desconnect the Communication
            // Disconnect From Carrier
            this.systemDevice.ProtocolManager.Disconnect(true, new object[] { true, 10000 });
            // Disconnect From Load
            this.systemDevice.ProtocolManager.Disconnect(false, new object[] { true, 10000 });
            // Both channels are disconnected whether or not the device disconnect ran.
            return new object[] {""};
        }

        /// <summary>
        /// Encode the result of the service
        /// </summary>
        /// <param name="parameters">Result of the serice execution</param>
        /// <returns>Encoded result</returns>
        protected override object[] EncodeResult(object[] parameters)
        {
            return new object[] { "" };
        }
        #endregion Override Method(s)

        #region IAsynchronousServiceLauncher
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, ArchitectureLayer.Services.IServiceOwner owner, object[] result)
        {
            // Signals the wait in ExecuteService whatever the service id or the result is.
            this.disconnectFinished.Set();
        }

        #endregion
    }
}
