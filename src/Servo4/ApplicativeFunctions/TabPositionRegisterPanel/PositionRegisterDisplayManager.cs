/*
 * Shows or hides the Position Register tab of a device view to match the checked state of
 * TabPositionRegisterFunction in the drive-functions model. The constructor gathers the extra-data
 * managers, the system device, its function manager and the functions' parameter model, but only
 * for a DEV#Drive brick. On its first run, ExecuteFunction creates a linker owned by this object
 * and registers the Status checked attribute with it; every run then flips that state through the
 * function manager. Linked changes arrive in NotificationLinkedDataHasChanged, which shows or
 * hides the tab. DestroyPositionRegisterManager drops the linker and the references the
 * constructor gathered.
 */
using System;
using System.Windows.Forms;
using ParametersManager;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Architecture;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using ParametersManager.Operations;
using RENLAVO.SysDev;
using RENLAVO.SysDev.Architecture;
using Linker;
using Servo4.ApplicativeFunctions.Interfaces;
using RENLAVO.FM.Architecture;

namespace Servo4.ApplicativeFunctions.TabPositionRegisterPanel
{
    class PositionRegisterDisplayManager : TabsPanelManager, ILinkerOwner
    {

        #region Constants

        public const string _FunctionModelId = "TabPositionRegisterFunction";

        public const string _Id_PREG_STATUS_Path = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PREG_STATUS";

        public const string _PanelID = "TabPositionRegisterPanel";

        public const string _RegisterStatusOneLabelPath = "MDL#ExtraDataPM|CFG#APPLICATIVE_FUNCTIONS|CFG#PositionRegister" +
            "|PRM#RegisterStatusOneLabel|ATB#area1Value";

        public const string _RegisterStatusZeroLabelPath = "MDL#ExtraDataPM|CFG#APPLICATIVE_FUNCTIONS|CFG#PositionRegister" +
            "|PRM#RegisterStatusZeroLabel|ATB#area1Value";

        public const string _ServiceId = "TabPositionRegisterFunction";

        public const string _TabPanelId = "TabPositionRegister";

        /// <summary>
        /// Appended to the kernel's DomainId to name the ParametersManagerBrick that holds the
        /// functions' model.
        /// </summary>
        private const string _FunctionsDataProvider = "#FunctionModule#FunctionModule.CD.ParameterModel";

        private const string _SynchronizedId = "Synchronized";

        private const string _SynchronizedPath = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        private const string _TabPanelTitlePath = "MDL#LocalizableDatas|CFG#DeviceView_TabsPanel_TabPage_TabPositionRegister|PRM#DeviceView_TabsPanel_TabPage_TabPositionRegister_Description|ATB#DeviceView_TabsPanel_TabPage_TabPositionRegister_Title";

        private const string _ToggleButtonStateId = "ToggleState";

        /// <summary>
        /// Checked attribute of the function's Status, relative to the functions' model; this is
        /// the attribute the linker is registered on.
        /// </summary>
        private const string _ToggleButtonStatePath = "MDL#DEV#DriveFunctions|CFG#DEV#DriveFunctions|CFG#FunctionGroupModelId" +
            "|CFG#UserFunctions|CFG#TabPositionRegisterFunction|PRM#Status|ATB#checked";

        #endregion

        #region Private attributes


        /// <summary>
        /// These fields are set only in the constructor and only for a DEV#Drive brick;
        /// DestroyPositionRegisterManager sets them back to null.
        /// </summary>
        private IParametersManagerPort deviceExtraDataPm;

        private IParametersManagerPort functionsPM;

        private IFunctionsProvider functionsProvider;

        private SystemDeviceBrick systemDeviceBrick;

        private IParametersManagerPort systemExtraDataPm;

        #endregion

        #region Public constructors

