/*
 * Adds or removes a device's position-capture tab according to the checked status of a capture
 * function. The constructor resolves the device, its parent system device, both extra-data
 * parameter managers, the system's function manager and the functions' parameter manager. Each
 * ExecuteFunction call builds a linker on the status path if none exists, then flips that status
 * through the function manager. NotificationLinkedDataHasChanged receives the linked values and
 * shows or hides the tab. DestroyPositionRegisterManager removes the linker and drops every held
 * reference.
 */
using System;
using System.Windows.Forms;


using RENLAVO.SysDev.Architecture;
using RENLAVO.FM.Architecture;

using ArchitectureLayer.Architecture;
using ParametersManager.Architecture;

using Servo4.ApplicativeFunctions.Interfaces;

namespace Servo4.ApplicativeFunctions.TabCapturePanel
{
    class PositionCaptureDisplayManager : TabsPanelManager, Linker.ILinkerOwner
    {

        #region Constants

        public const string _FunctionModelId = "TabCaptureFunction";
        public const string _PanelID = "TabPositionCapturePanel";
        public const string _ServiceId = "TabCaptureFunction";

        /// <summary>
        /// The constructor appends this suffix to the kernel's domain id to find the
        /// parameter-manager brick.
        /// </summary>
        private const string _FunctionsDataProvider = "#FunctionModule#FunctionModule.CD.ParameterModel";
        private const string _TabPanelId = "TabPositionCapture";
        private const string _TabPanelTitlePath = "MDL#LocalizableDatas|CFG#DeviceView_TabsPanel_TabPage_TabPositionCapture|PRM#DeviceView_TabsPanel_TabPage_TabPositionCapture_Description|ATB#DeviceView_TabsPanel_TabPage_TabPositionCapture_Title";
        private const string _ToggleButtonStateId = "CapturePositionToggleState";
        /// <summary>
        /// ExecuteFunction prefixes this path with the functions' parameter manager id and a "|"
        /// separator.
        /// </summary>
        private const string _ToggleButtonStatePath = "MDL#DEV#DriveFunctions|CFG#DEV#DriveFunctions|CFG#FunctionGroupModelId|CFG#UserFunctions|CFG#TabCaptureFunction|PRM#Status|ATB#checked";

        #endregion Constants


        #region Variables

        private IParametersManagerPort deviceExtraDataPm;

        private IParametersManagerPort functionsPM;

        private IFunctionsProvider functionsProvider;

        private SystemDeviceBrick systemDeviceBrick;

        private IParametersManagerPort systemExtraDataPm;

        #endregion Variables


        #region Properties

        public IDeviceBrick DeviceBrick => deviceBrick;

        public SystemDeviceBrick SystemDeviceBrick => systemDeviceBrick;

        public IParametersManagerPort SystemExtraDataPm => systemExtraDataPm;

        #endregion Properties


        #region Constructors

        public PositionCaptureDisplayManager(IArchitectureElement serviceOwner) : base(_FunctionModelId, _ServiceId, serviceOwner)
        {
            deviceBrick = (IDeviceBrick)serviceOwner;
            // A parent that is not a SystemDeviceBrick leaves this null, and the following lines
            // then fail during construction.
            systemDeviceBrick = deviceBrick.ParentDevice as SystemDeviceBrick;

            deviceExtraDataPm = deviceBrick.ExtraDataParametersManager;
            systemExtraDataPm = systemDeviceBrick.extraDataParametersManager;

            functionsProvider = systemDeviceBrick.FunctionManager;
            // The port taken from this brick supplies the id that prefixes the watched status
            // path.
            functionsPM = deviceBrick.Kernel.ElementsProvider.GetElement<ParametersManagerBrick>(deviceBrick.Kernel.DomainId + _FunctionsDataProvider).parameterManagerPort;
        }

        #endregion Constructors


        #region Methods

        public void DestroyPositionRegisterManager()
        {
            // The linker is removed before deviceExtraDataPm is cleared, because showing the tab
            // reads that manager.
            if (linker != null)
                DestroyLinker();

            functionsPM = null;

            functionsProvider = null;

            systemExtraDataPm = null;

            systemDeviceBrick = null;

            deviceExtraDataPm = null;

            deviceBrick = null;
        }

        /// <summary>
        /// Writes an explicit status as "True" or "False", from bool.ToString. It does nothing once
        /// the function manager reference has been cleared.
        /// </summary>
        protected void ChangeCapturePositionToggleButtonState(bool state)
        {
            if (functionsProvider != null)
                functionsProvider.ChangeFunctionState(
                    "DEV#DriveFunctions",
                    _ServiceId,
                    "Status.checked",
                    state.ToString());
        }

        public void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            // Only a boxed true shows the tab. False, null or any non-bool value hides it.
            DisplayCapturePositiontabPanel(newValue is bool && (bool)newValue);
        }

        protected void DisplayCapturePositiontabPanel(bool show)
        {
            if (show)
            {
                // The title key is the device extra-data manager's id, then "|", then
                // _TabPanelTitlePath. The description argument is empty.
                ShowTabPanel(_TabPanelId, $"{deviceExtraDataPm.PMId}{"|"}{_TabPanelTitlePath}", string.Empty, _PanelID);
                return;
            }

            HideTabPanel(_TabPanelId);
        }

        protected override bool ExecuteFunction()
        {
            try
            {
                // The tab follows the function's checked state; the functions' model is loaded
                // after this service is built.
                if (linker == null)
                {
                    // Because of the null check, the link is registered on the first run only, and
                    // later runs reuse it.
                    linker = new Linker.Linker(this, deviceBrick.Kernel);
                    linker.RegisterLink(_ToggleButtonStateId, functionsPM.PMId + "|" + _ToggleButtonStatePath);
                }
                // Successive executions alternate the status: a stored false becomes "True", and
                // the next call writes "False".
                ChangeCapturePositionToggleButtonState();
            }
            catch (Exception e)
            {
                // Any failure, including a non-bool status in the cast below, is logged and
                // returned as false.
                Servo4Debug.DebugOutput.WriteException(e);
                return false;
            }

            return true;
        }

        private void ChangeCapturePositionToggleButtonState()
        {
            if (functionsProvider != null)
            {
                // The value must be a boxed bool. Anything else throws InvalidCastException, which
                // ExecuteFunction catches.
                bool state = (bool)functionsProvider.GetFunctionState("DEV#DriveFunctions", _ServiceId, "Status.checked");

                functionsProvider.ChangeFunctionState(
                    "DEV#DriveFunctions",
                    _ServiceId,
                    "Status.checked",
                    (!state).ToString());
            }
        }

        #endregion Methods
    }
}
