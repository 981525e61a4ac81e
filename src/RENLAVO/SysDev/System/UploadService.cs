/*
 * Input service that starts an upload and replies without waiting for it. DecodeParameters stores
 * the invokeId of the UploadArgs request element in a field. ExecuteService clears the protocol
 * manager's timeout flag, then launches the UploadServiceAsync device service with this instance
 * as launcher and that ID. EncodeResult wraps the flag in an UploadRet element. The field links
 * decode to execute, so the two must run in that order on the same instance.
 */
using System;
using System.Text;

using RENLAVO.SysDev.Architecture;

using ArchitectureLayer.Services;
using RENLAVO.FM.Architecture;
using Tools.Xml;
using System.Xml;

using ParametersManager.Valorizations.Attributes;
using ParametersManager.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture;

namespace RENLAVO.SysDev.System
{
    [DefaultService(false)]
    class UploadService : InputService, IAsynchronousServiceLauncher
    {
        private readonly SystemDeviceBrick systemDevice;

        private const string CONNECT_ACTION = "ConnectToDevice";
        private const string CREATE_ONLINE_ACTION = "CreateProjectOnlineAction";

        /// <summary>
        /// This is overwritten on each decode, so a second request decoded before the first
        /// executes replaces the ID.
        /// </summary>
        private string invokeId;

        public UploadService(
            SystemDeviceBrick serviceOwner)
            : base(
            "Upload",
            serviceOwner)
        {
            systemDevice = serviceOwner;
        }

        protected override object[] DecodeParameters(
            object[] parameters)
        {
            // Only the invokeId attribute of the mandatory UploadArgs element is kept; it is
            // forwarded to the asynchronous upload.
            XmlReader xmlDoc = Tools.Xml.Reading.CreateXmlReader((string)parameters[0], true, true, true);

            Tools.Xml.Reading.ReadToMandatoryElement(xmlDoc, "UploadArgs");

            // XmlReader.GetAttribute returns null when invokeId is absent, and that null is
            // forwarded as is.
            this.invokeId = xmlDoc.GetAttribute("invokeId");

            return new object[] {};
        }

        protected override object[] ExecuteService(
            object[] parameters)
        {
            bool success = false;

            systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");

            // reset du flag de Timeout
            systemDevice.ProtocolManager.SetTimeoutFlag(false);


            // The launch is fire-and-forget; success means the upload was started, not that it
            // finished, which is why the reply attribute is named "started".
            systemDevice.ExecuteAsynchronousDeviceService("UploadServiceAsync", this, invokeId);
            
            // Success is set with no condition once the launch call returns.
            success = true;
      
            return new object[] { success };
        }

        protected override object[] EncodeResult(
            object[] parameters)
        {
            bool success = (bool)parameters[0];

            StringBuilder bufferReturn = new StringBuilder();

            XmlWriter w_Stream = Writing.CreateXmlWriter(true, true, bufferReturn);

            Writing.StartBuffer(w_Stream, "UploadRet", null);

            // bool.ToString() writes "True" with a capital letter. With the flag above, the
            // attribute is always "True".
            w_Stream.WriteAttributeString("started", success.ToString());

            Writing.CloseBuffer(w_Stream);

            return new object[] { bufferReturn.ToString() };
        }

        #region IAsynchronousServiceLauncher Membres

        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
        }

        #endregion
    }
}
