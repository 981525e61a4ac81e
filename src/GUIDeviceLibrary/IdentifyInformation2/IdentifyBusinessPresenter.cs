#region using directives


using ExtGUILibrary.Panels;
using GUILibraryInterfaces;
using static GUILibraryInterfaces.Common.PropertyModel;
using GUILibraryInterfaces.UIPresenter;
using KernelInterfaces.Techno;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using UIMessagesLibrary.UISpecificMessages;

#endregion

namespace GUIDeviceLibrary.IdentifyInformation2
{
    /// <summary>
    /// Business presenter of the device identification panel.
    /// </summary>
    public class IdentifyBusinessPresenter : FunctionalBusinessPresenter
    {
        /// <summary>
        /// Path of the device bitmap attribute, relative to the domain. It is prefixed with
        /// kernel.DomainId when the link is registered, so it must start with the '#' separator.
        /// </summary>
        private const string deviceBitmapAttributePath = "#SystemDeviceModule#SystemDeviceModule.CD.ExtraData.ParameterModel|MDL#LocalizableDatas|CFG#DeviceView.TabsPanel.TopologyPanel|ATB#topologyTabPage.DeviceLogo.bitmapPath";

        #region BusinessPresenter Members

        /// <summary>
        /// Initializes the Presenter.
        /// </summary>
        /// <param name="id"></param>
        /// <returns></returns>
        public override bool InitializePresenter(string id)
        {
            this.panelId = id;

            // Registers the "DeviceBitmap" link; later changes to the attribute arrive through
            // NotificationLinkedDataHasChanged. Needs kernel to be set before this presenter is
            // initialized.
            LinkIdentifyInterface(true);

            return true;
        }

        /// <summary>
        /// Releases the Presenter.
        /// </summary>
        /// <returns></returns>
        public override bool ReleasePresenter()
        {
            // The "DeviceBitmap" link registered at initialization is unregistered here.
            LinkIdentifyInterface(false);
            kernel = null;
            return true;
        }

        /// <summary>
        /// Treats a request from the HMI.
        /// </summary>
        /// <param name="request">Request.</param>
        public override KernelInterfaces.Techno.UiResponseMessage TreatCurrentRequest(KernelInterfaces.Techno.UiRequestMessage request)
        {
            KernelInterfaces.Techno.UiResponseMessage resp = null;
            // Get info message
            if (request.GetType() == typeof(GetInfoRqst))
            {
                string infoId = ((GetInfoRqst)request).InfoId;
                // Any other request type gets a null response.
                resp = GetInfoIdValue(infoId);
            }
            return resp;
        }

        /// <summary>
        /// NotificationLinkedDataHasChanged
        /// </summary>
        /// <param name="objectId"></param>
        /// <param name="newValue"></param>
        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            // We get a Linker Notification
            if (objectId.GetType() == typeof(string))
            {
                string stringObjectId = objectId as string;
                switch (stringObjectId)
                {
                    case "DeviceBitmap": // Picture identification	
                        // The linked value is a bin-relative path; it is turned into an absolute
                        // path before reaching the HMI. A null newValue throws here.
                        SendInfoToHMI(stringObjectId, kernel.GetFullAbsoluteBinPath(newValue.ToString()));
                        break;
                    default:
                        break;
                }
            }
        }


        /// <summary>
        /// Allow the linker component to asking the IBusinessPresenter
        /// the values of an infoId .
        /// </summary>
        /// <param name="infoId"></param>
        /// <returns></returns>
        private KernelInterfaces.Techno.UiResponseMessage GetInfoIdValue(string infoId)
        {
            // Only echoes the InfoId back; no Value is set on the response.
            GetInfoRsp response = new GetInfoRsp(panelId);
            response.InfoId = infoId;
            return response;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Link or Unlink Identify Interface
        /// </summary>
        /// <param name="linkState"></param>
        private void LinkIdentifyInterface(bool linkState)
        {
            if (linkState)
            {
                Linker.RegisterLink("DeviceBitmap", kernel.DomainId + deviceBitmapAttributePath);
            }
            else
            {
                Linker.UnRegisterLink("DeviceBitmap");
            }
        }

        private void SendInfoToHMI(string controlId, object newValue)
        {
            EventInfo info = new EventInfo(panelId);
            info.InfoId = controlId;
            info.Value = newValue;
            // Pushes the value to the HMI as an event rather than as a response to a request.
            NotifyHMIEventOccured(info);
        }
        #endregion
    }
}
