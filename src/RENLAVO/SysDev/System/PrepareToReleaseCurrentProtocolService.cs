using System.Text;
using System.Xml;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Service that prepares the release of the current protocol: it starts PrepareToReleaseCurrentProtocolAsync
    /// (the device goes offline, then the protocols manager is asked to release the protocol), and its end is told
    /// to the frame by the event OnReadyToReleaseProtocol. The caller, the frame's thread, is not held meanwhile:
    /// the device's disconnect may open dialogs on that thread.
    /// Input : PrepareToReleaseCurrentProtocol
    /// Output : PrepareToReleaseCurrentProtocolRet@ready (the preparation started)
    /// </summary>
    [ArchitectureLayer.Architecture.Attributes.DefaultService(true)]
    internal class PrepareToReleaseCurrentProtocolService : InputService, IAsynchronousServiceLauncher
    {
        private SystemDeviceBrick systemDevice;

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
            ServiceResult startResult;
            // A cancelled start returns true but never runs, so only an accepted one is ready to end.
            bool started = this.kernel.ServicesManager.Start(PrepareToReleaseCurrentProtocolAsync.SERVICE_ID, this, out startResult) && (startResult == ServiceResult.Accepted);
            return new object[] { started };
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
            this.kernel.ServicesManager.NotifyEvent("OnReadyToReleaseProtocol", string.Empty);
        }
    }
}
