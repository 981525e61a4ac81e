using System.Text;
using System.Threading;
using System.Xml;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Service that prepares the release of the current protocol: it runs PrepareToReleaseCurrentProtocolAsync
    /// (the device goes offline, then the protocols manager is asked to release the protocol) and waits for its end.
    /// Input : PrepareToReleaseCurrentProtocol
    /// Output : PrepareToReleaseCurrentProtocolRet@ready
    /// </summary>
    [ArchitectureLayer.Architecture.Attributes.DefaultService(true)]
    internal class PrepareToReleaseCurrentProtocolService : InputService, IAsynchronousServiceLauncher
    {
        private SystemDeviceBrick systemDevice;

        /// <summary>
        /// Set when PrepareToReleaseCurrentProtocolAsync has finished
        /// </summary>
        private readonly ManualResetEvent releasePrepared = new ManualResetEvent(false);

        private bool ready;

        public PrepareToReleaseCurrentProtocolService(SystemDeviceBrick serviceOwner)
            : base("PrepareToReleaseCurrentProtocol", serviceOwner)
        {
            this.systemDevice = serviceOwner;
        }

        protected override object[] DecodeParameters(object[] parameters)
        {
            return new object[0];
        }

        protected override object[] ExecuteService(object[] parameters)
        {
            this.ready = false;
            this.releasePrepared.Reset();
            ServiceResult startResult;
            // A cancelled start returns true but never runs, so the wait is only for an accepted one.
            if (this.kernel.ServicesManager.Start(PrepareToReleaseCurrentProtocolAsync.SERVICE_ID, this, out startResult) && (startResult == ServiceResult.Accepted))
            {
                this.releasePrepared.WaitOne();
            }
            return new object[] { this.ready };
        }

        protected override object[] EncodeResult(object[] parameters)
        {
            StringBuilder builder = new StringBuilder();
            XmlWriter resultWr = Tools.Xml.Writing.CreateXmlWriter(true, true, builder);
            Tools.Xml.Writing.StartBuffer(resultWr, "PrepareToReleaseCurrentProtocolRet", null);
            resultWr.WriteAttributeString("ready", parameters[0].ToString());
            Tools.Xml.Writing.CloseBuffer(resultWr);
            return new object[] { builder.ToString() };
        }

        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            this.ready = (result != null) && (result.Length > 0) && (result[0] is bool) && (bool)result[0];
            this.releasePrepared.Set();
        }
    }
}
