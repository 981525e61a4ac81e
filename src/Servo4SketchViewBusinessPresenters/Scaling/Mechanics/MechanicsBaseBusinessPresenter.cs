/*
 * Holds the state shared by mechanics scaling presenters: a Modbus helper, the current connection
 * identifier, the Drive and System devices and the synchronized-mode attribute, filled by a
 * derived class's InitializePresenter. SynchronizedModeValueChanged keeps the identifier in step
 * with synchronized mode. Device data refresh runs as an asynchronous System service, and its
 * completion comes back through IAsynchronousServiceLauncher.
 */
using KernelInterfaces.Techno;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using UIMessagesLibrary.UISpecificMessages;
using Servo4GraphicsControlsBusinessPresenter;
using Servo4utils;
using Servo4UIMessagesLibrary.UISpecificMessages;
using Servo4UIMessagesLibrary;
using RENLAVO.Servo4Modbus;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes;

namespace Servo4SketchViewBusinessPresenters.Scaling.Mechanics
{
    public abstract class MechanicsBaseBusinessPresenter : GenericSketchViewBusinessPresenter, IAsynchronousServiceLauncher
    {
        protected RENLAVO.Servo4Modbus.Servo4Modbus _mServo4Modbus;
        protected string _mConnectionId = "";
        protected IDeviceBrick _mdrive;
        protected IDeviceBrick _mSystem;

        protected IAttribute attribSynchronizedMode;


        public IAttribute GetAttribute(string attributePath)
        {
            IAttribute attribute = null;
            // The Drive device is looked up here if a derived class has not set it; a null lookup
            // result leaves the returned attribute null.
            if (_mdrive == null)
            {
                _mdrive = ServoUtils.GetDevice(kernel, "Drive");
            }
            if (_mdrive != null)
            {
                attribute = _mdrive.ParametersManager.GetAttribute(attributePath);
            }
            return attribute;
        }

        /// <summary>
        /// This function is called while attribValue changed
        /// </summary>
        protected void SynchronizedModeValueChanged(object sender, IAttribute attribute)
        {
            // On "YES" an identifier is fetched only when none is held, so an existing one is
            // kept; any other value clears it. Fetching dereferences _mServo4Modbus and _mdrive,
            // which the derived initialization sets.
            if (attribute.AsString() == "YES")
            {
                if (string.IsNullOrEmpty(_mConnectionId))
                    _mConnectionId = _mServo4Modbus.getConnectionId(_mdrive);
            }
            else
                _mConnectionId = string.Empty;
        }


        #region service asynchrone de lecture des infos carte

        protected UiResponseMessage RefreshDeviceData()
        {
            UiResponseMessage response = null;
            bool result = false;

            // result reports only whether the service was launched, and refreshSuccessful mirrors
            // that. Completion is signalled later through
            // NotifyAsynchronousServiceExecutionFinished.
            result = ((SystemDeviceBrick)ServoUtils.GetDevice(kernel, "System")).ExecuteAsynchronousDeviceService("RefreshConfigurationSystem", this, null);

            response = new RefreshDeviceDataResponse(panelId);
            if (result)
            {
                response = new RefreshDeviceDataResponse(panelId);
                (response as RefreshDeviceDataResponse).refreshSuccessful = true;
            }
            else
            {
                response = new RefreshDeviceDataResponse(panelId);
                (response as RefreshDeviceDataResponse).refreshSuccessful = false;
            }
            return response;
        }

        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            // serviceId and result are not inspected, so every finished service posts the
            // refresh-completed event with true.
            NotifyHMIEventOccured(new HMIEventMessage(panelId, PanelUIEvents.PanelUIEvent_RefreshCompleted, true));
        }

        #endregion
    }
}