        public PositionRegisterDisplayManager(IArchitectureElement serviceOwner) : 
            base(_FunctionModelId, _ServiceId, serviceOwner)
        {
            // deviceBrick is inherited. The cast throws InvalidCastException when the owner is not
            // an IDeviceBrick.
            deviceBrick = (IDeviceBrick)owner;
            // For any other device the remaining fields stay null, so a later ExecuteFunction
            // fails on functionsPM, logs the exception and returns false.
            if (!deviceBrick.DeviceId.Equals("DEV#Drive"))
                return;
            deviceExtraDataPm = deviceBrick.ExtraDataParametersManager;
            systemDeviceBrick = DeviceBrick.ParentDevice as SystemDeviceBrick;
            // Reads the property that was just set. A parent that is not a SystemDeviceBrick makes
            // this line throw NullReferenceException out of the constructor.
            systemExtraDataPm = SystemDeviceBrick.extraDataParametersManager;
            functionsProvider = systemDeviceBrick.FunctionManager;
            // Example: with DomainId "Dom1" the element looked up is
            // "Dom1#FunctionModule#FunctionModule.CD.ParameterModel", and its port becomes
            // functionsPM.
            functionsPM = deviceBrick.Kernel.ElementsProvider.GetElement<ParametersManagerBrick>
                (deviceBrick.Kernel.DomainId + _FunctionsDataProvider).parameterManagerPort;
        }

        #endregion

        #region Public properties

        public IDeviceBrick DeviceBrick
        {
            get { return deviceBrick; }
        }

        public IParametersManagerPort DeviceExtraDataPm
        {
            get { return deviceExtraDataPm; }
        }

        public SystemDeviceBrick SystemDeviceBrick
        {
            get { return systemDeviceBrick; }
        }

        public IParametersManagerPort SystemExtraDataPm
        {
            get { return systemExtraDataPm; }
        }

        #endregion

        #region Public methods

        public void DestroyPositionRegisterManager()
        {
            // A linker exists only if ExecuteFunction has already run.
            if (linker != null)
                DestroyLinker();
            functionsPM = null;
            functionsProvider = null;
            systemExtraDataPm = null;
            systemDeviceBrick = null;
            deviceExtraDataPm = null;
            deviceBrick = null;
        }

        public void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            // Only a boxed true shows the tab. Null, false, or a string such as "True" hide it.
            DisplayPositionRegisterTabPanel(newValue is bool && (bool)newValue);
        }

        #endregion

        #region Protected methods

        protected void DisplayPositionRegisterTabPanel(bool show)
        {
            if (!show)
                HideTabPanel(_TabPanelId);
            else
                ShowTabPanel(
                    _TabPanelId,
                    DeviceExtraDataPm.PMId + "|" + _TabPanelTitlePath,
                    string.Empty,
                    _PanelID);
        }

        protected override bool ExecuteFunction()
        {
            try
            {
                // The tab follows the function's checked state, which the function and the tab's
                // close button change; the functions' model is loaded after this service is built.
                if (linker == null)
                {
                    // This object is the linker's owner, which is how changes to the registered
                    // attribute reach NotificationLinkedDataHasChanged.
                    linker = new Linker.Linker(this, deviceBrick.Kernel);
                    // Registered under the id ToggleState.
                    linker.RegisterLink(_ToggleButtonStateId, functionsPM.PMId + "|" + _ToggleButtonStatePath);
                }
                // Runs on every execution, so calling the function twice puts the checked value
                // back where it started.
                ChangePositionRegisterToggleButtonState();
            }
            catch (Exception exc)
            {
                Servo4Debug.DebugOutput.WriteException(exc);
                // Any failure, including one in the state toggle, is logged and reported as false.
                return false;
            }
            return true;
        }
        #endregion

        #region Private methods

        private void ChangePositionRegisterToggleButtonState()
        {
            if (this.functionsProvider != null)
            {
                // GetFunctionState must return a bool or the cast throws, which ExecuteFunction
                // logs and turns into false.
                bool state = (bool)this.functionsProvider.GetFunctionState(
                                "DEV#DriveFunctions", 
                                 "TabPositionRegisterFunction", 
                                  "Status.checked");
                // The new state is sent as text, so a stored false is written as "True".
                this.functionsProvider.ChangeFunctionState(
                     "DEV#DriveFunctions", 
                     "TabPositionRegisterFunction", 
                     "Status.checked", (!state).ToString());
            }
        }

        /// <summary>
        /// Writes the given state directly, without reading the current one first.
        /// </summary>
        private void ChangePositionRegisterToggleButtonState(bool state)
        {
            if (this.functionsProvider != null)
            {
                this.functionsProvider.ChangeFunctionState(
                     "DEV#DriveFunctions", 
                     "TabPositionRegisterFunction", 
                     "Status.checked", state.ToString());
            }
        }

        #endregion
    }
}
