using ArchitectureLayer.Architecture;
using Tools;
using Tools.Xml;
using System.Xml;
using System;
using System.Text;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture.Attributes;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Handles a client download request. The protocol lock is held until the asynchronous download
    /// reports completion.
    /// </summary>
    [DefaultServiceAttribute(false)]
    internal class DownloadService : InputService, IAsynchronousServiceLauncher
    {

        private readonly SystemDeviceBrick systemDevice;
        private string invokeId;

        public DownloadService(SystemDeviceBrick serviceOwner)
            : base ("Download", serviceOwner)
        {
            systemDevice = serviceOwner;
        }

        #region Abstract methods implementation

        /// <summary>
        /// Decode parameters attains by service
        /// </summary>
        /// <param name="parameters">parameters</param>
        /// <returns>returns parameters decoded</returns>
        protected override object[] DecodeParameters(object[] parameters)
        {
            // Validate parameters
            XmlReader reader = Reading.CreateXmlReader((string)parameters[0], true, true, true);
            // Parameters[0] must be XML containing a DownloadArgs element.
            Reading.ReadToMandatoryElement(reader, "DownloadArgs");

            // Stored for ExecuteService, which passes it on to the asynchronous download.
            invokeId = reader.GetAttribute("invokeId");
            return new object[] {};
        }

        /// <summary>
        /// Execute the service
        /// </summary>
        /// <param name="parameters">parameters</param>
        /// <returns>returns whether the download was started</returns>
        protected override object[] ExecuteService(object[] parameters)
        {
            bool bStarted = false;
            IAttribute synchronizedAtt = systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");
            // Clears the timeout flag before a new transfer starts.
            systemDevice.ProtocolManager.SetTimeoutFlag(false);
            // Started is reported true once the launch is attempted. The download outcome is not
            // waited for here.
            bStarted = true;

            // Released in NotifyAsynchronousServiceExecutionFinished when the asynchronous
            // download ends.
            systemDevice.protocolsManager.LockProtocol();

            systemDevice.ExecuteAsynchronousDeviceService("DownloadServiceAsync", this, invokeId);

            return new object[] { bStarted };
        }  

        /// <summary>
        /// Encode result to be sent to client application
        /// </summary>
        /// <param name="parameters">parameters</param>
        /// <returns>returns parameters encoded</returns>
        protected override object[] EncodeResult(object[] parameters)
        {
            // Produces for example <DownloadRet started="True"/>.
            bool result = (bool)parameters[0];

            StringBuilder res = new StringBuilder();
            XmlWriter writer = Writing.CreateXmlWriter(true, true, res);
            Writing.StartBuffer(writer, "DownloadRet", null);

            writer.WriteAttributeString("started", result.ToString());

            Writing.CloseBuffer(writer);

            return new object[] { res.ToString() };
        }

        #endregion

        /// <summary>
        /// Called when asynchroneous task is achieved with the result as parameter
        /// </summary>
        /// <param name="serviceId">service Id</param>
        /// <param name="owner">the owner</param>
        /// <param name="result">the asynchronous results to be returned to the caller of service</param>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            // Ends the lock taken in ExecuteService, whatever the download result.
            systemDevice.protocolsManager.ReleaseProtocolLock();
        }

    }
}
