/*
 * Runs the operate screen, which has four areas: monitoring, settings, input/output terminals and
 * direct Modbus address access. Every user action is passed on to a Servo4OperateHMIPresenter as a
 * named request. CreateHMIPresenter must run before OnLoad. OnLoad's Initialize asks the presenter
 * for the current parameter lists, builds one control per entry keyed by its Id, and caches the
 * supported lists that the add buttons offer through a selection dialog from the functions manager
 * brick. Remove events unlink notifications through async requests and drop the control. Incoming
 * values pass through SetControlValue, which routes them by info type and Id prefix and moves the
 * work onto the UI thread. Observer users get read-only controls, and the unlink-all request goes
 * out once per load.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Windows.Forms;
using System.Text.RegularExpressions;
using GUILibraryInterfaces.UIPresenter;
using Servo4.SketchViews.CodedViews.Operate.Servo4OperateHMIControls;
using RENLAVO.FM.Architecture;
using Servo4CommonUtils;
using Servo4CommonUtils.Operate;
using Servo4GraphicControls;
using Servo4.SketchViews.Properties;

namespace Servo4.SketchViews.CodedViews.Operate.Servo4OperateHMI
{
    /// <summary>
    /// Servo4 panel class to operate parameters.
    /// </summary>
    public partial class Servo4OperatePanel : GenericSketchViewHMIPanel
    {
        #region Public Constants

        /// <summary>
        /// Operate Message Dialog ID used to select parameters.
        /// </summary>
        public const string ParamSelectDialogId = "Servo4OperateParamSelectionDialog";

        #endregion

        #region Private Constants

        /// <summary>
        /// Const for Prefix of Monitoring Param
        /// </summary>
        private const string MonitoringPrefix = "Monitoring_";

        /// <summary>
        /// Const for Prefix of Direct Access Param
        /// </summary>
        private const string DirectAccessPrefix = "DirectAccess_";

        #endregion

        #region Private Fields

        /// <summary>
        /// Var for Layout Destroyed
        /// </summary>
        bool _layoutDestroyed;

        /// <summary>
        /// Var for User is Observer
        /// </summary>
        bool _userIsObserver;

        /// <summary>
        /// Var for Last identify direct access request for error
        /// </summary>
        bool _isLastDirectAccessRequestError;

        /// <summary>
        /// Var for Safety Dialog is shown first time
        /// </summary>
        private bool _isSafetyMessageShownFirstTime;
		/// <summary>
        /// Var for Hmi Presenter
        /// </summary>
        Servo4OperateHMIPresenter _hmiPresenter;
		
		/// <summary>
        /// Stores the FM brick instance
        /// </summary>
        FunctionsManagerBrick _functionManager;
		/// <summary>
        /// Stores Monitoring Supported Parameters
        /// </summary>

        IList<string> _supportedMonitoringParameters;

        /// <summary>
        /// Stores Setting Supported Parameters
        /// </summary>
        IList<string> _supportedSettingsParameters;

        /// <summary>
        /// Stores Input Supported Parameters
        /// </summary>
        IList<string> _supportedIoParameters;

        /// <summary>
        /// Delegate for Setting Control
        /// </summary>
        readonly UpdateParameterControlDelegate _updateSettingParameterControlDelegate;

        /// <summary>
        /// Delegate for Monitoring Control
        /// </summary>
        readonly UpdateParameterControlDelegate _updateMonitoringParameterControlDelegate;

        /// <summary>
        /// Delegate for Io Control
        /// </summary>
        readonly UpdateParameterControlDelegate _updateIoParameterControlDelegate;

         /// <summary>
        /// Delegate for Direct Access Control
        /// </summary>
        readonly UpdateParameterControlDelegate _updateDirectAccessParameterControlDelegate;
        #endregion

        #region Private Delegates

        /// <summary>
        /// Update Parameter Value Control Delegate
        /// </summary>
        /// <param name="controlInfo">Parameter Control Info</param>
        private delegate void UpdateParameterControlDelegate(ParamControlInfo controlInfo);

        #endregion

        #region Win Form Controls

        /// <summary>
        /// Monitoring and IO Container
        /// </summary>
        private SplitContainer splitContainerOperate;

        /// <summary>
        /// Split Container of Monitoring
        /// </summary>
        private SplitContainer splitContainerOperateMonitoringIO;

        /// <summary>
        /// Monitoring group box
        /// </summary>
        private GroupBox grpMonitoring;

        /// <summary>
        /// Add monitoring parameter panel
        /// </summary>
        private Panel pnlAddMonitoringParameter;

        /// <summary>
        /// Add Monitoring Parameter button.
        /// </summary>
        internal Button btnAddMonitoringParameter;

        /// <summary>
        /// Container for monitoring parameter blocks
        /// </summary>
        internal FlowLayoutPanel flowLayoutPanelMonitoring;

        /// <summary>
        /// Input parameters
        /// </summary>
        private GroupBox grpIO;
        
        /// <summary>
        /// Container for Input Output Terminal parameter blocks
        /// </summary>
        internal FlowLayoutPanel flowLayoutPanelIO;

        /// <summary>
        /// Setting group box
        /// </summary>
        private GroupBox grpSettings;

        /// <summary>
        /// Add setting parameter panel
        /// </summary>
        private Panel pnlAddSettingParameter;

        /// <summary>
        /// Add Setting Parameter Button.
        /// </summary>
        internal Button btnAddSettingParameter;

        /// <summary>
        /// Container for setting parameter blocks
        /// </summary>
        internal FlowLayoutPanel flowLayoutPanelSettings;
        
        /// <summary>
        /// Monitoring area panel
        /// </summary>
        private Panel pnlMonitoring;

        /// <summary>
        /// Setting area panel
        /// </summary>
        private Panel pnlSettings;

        /// <summary>
        /// Input output terminal area panel
        /// </summary>
        private Panel pnlIO;

        /// <summary>
        /// Add Input Parameter Panel
        /// </summary>
        private Panel pnlAddIOParameter;

        /// <summary>
        /// Add Io Parameter Button.
        /// </summary>
        internal Button btnAddIOParameter;

        /// <summary>
        /// Settings and Direct Access Panel
        /// </summary>
        private SplitContainer splitContainerOperateSettings;

        /// <summary>
        /// Group box for direct access functions
        /// </summary>
        private GroupBox grpDirectAcess;

        /// <summary>
        /// Panel for direct access parameter blocks and direct access functions
        /// </summary>
        private Panel pnlDirectAccess;

        /// <summary>
        /// Container for direct access parameter blocks
        /// </summary>
        internal FlowLayoutPanel flowLayoutPanelDirectAccess;

        /// <summary>
        /// Panel containing direct access group box
        /// </summary>
        private Panel pnlDirectAccessFunction;

        /// <summary>
        /// Group box containing direct access functions
        /// </summary>
        private GroupBox grpDirectAccessInner;

        /// <summary>
        /// Panel containing direct access functions
        /// </summary>
        private Panel pnlDirectAccessInner;

        /// <summary>
        /// Monitor button to display Direct Access parameters 
        /// </summary>
        private System.Windows.Forms.Button btnMonitor;

        /// <summary>
        /// Write button to write Direct Access parameters 
        /// </summary>
        private System.Windows.Forms.Button btnWrite;

        /// <summary>
        /// Read button for to read Direct Access parameters 
        /// </summary>
        private System.Windows.Forms.Button btnRead;

        /// <summary>
        /// Direct Acess Modbus Address
        /// </summary>
        private System.Windows.Forms.TextBox txtModbusAddress;

        /// <summary>
        /// Label for Modbus Address
        /// </summary>
        private System.Windows.Forms.Label lblModbusAddress;
        
        /// <summary>
        /// Label to display Status of direct access address
        /// </summary>
        private System.Windows.Forms.Label lblSearchStatus;

        /// <summary>
        /// Label for direct access hexadecimal value
        /// </summary>
        private System.Windows.Forms.Label lblHexValue;

        /// <summary>
        /// Label for direct access raw value
        /// </summary>
        private System.Windows.Forms.Label lblRawValue;

        /// <summary>
        /// Direct Access Parameter hexadecimal value
        /// </summary>
        private System.Windows.Forms.TextBox txtHexValue;

        /// <summary>
        /// Direct Access Parameter Raw value
        /// </summary>
        private System.Windows.Forms.TextBox txtRawValue;

        /// <summary>
        /// Label in the input output terminal area panel
        /// </summary>
        private Label MyNameSpace;

        #endregion
        
        #region Constructor

        /// <summary>
        /// Operate's constructor
        /// </summary>
        public Servo4OperatePanel()
        {
            // Builds the designer control tree first, because every handler and Initialize step
            // below works on the controls it assigns.
            InitializeComponent();

            // Default panel id; CreateHMIPresenter overwrites it with the id it receives.
            panelId = "Servo4OperatePanel";

            // Each of the four update methods is bound once to a delegate here. When one of those
            // methods is called off the UI thread, it passes its own delegate to BeginInvoke so it
            // runs again on the control's thread.
            _updateSettingParameterControlDelegate = UpdateSettingControl;
            _updateMonitoringParameterControlDelegate = UpdateMonitoringControl;
            _updateIoParameterControlDelegate = UpdateIoControl;
            _updateDirectAccessParameterControlDelegate = UpdateDirectAccessControl;
        }

        #endregion

        #region Create/Destroy Overrides

        /// <summary>
        /// Create HMI Presenter
        /// </summary>
        /// <param name="id">HMI Panel Id</param>
        /// <returns>Operate HMI Presenter</returns>
        public override HMIPresenter CreateHMIPresenter(string id)
        {
            // Created once and reused. Initialize, Unload and DestroyLayout dereference
            // _hmiPresenter, so this must have run before the panel loads. The screen id is kept
            // as the panel id, under which the presenter sends its requests.
            panelId = id;
            if (_hmiPresenter == null)
            {
                _hmiPresenter = new Servo4OperateHMIPresenter(this);
            }

            return _hmiPresenter;
        }

        /// <summary>
        /// Unload
        /// </summary>
        public override void Unload()
        {
            // _layoutDestroyed makes the unlink request go out once per load even when both Unload
            // and DestroyLayout run. OnLoad clears the flag again after Initialize.
            if (!_layoutDestroyed)
            {
                // The async request's result is neither awaited nor read here.
                _hmiPresenter.SendPerformActionRequestAsync("UnlinkAllParameterNotifications", null);
                _layoutDestroyed = true;
            }

            // The base unload runs whether or not the unlink request was sent.
            base.Unload();
        }

        /// <summary>
        /// On Load
        /// </summary>
        /// <param name="e"></param>
        protected override void OnLoad(EventArgs e)
        {
            // The base load runs first, then Initialize fills the areas. The flag is reset only
            // after that, so a later Unload or DestroyLayout unlinks the notifications linked
            // during this load.
            base.OnLoad(e);

            Initialize();
            _layoutDestroyed = false;
        }

        /// <summary>
        /// Destroy Layout
        /// </summary>
        public override void DestroyLayout()
        {
            // Shares the once-per-load guard with Unload: whichever runs first sends the unlink
            // and the other skips it.
            if (!_layoutDestroyed)
            {
                _hmiPresenter.SendPerformActionRequestAsync("UnlinkAllParameterNotifications", null);
                _layoutDestroyed = true;
            }

            base.DestroyLayout();
        }

        #endregion

        #region Main methods

        /// <summary>
        /// Initialize
        /// </summary>
        private void Initialize()
        {
            // The synchronous Initialize action runs before the info requests below, which read
            // the presenter's current and supported parameter lists.
            _hmiPresenter.SendPerformActionRequest("Initialize", null);

            // The answer is used only when it is a bool. Null or any other type leaves
            // _userIsObserver at its previous value, which is false on a first load.
            var isObserver = _hmiPresenter.SendGetInfoRequest("UserIsObserver");
            if (isObserver != null && isObserver is bool)
            {
                // The assignment inside the condition stores the flag and tests it in one step.
                // Observers lose all three add buttons. A false answer does not re-enable them in
                // this method.
                if (_userIsObserver = (bool)isObserver)
                {
                    btnAddMonitoringParameter.Enabled = false;
                    btnAddSettingParameter.Enabled = false;
                    btnAddIOParameter.Enabled = false;
                }
            }

            // The observer flag must be set before these calls. Each added control takes
            // RemoveButtonEnabled from it, and the direct access panel disables its inputs from
            // it.
            InitializeMonitoringPanel();
            InitializeSettingPanel();
            InitializeIoPanel();
            // The functions manager brick is looked up only after the panels are built. Until then
            // ShowParameterSelectionDialog sees a null manager and returns an empty list.
            InitializeDirectAccessPanel();

            //Get Function Manager Brick
            _functionManager = kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(kernel.DomainId + "#FunctionModule#FunctionModule.DD.UserFunctions");
        }

        /// <summary>
        /// Initialize input panel
        /// </summary>
        void InitializeIoPanel()
        {
            // Cached for IoAddButtonClick. An answer that is not an IList<string> leaves it null,
            // and the add dialog then returns an empty selection.
            _supportedIoParameters = _hmiPresenter.SendGetInfoRequest("GetSupportedIOParameters") as IList<string>;

            // Items come back as IOParamControlInfo. AddIoControl picks the control type from each
            // item's runtime subtype.
            var parameters = _hmiPresenter.SendGetInfoRequest("GetCurrentInputOutputTerminalParameters") as IList<IOParamControlInfo>;

            if (parameters != null)
            {
                // Layout is suspended while the controls are added in bulk and resumed once at the
                // end.
                SuspendLayout();

                // The header is added whenever the list is non-null, even an empty one. It sits at
                // index 0, so CheckForBinaryHeaderAndAddControl finds it and adds no second header
                // for binary rows.
                AddIoBinaryHeaderControl();

                foreach (var parameterControl in parameters)
                {
                    // Items whose Id is already shown, and null items, are skipped inside
                    // AddIoControl.
                    AddIoControl(parameterControl);
                }

                // ResumeLayout(false) skips the pending layout, and PerformLayout then forces a
                // single pass over everything added.
                ResumeLayout(false);
                PerformLayout();
            }
        }

        /// <summary>
        /// Initialize direct access panel with default controls
        /// </summary>
        void InitializeDirectAccessPanel()
        {
            // Observers can neither type a raw value nor start monitoring. Read and Write are not
            // changed here; Write visibility is set by SetDirectWriteAccess.
            txtRawValue.Enabled = !_userIsObserver;
            btnMonitor.Enabled = !_userIsObserver;

            // Direct access parameters already monitored are rebuilt as MonitoringParameterControl
            // blocks.
            var parameters = _hmiPresenter.SendGetInfoRequest("GetCurrentDirectAccessParameters") as IList<ParamControlInfo>;

            if (parameters != null)
            {
                SuspendLayout();

                foreach (var parameterControl in parameters)
                {
                    // Duplicate Ids are skipped inside AddDirectAccessControl.
                    AddDirectAccessControl(parameterControl);
                }

                ResumeLayout(false);
                PerformLayout();
            }
        }

        /// <summary>
        /// Initialize Setting Panel
        /// </summary>
        void InitializeSettingPanel()
        {
            // A null answer or a wrong list type adds nothing, and layout is not suspended in that
            // case.
            var parameters = _hmiPresenter.SendGetInfoRequest("GetCurrentSettingParameters") as IList<SettingParamControlInfo>;

            if (parameters != null)
            {
                SuspendLayout();

                foreach (var parameterControl in parameters)
                {
                    AddSettingControl(parameterControl);
                }

                ResumeLayout(false);
                PerformLayout();
            }

            // The supported list is fetched after the current controls. A null answer gives the
            // add dialog an empty result.
            _supportedSettingsParameters = _hmiPresenter.SendGetInfoRequest("GetSupportedSettingParameters") as IList<string>;
        }

        /// <summary>
        /// Initialize Monitoring Panel
        /// </summary>
        void InitializeMonitoringPanel()
        {
            // Current monitoring parameters come back as plain ParamControlInfo items.
            var parameters = _hmiPresenter.SendGetInfoRequest("GetCurrentMonitoringParameters") as IList<ParamControlInfo>;

            if (parameters != null)
            {
                SuspendLayout();

                foreach (var parameterControl in parameters)
                {
                    // Each item becomes a MonitoringParameterControl unless its Id is already
                    // present.
                    AddMonitoringControl(parameterControl);
                }

                ResumeLayout(false);
                PerformLayout();
            }

            // Cached for MonitoringAddButtonClick. A null value makes the selection dialog return
            // an empty list.
            _supportedMonitoringParameters = _hmiPresenter.SendGetInfoRequest("GetSupportedMonitoringParameters") as IList<string>;
        }

        #endregion

        #region Grid Control methods

        /// <summary>
        /// Add IO Binary Header Control
        /// </summary>
        void AddIoBinaryHeaderControl()
        {
            // Add appends at the end, and SetChildIndex then moves the header to index 0, the slot
            // the header checks and SetChildIndexOfBinaryControl rely on.
            var headerControl = new IOBinaryControlHeader();
            flowLayoutPanelIO.Controls.Add(headerControl);
            flowLayoutPanelIO.Controls.SetChildIndex(headerControl, 0);
        }

        /// <summary>
        /// Remove IO Binary Header Control
        /// </summary>
        void RemoveIoBinaryHeaderControl()
        {
            // Only a header found at index 0 is removed. If the first child is any other control,
            // nothing changes.
            if (flowLayoutPanelIO.Controls.Count >= 1)
            {
                var headerControl = flowLayoutPanelIO.Controls[0] as IOBinaryControlHeader;

                if (headerControl != null)
                {
                    flowLayoutPanelIO.Controls.Remove(headerControl);
                }
            }
        }

        /// <summary>
        /// To check if the list of controls has a binary header
        /// and add one binary header control if not present
        /// </summary>
        void CheckForBinaryHeaderAndAddControl()
        {
            // Adds a header when the IO panel is empty or when its first child is not a header, so
            // binary rows always get one header at index 0 above them.
            if (flowLayoutPanelIO.Controls.Count >= 0)
            {
                if (flowLayoutPanelIO.Controls.Count > 0)
                {
                    var headerControl = flowLayoutPanelIO.Controls[0] as IOBinaryControlHeader;

                    if (headerControl == null)
                    {
                        AddIoBinaryHeaderControl();
                    }
                }
                else
                {
                    AddIoBinaryHeaderControl();
                }
            }
        }

        /// <summary>
        /// Sets the Child Index Of Binary Parameter Control
        /// After the Binary Header Control
        /// </summary>
        /// <param name="ioParameterControl">Binary IO Parameter Control</param>
        void SetChildIndexOfBinaryControl(IOParameterBinaryControl ioParameterControl)
        {
            // Scans indexes 1 to 4 only and moves the new binary control to the first of them that
            // holds a non-binary control, keeping binary rows grouped under the header. Example:
            // [header, binA, ioX, binB] moves binB to index 2, giving [header, binA, binB, ioX].
            // If no such slot exists in that range, the control stays where Add appended it.
            for (int i = 1; i < 5; i++)
            {
                if (flowLayoutPanelIO.Controls.Count > i)
                {
                    var binaryParamControl = flowLayoutPanelIO.Controls[i] as IOParameterBinaryControl;

                    if (binaryParamControl == null)
                    {
                        flowLayoutPanelIO.Controls.SetChildIndex(ioParameterControl, i);
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Add direct access control
        /// </summary>
        /// <param name="controlInfo"></param>
        void AddDirectAccessControl(ParamControlInfo controlInfo)
        {
            // Controls are found by Name, which is set to the info Id, so a second info with the
            // same Id is ignored. A null info is ignored as well.
            if ( (controlInfo != null) && !flowLayoutPanelDirectAccess.Controls.ContainsKey(controlInfo.Id))
            {
                // The data type goes to the constructor and again to the property. Here a null
                // data type becomes an empty string for the property, unlike in
                // AddMonitoringControl, which passes it through.
                var addParameterControl = new MonitoringParameterControl(controlInfo.ValueDataType)
                {
                    Name = controlInfo.Id,
                    Code = controlInfo.Code,
                    ShortLabel = controlInfo.ShortLabel,
                    LongLabel = controlInfo.LongLabel,
                    RemoveButtonEnabled = !_userIsObserver,

                    ValueDataType = controlInfo.ValueDataType ?? string.Empty,
                    RawValue = controlInfo.RawValue,

                    DisplayMode = controlInfo.DisplayMode,
                    Value = controlInfo.Value
                };

                // Removal goes to the direct access handler, but display mode changes share the
                // monitoring handler, which sends SetDisplayMode with this control's Name and
                // Code.
                addParameterControl.ControlRemoved += OnDirectAccessControlRemoved;
                addParameterControl.DisplayModeChanged += OnMonitoringControlDisplayModeChanged;

                // Direct access blocks are appended in arrival order.
                flowLayoutPanelDirectAccess.Controls.Add(addParameterControl);
            }
        }

        /// <summary>
        /// Add io control
        /// </summary>
        /// <param name="controlInfo">Control info</param>
        void AddIoControl(IOParamControlInfo controlInfo)
        {
            // Null infos and Ids already shown are skipped, as in the other Add methods.
            if ( (controlInfo != null) && !flowLayoutPanelIO.Controls.ContainsKey(controlInfo.Id))
            {
                // Binary infos get an IOParameterBinaryControl; every other IOParamControlInfo
                // gets an IOParameterControl.
                IOBinaryParamControlInfo binaryControlInfo = controlInfo as IOBinaryParamControlInfo;

                if (binaryControlInfo != null)
                {
                    // The param is only added when an available param id is set
                    // and differs from the param code.
                    if (binaryControlInfo.AvailableParamId != null && binaryControlInfo.Code != binaryControlInfo.AvailableParamId)
                    {
                        var ioBinaryControl = new IOParameterBinaryControl
                        {
                            Name = binaryControlInfo.Id,
                            Code = binaryControlInfo.Code,
                            ShortLabel = binaryControlInfo.ShortLabel,
                            RemoveButtonEnabled = !_userIsObserver,

                            Avaialable = binaryControlInfo.AvailableParamValue,
                            Value = binaryControlInfo.Value
                        };

                        ioBinaryControl.ControlRemoved += OnIoBinaryControlRemoved;
                        // Order matters. The header is made sure of first, then the control is
                        // appended, and only then can SetChildIndexOfBinaryControl move it up
                        // under the header.
                        CheckForBinaryHeaderAndAddControl();
                        flowLayoutPanelIO.Controls.Add(ioBinaryControl);
                        SetChildIndexOfBinaryControl(ioBinaryControl);
                    }
                }
                else
                {
                    // Control type, short label and assigned value are common to every non-binary
                    // terminal.
                    var ioControl = new IOParameterControl
                    {
                        Name = controlInfo.Id,
                        Code = controlInfo.Code,
                        ShortLabel = controlInfo.ShortLabel,
                        RemoveButtonEnabled = !_userIsObserver,
                        AssignedValue = controlInfo.Value,
                        ControlType = controlInfo.controlType

                    };

                    // Bit infos add available and activated status, and analog infos add the
                    // analog value. An info of neither subtype keeps only the common fields.
                    var bitControl = controlInfo as IOBitParamControlInfo;
                    if (bitControl != null)
                    {
                        ioControl.AvailableStatus = bitControl.BitAvailable;
                        ioControl.ActivatedStatus = bitControl.Activated;
                    }

                    var analogControl = controlInfo as IOAnalogParamControlInfo;
                    if (analogControl != null)
                    {
                        ioControl.AnalogValue = analogControl.AnalogValue;
                    }

                    // Non-binary rows are appended at the end and never add or remove the binary
                    // header.
                    ioControl.ControlRemoved += OnIoControlRemoved;
                    flowLayoutPanelIO.Controls.Add(ioControl);
                }
            }
        }

        /// <summary>
        /// Add setting control
        /// </summary>
        /// <param name="controlInfo">Control info</param>
        void AddSettingControl(SettingParamControlInfo controlInfo)
        {
            // Same null and duplicate-Id guard as the other Add methods.
            if ( (controlInfo != null) && !flowLayoutPanelSettings.Controls.ContainsKey(controlInfo.Id))
            {
                var addSettingControl = new SettingParameterControl
                {
                    Name = controlInfo.Id,
                    Code = controlInfo.Code,
                    ShortLabel = controlInfo.ShortLabel,
                    LongLabel = controlInfo.LongLabel,
                    RemoveButtonEnabled = !_userIsObserver,

                    ValueDataType = controlInfo.ValueDataType,
                    ValueControlType = controlInfo.ValueControlType,
                    EnumItems = controlInfo.EnumItems,
                    RawValue = controlInfo.RawValue,

                    DisplayMode = controlInfo.DisplayMode,
                    Value = controlInfo.Value
                };

                // Every setting control writes its edited value on Validated, loads the edit-mode
                // value on GotFocus, and reports its own removal.
                addSettingControl.Validated += OnSettingControlValidated;
                addSettingControl.GotFocus += OnSettingControlGotFocus;
                addSettingControl.Enter += OnSettingControlEnter;
                addSettingControl.ControlRemoved += OnSettingControlRemoved;

                // Only numeric controls get the not-validated, step and display mode handlers.
                // RemoveSettingControl detaches the first three under the same check.
                if (addSettingControl.ValueControlType == ValueControlType.Numeric)
                {
                    if (controlInfo.DisplayMode == DisplayModes.PhysicalValue)
                    {
                        // UserValue is preset only in physical value mode; in the other display
                        // modes it stays unset here.
                        addSettingControl.UserValue = controlInfo.Value;
                    }

                    addSettingControl.NumericNotValidatedChanged += OnSettingControlNumericNotValidatedChanged;
                    addSettingControl.NumericIncremented += OnSettingControlNumericIncremented;
                    addSettingControl.NumericDecremented += OnSettingControlNumericDecremented;
                    addSettingControl.DisplayModeChanged += OnSettingControlDisplayModeChanged;
                }

                // Setting blocks are appended in arrival order.
                flowLayoutPanelSettings.Controls.Add(addSettingControl);
            }
        }

        /// <summary>
        /// Add monitoring control
        /// </summary>
        /// <param name="controlInfo">Control info</param>
        void AddMonitoringControl(ParamControlInfo controlInfo)
        {
            // Same guard as the other Add methods. The data type is passed unchanged, null
            // included.
            if ( (controlInfo != null) && !flowLayoutPanelMonitoring.Controls.ContainsKey(controlInfo.Id))
            {
                var addParameterControl = new MonitoringParameterControl(controlInfo.ValueDataType)
                {
                    Name = controlInfo.Id,
                    Code = controlInfo.Code,
                    ShortLabel = controlInfo.ShortLabel,
                    LongLabel = controlInfo.LongLabel,
                    RemoveButtonEnabled = !_userIsObserver,

                    ValueDataType = controlInfo.ValueDataType,
                    RawValue = controlInfo.RawValue,

                    DisplayMode = controlInfo.DisplayMode,
                    Value = controlInfo.Value
                };

                // A monitoring block reports its removal and its display mode changes back to this
                // panel.
                addParameterControl.ControlRemoved += OnMonitoringControlRemoved;
                addParameterControl.DisplayModeChanged += OnMonitoringControlDisplayModeChanged;

                flowLayoutPanelMonitoring.Controls.Add(addParameterControl);
            }
        }

        /// <summary>
        /// On Direct Access Control Removed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Argument</param>
        void OnDirectAccessControlRemoved(object sender, EventArgs e)
        {
            // A sender that is not a MonitoringParameterControl becomes null, which
            // RemoveDirectAccessControl ignores.
            RemoveDirectAccessControl(sender as MonitoringParameterControl);
        }

        /// <summary>
        /// On Monitoring Control Removed
        /// </summary>
        /// <param name="sender">Event raiser</param>
        /// <param name="e">Event argument</param>
        void OnMonitoringControlRemoved(object sender, EventArgs e)
        {
            // A non-matching sender becomes null and is ignored by RemoveMonitoringControl.
            RemoveMonitoringControl(sender as MonitoringParameterControl);
        }

        /// <summary>
        /// On Monitoring Control Display Mode Changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">ToolStrip Item Clicked Event Argument</param>
        void OnMonitoringControlDisplayModeChanged(object sender, ToolStripItemClickedEventArgs e)
        {
            var control = sender as MonitoringParameterControl;

            if (control != null)
            {
                // Only Id, Code and the newly chosen display mode are sent.
                var info = new ParamControlInfo
                {
                    Id = control.Name,
                    Code = control.Code,
                    DisplayMode = control.DisplayMode
                };

                // The presenter's return value is not used here.
                _hmiPresenter.SendPerformActionRequest("SetDisplayMode", info);
            }
        }

        /// <summary>
        /// On Setting Control Display Mode Changed
        /// </summary>
        /// <param name="sender">Evewnt Sender</param>
        /// <param name="e">Event Argument</param>
        void OnSettingControlDisplayModeChanged(object sender, ToolStripItemClickedEventArgs e)
        {
            // Same SetDisplayMode request as the monitoring handler, for a SettingParameterControl
            // sender; non-matching senders are ignored.
            var control = sender as SettingParameterControl;

            if (control != null)
            {
                var info = new ParamControlInfo
                {
                    Id = control.Name,
                    Code = control.Code,
                    DisplayMode = control.DisplayMode
                };

                _hmiPresenter.SendPerformActionRequest("SetDisplayMode", info);
            }
        }

        /// <summary>
        /// On Setting Control Validated
        /// </summary>
        /// <param name="sender">Event Invoker</param>
        /// <param name="e">Event Parameter</param>
        void OnSettingControlValidated(object sender, EventArgs e)
        {
            // Builds a SettingParamControlInfo from the control and asks the presenter to write it
            // through WriteEditModeValue. Then it copies the validated display and raw values back
            // into the control.
            var control = sender as SettingParameterControl;

            if (control != null)
            {
                var info = new SettingParamControlInfo
                {
                    Code = control.Code,
                    ValueControlType = control.ValueControlType,
                    DisplayMode = control.DisplayMode
                };

                // Without a mode change on focus, the text is sent by the current mode. Physical
                // values go in Value. Decimal, hexadecimal and binary text only fills
                // TempDisplayValue, and only when it converts.
                if (!control.DisplayModeChangedOnFocus)
                {
                    // First clicked on Enum Value Control, Value is null
                    // Then moved the mouse to another control, Setting with Value
                    // Now Validated event got fired, Value has a non null value
                    // Above problem Solved, when Display Mode is Physical Value
                    // Checking Number of Drop Down Menu Items - In HMI, Need to revert with ESC Key or Enter Key(ResetValue=true)
                    if (control.DisplayMode == DisplayModes.PhysicalValue)
                    {
                        // Physical mode sends the text as it is, with null sent as an empty
                        // string.
                        info.Value = control.Value == null ? string.Empty : control.Value.ToString();
                    }
                    else if (control.DisplayMode == DisplayModes.Decimal && control.Value != null)
                    {
                        double dummyDouble;
                        // Decimal text must parse as an invariant-culture double. "12.5" and "1e3"
                        // pass, while "12,5" fails because thousands separators are not allowed,
                        // and TempDisplayValue is then left unset.
                        var isNumeric = double.TryParse(control.Value.ToString(), NumberStyles.Float, CultureInfo.InvariantCulture, out dummyDouble);

                        if (isNumeric)
                        {
                            info.TempDisplayValue = control.Value == null ? string.Empty : control.Value.ToString();
                        }
                    }
                    else if (control.DisplayMode == DisplayModes.Hexadecimal && control.Value != null)
                    {
                        // Hex text is converted to an Int64 and sent in decimal form. A failed
                        // conversion leaves TempDisplayValue unset.
                        var intValEquivalent = Converters.ConvertHexFormatValueToInt64(control.Value.ToString());

                        if (intValEquivalent.Success)
                        {
                            info.TempDisplayValue = intValEquivalent.Value.ToString();
                        }
                    }
                    else if (control.DisplayMode == DisplayModes.Binary && control.Value != null)
                    {
                        // The binary converter returns a string, and null or empty is treated as a
                        // failed conversion.
                        var intValEquivalent = Converters.ConvertBinaryFormatValueToInt64(control.Value.ToString());

                        if (!string.IsNullOrEmpty(intValEquivalent))
                        {
                            info.TempDisplayValue = intValEquivalent;
                        }
                    }
                }
                else
                {
                    // After a mode change on focus, the previous display mode goes along with the
                    // current text.
                    if (control.DisplayModeChangedOnFocus)
                    {
                        info.PreviousDisplayMode = control.PreviousDisplayMode;
                        info.Value = control.Value == null ? string.Empty : control.Value.ToString();
                    }
                }

                var resetValue = false;
                var revert = false;

                // When the arguments are KeyEventArgs, Return sets resetValue and Escape requests
                // a revert. Other keys and plain EventArgs leave both false, which means a plain
                // write.
                var keyEventArgs = e as KeyEventArgs;

                if (keyEventArgs != null)
                {
                    switch (keyEventArgs.KeyCode)
                    {
                        case Keys.Return:
                            {
                                resetValue = true;
                                break;
                            }
                        case Keys.Escape:
                            {
                                revert = true;
                                break;
                            }
                    }
                }

                if (revert)
                {
                    // A revert restores the previously validated value and returns at once. It
                    // skips the write and leaves DisplayModeChangedOnFocus as it was.
                    _hmiPresenter.SendSetInfoRequest("RestorePreviouslyValidatedNumericValue", info);
                    return;
                }

                // The info and the reset flag travel together as a two-element object array.
                var validatedValue = _hmiPresenter.SendPerformActionRequest("WriteEditModeValue", new object[] { info, resetValue });

                if (validatedValue != null)
                {
                    if (validatedValue is String[])
                    {
                        var validatedValues = validatedValue as string[];

                        // A validated reply is two strings, the display value then the raw value:
                        // {d, r} puts d in UserValue and Value and r in RawValue. Any other shape
                        // leaves the control showing the typed text.
                        if (validatedValues.Length == 2)
                        {
                            control.RawValue = validatedValues[1];
                            control.UserValue = validatedValues[0];
                            control.Value = validatedValues[0];
                        }
                    }
                }

                // The flag is cleared after every completed write, so the next validation uses the
                // current mode branch again.
                control.DisplayModeChangedOnFocus = false;
            }
        }

        /// <summary>
        /// On Setting Control Got Focus
        /// </summary>
        /// <param name="sender">Event Invoker</param>
        /// <param name="e">Event Parameter</param>
        void OnSettingControlGotFocus(object sender, EventArgs e)
        {
            var control = sender as SettingParameterControl;

            if (control != null)
            {
                var info = new SettingParamControlInfo();
                info.Code = control.Code;
                // Only physical value mode swaps in the presenter's edit-mode value on focus;
                // other modes keep the displayed text.
                if (control.DisplayMode == DisplayModes.PhysicalValue)
                {
                    control.Value = _hmiPresenter.SendPerformActionRequest("GetEditModeValue", info);
                }
            }
        }

        /// <summary>
        /// On Setting Control Enter
        /// </summary>
        /// <param name="sender">Event Invoker</param>
        /// <param name="e">Event Parameter</param> 
        void OnSettingControlEnter(object sender, CancelEventArgs e)
        {
        }

        /// <summary>
        /// On Input Output Terminal Control Removed
        /// </summary>
        /// <param name="sender">Event Invoker</param>
        /// <param name="e">Event Parameter</param>
        void OnIoBinaryControlRemoved(object sender, EventArgs e)
        {
            // Binary removals take their own path because they may leave the header with no binary
            // rows under it.
            RemoveIoBinaryControl(sender as IOParameterBinaryControl);
        }

        /// <summary>
        /// On Input Output Terminal Control Removed
        /// </summary>
        /// <param name="sender">Event Invoker</param>
        /// <param name="e">Event Parameter</param>
        void OnIoControlRemoved(object sender, EventArgs e)
        {
            // Non-matching senders become null and are ignored by RemoveIoControl.
            RemoveIoControl(sender as IOParameterControl);
        }
        
        /// <summary>
        /// On Setting Control Removed
        /// </summary>
        /// <param name="sender">Event Invoker</param>
        /// <param name="e">Event Parameter</param>
        void OnSettingControlRemoved(object sender, EventArgs e)
        {
            // Non-matching senders become null and are ignored by RemoveSettingControl.
            RemoveSettingControl(sender as SettingParameterControl);
        }

        /// <summary>
        /// On Numeric Value Not Validated Changed
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Argument</param>
        void OnSettingControlNumericNotValidatedChanged(object sender, EventArgs e)
        {
            var control = sender as SettingParameterControl;

            if (control != null)
            {
                // Only the code and the control's current not-validated flag are sent.
                var controlInfo = new SettingParamControlInfo
                {
                    Code = control.Code,
                    ControlNotValidated = control.NumericNotValidated
                };

                _hmiPresenter.SendSetInfoRequest("MarkParameterValidatedStatusChanged", controlInfo);
            }
        }

        /// <summary>
        /// On Numeric Drop Down On Setting Control Incremented
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Argument</param>
        void OnSettingControlNumericIncremented(object sender, EventArgs<string> e)
        {
            var control = sender as SettingParameterControl;

            if (control != null)
            {
                // The current text goes with the display mode, with null sent as an empty string.
                var controlInfo = new SettingParamControlInfo
                {
                    Code = control.Code,
                    DisplayMode = control.DisplayMode,
                    Value = control.Value == null ? string.Empty : control.Value.ToString()
                };

                var incrementedValue = _hmiPresenter.SendPerformActionRequest("GetIncrementedEditModeValue", controlInfo);
                // Whatever the presenter returns, null included, replaces the control value.
                control.Value = incrementedValue;
            }
        }

        /// <summary>
        /// On Numeric Drop Down On Setting Control Decremented
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Event Argument</param>
        void OnSettingControlNumericDecremented(object sender, EventArgs<string> e)
        {
            var control = sender as SettingParameterControl;

            if (control != null)
            {
                var controlInfo = new SettingParamControlInfo
                {
                    Code = control.Code,
                    DisplayMode = control.DisplayMode,
                    Value = control.Value == null ? string.Empty : control.Value.ToString()
                };

                // Mirror of the increment handler, using GetDecrementedEditModeValue.
                var decrementedValue = _hmiPresenter.SendPerformActionRequest("GetDecrementedEditModeValue", controlInfo);
                control.Value = decrementedValue;
            }
        }
        
        /// <summary>
        /// Remove IO Param Control
        /// </summary>
        /// <param name="control">Control</param>
        void RemoveIoControl(IOParameterControl control)
        {
            // Unlinks the terminal's notifications and removes the row. The binary header is left
            // as it is.
            if (control != null)
            {
                var controlInfo = new IOParamControlInfo
                {
                    Id = control.Name,
                    Code = control.Code
                };

                _hmiPresenter.SendPerformActionRequestAsync("UnregisterInputOutputTerminalParametersNotifications", controlInfo);

                // Removed after the unlink request is issued; the request result is not read.
                flowLayoutPanelIO.Controls.Remove(control);
            }
        }

        /// <summary>
        /// To check if the list of controls has a binary control
        /// and remove binary header if any other param control present
        /// </summary>
        void CheckForBinaryControlAndRemoveBinaryHeaderControl()
        {
            // Removes the header when it is the only child left, or when index 1, the first row
            // under it, is no longer binary. Example: [header, ioX] after the last binary row goes
            // becomes [ioX]. If the only child is not a header, nothing changes.
            if (flowLayoutPanelIO.Controls.Count >= 1)
            {
                if (flowLayoutPanelIO.Controls.Count >= 2)
                {
                    var binaryParamControl = flowLayoutPanelIO.Controls[1] as IOParameterBinaryControl;

                    if (binaryParamControl == null)
                    {
                        RemoveIoBinaryHeaderControl();
                    }
                }
                else
                {
                    RemoveIoBinaryHeaderControl();
                }
            }
        }

        /// <summary>
        /// Remove IO Binary Param Control
        /// </summary>
        /// <param name="control">Control</param>
        void RemoveIoBinaryControl(IOParameterBinaryControl control)
        {
            if (control != null)
            {
                var controlInfo = new IOParamControlInfo
                {
                    Id = control.Name,
                    Code = control.Code
                };

                _hmiPresenter.SendPerformActionRequestAsync("UnregisterInputOutputTerminalParametersNotifications", controlInfo);

                flowLayoutPanelIO.Controls.Remove(control);
                // The header check must follow the removal so it sees the remaining children.
                CheckForBinaryControlAndRemoveBinaryHeaderControl();
            }
        }

        /// <summary>
        /// Remove setting control
        /// </summary>
        /// <param name="control">Control</param>
        void RemoveSettingControl(SettingParameterControl control)
        {
            if (control != null)
            {
                var controlInfo = new SettingParamControlInfo
                {
                    Id = control.Name,
                    Code = control.Code
                };

                // The handlers attached in AddSettingControl are detached before the control
                // leaves the panel, the numeric ones under the same ValueControlType check.
                control.Validated -= OnSettingControlValidated;
                control.GotFocus -= OnSettingControlGotFocus;
                control.Enter -= OnSettingControlEnter;
                control.ControlRemoved -= OnSettingControlRemoved;

                if (control.ValueControlType == ValueControlType.Numeric)
                {
                    control.NumericNotValidatedChanged -= OnSettingControlNumericNotValidatedChanged;
                    control.NumericIncremented -= OnSettingControlNumericIncremented;
                    control.NumericDecremented -= OnSettingControlNumericDecremented;
                }

                // Notification unlink is requested by Id and Code before the control is removed.
                _hmiPresenter.SendPerformActionRequestAsync("UnlinkSettingParameterNotifications", controlInfo);

                // After removal, the Id is free again, so a later add of the same parameter
                // creates a new control.
                flowLayoutPanelSettings.Controls.Remove(control);
            }
        }

        /// <summary>
        /// Remove monitoring control
        /// </summary>
        /// <param name="control">Control</param>
        void RemoveMonitoringControl(MonitoringParameterControl control)
        {
            if (control != null)
            {
                var controlInfo = new ParamControlInfo
                {
                    Id = control.Name,
                    Code = control.Code
                };

                // The remove handler is detached so the released control no longer reaches this
                // panel through it.
                control.ControlRemoved -= OnMonitoringControlRemoved;

                _hmiPresenter.SendPerformActionRequestAsync("UnlinkMonitoringParameterNotifications", controlInfo);

                // Removal frees the Id for a later AddMonitoringControl.
                flowLayoutPanelMonitoring.Controls.Remove(control);
            }
        }

        /// <summary>
        /// Remove direct access control
        /// </summary>
        /// <param name="control">Control</param>
        void RemoveDirectAccessControl(MonitoringParameterControl control)
        {
            if (control != null)
            {
                var controlInfo = new ParamControlInfo
                {
                    Id = control.Name,
                    Code = control.Code
                };

                // The direct access remove handler is detached before the unlink and removal.
                control.ControlRemoved -= OnDirectAccessControlRemoved;

                _hmiPresenter.SendPerformActionRequestAsync("UnlinkDirectAccessParameterNotifications", controlInfo);

                // Removal frees the Id, so Monitor can add the same address again.
                flowLayoutPanelDirectAccess.Controls.Remove(control);
            }
        }

        /// <summary>
        /// To Get Raw Value From Entered Value
        /// </summary>
        /// <param name="inputRawValue"></param>
        /// <returns></returns>
        string GetRawValue(string inputRawValue)
        {
            // Accepts 0x or 0X followed by hex digits. "0x1F" drops the prefix, parses "1F" as 31
            // and returns "31".
            if (Regex.IsMatch(inputRawValue, @"^0[xX][a-fA-F0-9]+$"))
            {
                Int64 enteredHexValue;
                string formattedEnteredHexValue = inputRawValue.Remove(0, 2);
                // HexNumber reads up to 16 digits as a two's complement Int64, so
                // "0xFFFFFFFFFFFFFFFF" gives "-1". Values needing more digits fail and fall
                // through to return the input unchanged.
                bool isTypeConversionSuccessful = Int64.TryParse(formattedEnteredHexValue, NumberStyles.HexNumber, null, out enteredHexValue);
                if (isTypeConversionSuccessful)
                {
                    return Convert.ToString(enteredHexValue);
                }
            }
            else if (Regex.IsMatch(inputRawValue, @"^[01]+b$"))
            {
                // Binary text must be 0s and 1s ending in b. "101b" is cut at the last 'b', "101"
                // is parsed in base 2, and "5" is returned.
                string enteredBinaryValue = inputRawValue.Remove(inputRawValue.LastIndexOf('b'));
                return Convert.ToInt64(enteredBinaryValue, 2).ToString();
            }
            // Anything matching neither pattern, including plain decimal and empty text, is
            // returned unchanged.
            return inputRawValue;
        }

        /// <summary>
        /// Display the Complex Message Dialog Box for Selecting Variables
        /// </summary>
        /// <param name="supportedParameters">Check Box Items</param>
        /// <param name="currentParameters">Selected Check Box Items</param>
        /// <returns>Selected Check Box Items as List of string</returns>
        IList<string> ShowParameterSelectionDialog(IList<string> supportedParameters, IList<string> currentParameters)
        {
            // Needs the functions manager and both lists. If any is null the caller gets an empty
            // list, which the add handlers still forward to the presenter.
            if ((_functionManager != null) && (supportedParameters != null) && (currentParameters != null))
            {
                // The dialog gets the supported entries and the entries currently shown as one
                // object array.
                var response = _functionManager.DisplayComplexDialogBox(ParamSelectDialogId, new object[] { supportedParameters, currentParameters });

                if (response.Length > 0)
                {
                    // Expected reply: element 0 is an object array whose element 0 is a
                    // List<string>. Other shapes, or another list type, fail the casts and give an
                    // empty list.
                    var responses = response[0] as Object[];

                    if ((responses != null) && (responses.Length > 0))
                    {
                        var selectedParameters = responses[0] as List<string>;

                        if (selectedParameters != null)
                        {
                            // The dialog's list is returned as is, not copied.
                            return selectedParameters;
                        }
                    }
                }
            }

            return new List<string>(0);
        }

        #endregion
        #region Control Event Handlers

        /// <summary>
        /// Setting add button click
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Clicked args</param>
        void SettingAddButtonClick(object sender, EventArgs e)
        {
            // Lists the setting controls already shown as text for the dialog: "P1 , Spd" without
            // a long label, or "P1 , Spd : Speed" with one.
            var paramList = new List<string>(flowLayoutPanelSettings.Controls.Count);

            foreach (var control in flowLayoutPanelSettings.Controls)
            {
                var settingControl = control as SettingParameterControl;
                if (settingControl != null)
                {
                    //If Long Label is empty then only displaying Code and Short Label else displaying Code , Short Label and Long Label.
                    if (string.IsNullOrEmpty(settingControl.LongLabel))
                    {
                        paramList.Add(string.Format(CultureInfo.InvariantCulture, "{0} , {1}", settingControl.Code, settingControl.ShortLabel));
                    }
                    else
                    {
                        paramList.Add(string.Format(CultureInfo.InvariantCulture, "{0} , {1} : {2}", settingControl.Code, settingControl.ShortLabel, settingControl.LongLabel));
                    }

                }
            }

            // The selection goes to the presenter, which answers with infos to add.
            // AddSettingControl skips Ids already shown, so choosing a present parameter again
            // adds no duplicate.
            IList<string> selectedParams = ShowParameterSelectionDialog(_supportedSettingsParameters, paramList);

            var infos = _hmiPresenter.SendPerformActionRequest("SettingAddButtonClick", selectedParams) as IList<SettingParamControlInfo>;

            if (infos != null)
            {
                foreach (var controlInfo in infos)
                {
                    AddSettingControl(controlInfo);
                }
            }
        }

        
        /// <summary>
        /// Monitoring add button click
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Clicked args</param>
        void MonitoringAddButtonClick(object sender, EventArgs e)
        {
            // Same text forms as the settings list, built from the monitoring blocks.
            var paramList = new List<string>(flowLayoutPanelMonitoring.Controls.Count);

            foreach (var control in flowLayoutPanelMonitoring.Controls)
            {
                var monitoringControl = control as MonitoringParameterControl;
                if (monitoringControl != null)
                {
                    //If Long Label is empty then only displaying Code and Short Label else displaying Code , Short Label and Long Label.
                    if (string.IsNullOrEmpty(monitoringControl.LongLabel))
                    {
                        paramList.Add(string.Format(CultureInfo.InvariantCulture, "{0} , {1}", monitoringControl.Code, monitoringControl.ShortLabel));
                    }
                    else
                    {
                        paramList.Add(string.Format(CultureInfo.InvariantCulture, "{0} , {1} : {2}",
                            monitoringControl.Code, monitoringControl.ShortLabel, monitoringControl.LongLabel));
                    }
                }
            }

            // A null supported list or a failed dialog sends an empty selection to the presenter.
            IList<string> selectedParams = ShowParameterSelectionDialog(_supportedMonitoringParameters, paramList);

            var infos = _hmiPresenter.SendPerformActionRequest("MonitoringAddButtonClick", selectedParams) as IList<ParamControlInfo>;

            if (infos != null)
            {
                foreach (var controlInfo in infos)
                {
                    AddMonitoringControl(controlInfo);
                }
            }
        }

        /// <summary>
        /// Input terminal add button click
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Clicked args</param>
        void IoAddButtonClick(object sender, EventArgs e)
        {
            // IO entries use Name, Code and ShortLabel, e.g. "Id7 , P2 : In1". Rows with an empty
            // short label are left out, and the binary header is neither control type, so it is
            // skipped.
            var paramList = new List<string>(flowLayoutPanelIO.Controls.Count);

            foreach (var control in flowLayoutPanelIO.Controls)
            {
                //ControlType IOParameterControl
                if (control is IOParameterControl)
                {
                    var ioControl = control as IOParameterControl;
                    if (!string.IsNullOrEmpty(ioControl.ShortLabel))
                    {
                        paramList.Add(string.Format(CultureInfo.InvariantCulture, "{0} , {1} : {2}", ioControl.Name, ioControl.Code, ioControl.ShortLabel));
                    }
                }
                    //ControlType IOBinaryParameterControl
                else if (control is IOParameterBinaryControl)
                {
                    var binaryIoControl = control as IOParameterBinaryControl;
                    if (!string.IsNullOrEmpty(binaryIoControl.ShortLabel))
                    {
                        paramList.Add(string.Format(CultureInfo.InvariantCulture, "{0} , {1} : {2}", binaryIoControl.Name, binaryIoControl.Code, binaryIoControl.ShortLabel));
                    }
                }
            }

            IList<string> selectedParams = ShowParameterSelectionDialog(_supportedIoParameters, paramList);

            // Each returned info goes through AddIoControl, so binary rows are placed under the
            // header again.
            var infos = _hmiPresenter.SendPerformActionRequest("IoAddButtonClick", selectedParams) as IList<IOParamControlInfo>;
            
            if (infos != null)
            {
                foreach (var controlInfo in infos)
                {
                    AddIoControl(controlInfo);
                }
            }
        }

        /// <summary>
        /// Direct access read button click
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Clicked args</param>
        void DirectAccessReadButtonClick(object sender, EventArgs e)
        {
            // The reply is expected as an object array holding the raw value, then the error text.
            var parameters = _hmiPresenter.SendPerformActionRequest("ReadDirectAccessParameterValue", txtModbusAddress.Text);
            if (parameters != null && parameters is object[])
            {
                var directAccessParameters = (object[])parameters;
                // Non-array replies and arrays of one element or fewer change nothing on screen.
                if (directAccessParameters.Length > 1)
                {
                    if (directAccessParameters[0] != null)
                    {
                        txtRawValue.Text = directAccessParameters[0].ToString();
                        // The hex box is derived from the raw box and stays empty when the raw
                        // text is empty.
                        txtHexValue.Text = !string.IsNullOrEmpty(txtRawValue.Text) ? Converters.ConvertIntToHex(txtRawValue.Text) : string.Empty;
                        // The label gets the address description only after a previous error or
                        // while it shows the parameter-exists text. Otherwise the status already
                        // shown is kept.
                        if (_isLastDirectAccessRequestError || lblSearchStatus.Text.ToString().Equals(Resources.OPERATE_PARAMETER_EXIST_Text))
                        {
                            var paramInformation = _hmiPresenter.SendPerformActionRequest("GetModbusAddressParameter", txtModbusAddress.Text);
                            lblSearchStatus.Text = Convert.ToString(paramInformation);
                            _isLastDirectAccessRequestError = false;
                        }
                    }
                    else
                    {
                        // A null raw value counts as a failure. A non-empty error text replaces
                        // the status and marks the last request as failed, and both value boxes
                        // are cleared.
                        if (directAccessParameters[1] != null && !string.IsNullOrEmpty(directAccessParameters[1].ToString()))
                        {
                            lblSearchStatus.Text = directAccessParameters[1].ToString();
                            _isLastDirectAccessRequestError = true;
                        }
                        txtRawValue.Text = string.Empty;
                        txtHexValue.Text = string.Empty;
                    }
                }
            }
        }

        /// <summary>
        /// Show safety dialog and get result
        /// </summary>
        /// <returns>True if "yes" clicked else false</returns>
        bool ShowSafetyDialogAndGetResult()
        {
            // The dialog appears at most once per panel instance. The flag is set after the first
            // display, whatever the answer, and later calls return false without asking.
            var safetyMessageReturnStatus = false;
            if (_isSafetyMessageShownFirstTime == false)
            {
                var warningMessage = new SafetyParams(SafetyParams.eSafetyType.SafetyType_Warning, "TITLE",
                    SafetyParams.ePopupButtonType.ePopupButton_YesNo, "HAZARD",
                    "AVOIDANCE", "CONSEQUENCE",
                    string.Empty
                    );

                // Dereferences _functionManager, which is assigned at the end of Initialize.
                var result = _functionManager.DisplayComplexDialogBoxNoBorder("SafetyOperate", new object[] { warningMessage });

                _isSafetyMessageShownFirstTime = true;

                if (result != null && result.Length > 0)
                {
                    // Only a boxed int 0 as the first element counts as a yes. Any other value or
                    // type, a null result or an empty result returns false.
                    var sureToContinue = result[0] as int?;

                    if (sureToContinue != null && sureToContinue == 0)
                    {
                        safetyMessageReturnStatus = true;
                    }
                }
            }

            return safetyMessageReturnStatus;
        }

        /// <summary>
        /// Direct access write button click
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Clicked args</param>
        void DirectAccessWriteButtonClick(object sender, EventArgs e)
        {
            // The payload is the address text and the raw value after the hex or binary conversion
            // in GetRawValue.
            var modbusInfo = new object[2];
            modbusInfo[0] = txtModbusAddress.Text;

            var rawValue = GetRawValue(txtRawValue.Text);
            modbusInfo[1] = rawValue;

            // The reply is expected as {bool success, error text}; other shapes and lengths are
            // ignored.
            var status = _hmiPresenter.SendPerformActionRequest("WriteDirectAccessParameterValue", modbusInfo);
            if (status != null && status is object[])
            {
                var dataExcptnArray = (object[])status;

                if (dataExcptnArray.Length == 2)
                {
                    if ((dataExcptnArray[0] != null) && (dataExcptnArray[0] is bool))
                    {
                        var retVal = (bool)dataExcptnArray[0];
                        if (retVal)
                        {
                            // On success only the hex box is refreshed, from the converted value.
                            // The raw box keeps the typed text, so "0x1F" stays typed while the
                            // hex is built from "31".
                            txtHexValue.Text = !string.IsNullOrEmpty(rawValue) ? Converters.ConvertIntToHex(rawValue) : string.Empty;
                            // Same label refresh rule as the read handler.
                            if (_isLastDirectAccessRequestError || lblSearchStatus.Text.ToString().Equals(Resources.OPERATE_PARAMETER_EXIST_Text))
                            {
                                var paramInformation = _hmiPresenter.SendPerformActionRequest("GetModbusAddressParameter", txtModbusAddress.Text);
                                lblSearchStatus.Text = Convert.ToString(paramInformation);
                                _isLastDirectAccessRequestError = false;
                            }
                        }
                        else
                        {
                            // A failed write leaves both value boxes as they are. It shows a
                            // non-empty error text and marks the last request as failed.
                            if (dataExcptnArray[1] != null && !string.IsNullOrEmpty(dataExcptnArray[1].ToString()))
                            {
                                lblSearchStatus.Text = dataExcptnArray[1].ToString();
                                _isLastDirectAccessRequestError = true;
                            }
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Direct access monitor button click
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Clicked args</param>
        void DirectAccessMonitorButtonClick(object sender, EventArgs e)
        {
            // The reply is expected as {ParamControlInfo or null, status text}.
            var parameters = _hmiPresenter.SendPerformActionRequest("MonitorDirectAccessParameter", txtModbusAddress.Text);
            if (parameters != null && parameters is object[])
            {
                var directAccessParameters = (object[])parameters;
                if (directAccessParameters.Length == 2)
                {
                    if (directAccessParameters[0] != null)
                    {
                        // A non-null first element that is not a ParamControlInfo becomes null,
                        // and AddDirectAccessControl ignores it.
                        AddDirectAccessControl(directAccessParameters[0] as ParamControlInfo);
                    }
                    else
                    {
                        // The not-found text can be overwritten below by a non-null status text in
                        // element 1.
                        lblSearchStatus.Text = Resources.OPERATE_MODBUS_ADDRESS_NOT_FOUND_Text;
                    }

                    if (directAccessParameters[1] != null)
                    {
                        // A non-string element 1 becomes null here and sets the label text to
                        // null.
                        lblSearchStatus.Text = directAccessParameters[1] as string;
                    }
                    // When a control came back and the label reads parameter-exists, the address
                    // description replaces it. Unlike read and write, this handler leaves
                    // _isLastDirectAccessRequestError unchanged.
                    if ((directAccessParameters[0] != null) && (lblSearchStatus.Text != null && lblSearchStatus.Text.ToString().Equals(Resources.OPERATE_PARAMETER_EXIST_Text)))
                    {
                        var paramInformation = _hmiPresenter.SendPerformActionRequest("GetModbusAddressParameter", txtModbusAddress.Text);
                        lblSearchStatus.Text = Convert.ToString(paramInformation);
                    }
                }
            }
        }

        /// <summary>
        /// Direct access text modbus address validated
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Clicked args</param>
        void DirectAccessTxtModbusAddressValidated(object sender, EventArgs e)
        {
            // Looks up the description of the typed address. Null or empty replies show the
            // not-found text.
            var parameters = _hmiPresenter.SendPerformActionRequest("GetModbusAddressParameter", txtModbusAddress.Text);

            if (parameters == null || string.IsNullOrEmpty(parameters.ToString()))
            {
                lblSearchStatus.Text = Resources.OPERATE_MODBUS_ADDRESS_NOT_FOUND_Text;
            }
            else
            {
                lblSearchStatus.Text = parameters.ToString();
            }
            // Values read for an earlier address are cleared each time the address is validated.
            txtRawValue.Text = string.Empty;
            txtHexValue.Text = string.Empty;
        }

        /// <summary>
        /// Direct access text modbus address Key down event
        /// </summary>
        /// <param name="sender">Sender</param>
        /// <param name="e">Clicked args</param>
        void DirectAccessTxtModbusAddressKeyDown(object sender, KeyEventArgs e)
        {
            // Return runs the same lookup at once, without waiting for focus to leave the box. The
            // normal Validated event can still run later when focus leaves.
            if (e != null && e.KeyCode == Keys.Return)
            {
                DirectAccessTxtModbusAddressValidated(this, e);
            }
        }

        /// <summary>
        /// Direct access text modbus address text change event
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        void DirectAccessTxtModbusAddressTextChanged(object sender, EventArgs e)
        {
            // Accepts up to three digits, a dot and up to three digits ("12.345"); one to five
            // plain digits ("12345"); or P with one or two digits, a dot and up to three digits
            // ("P1.23"). Empty text and "123456" fail.
            var isTextboxContentNumericAddr = Regex.IsMatch(txtModbusAddress.Text, @"^(?:\d{1,3}\.|\d{0,2}|P\d{1,2}\.)\d{1,3}$");

            if (!isTextboxContentNumericAddr)
            {
                // Invalid text only shows a hint; the Read, Write and Monitor buttons stay usable.
                lblSearchStatus.Text = Resources.OPERATE_ENTER_NUMERIC_ADDRESS_Text;
                return;
            }

            // Valid text clears the label, including any error or description shown before.
            lblSearchStatus.Text = string.Empty;
        }

        #endregion

        #region Control Specific methods

        /// <summary>
        /// Hide or show direct access group box
        /// </summary>
        /// <param name="isDirectAccessVisible"></param>
        internal void SetDirectAccessZoneVisibility(bool isDirectAccessVisible)
        {
            // Collapsing Panel2 gives the settings group the whole split container, and the
            // panel's visibility is set to match.
            splitContainerOperateSettings.Panel2Collapsed = !isDirectAccessVisible;
            splitContainerOperateSettings.Panel2.Visible = isDirectAccessVisible;
        }

        /// <summary>
        /// Hide or show monitor button
        /// </summary>
        /// <param name="isExpertLevel"></param>
        internal void SetDirectWriteAccess(bool isExpertLevel)
        {
            // Observers never get the write button, whatever the expert level.
            var setDirectAccessWriteBtn = _userIsObserver ? false : isExpertLevel; ;
            btnWrite.Visible = setDirectAccessWriteBtn;

            if (!setDirectAccessWriteBtn)
            {
                // With Write hidden, Monitor moves up into Write's row. With Write shown it sits
                // 34 pixels lower, so Write at Y=40 puts Monitor at 74.
                btnMonitor.Location = new Point(btnMonitor.Location.X, btnWrite.Location.Y);
            }
            else
            {
                btnMonitor.Location = new Point(btnMonitor.Location.X, (btnWrite.Location.Y + 34));
            }
        }

        /// <summary>
        /// Set a new value to the control
        /// </summary>
        /// <param name="newValue">New control value</param>
        internal void SetControlValue(object newValue)
        {
            // Routes by the exact runtime type of the info, so subclasses of the listed types
            // match no branch. Values that are not ParamControlInfo are ignored.
            var controlInfo = newValue as ParamControlInfo;

            if (controlInfo != null)
            {
                var controlType = controlInfo.GetType();

                if (controlType == typeof(SettingParamControlInfo))
                {
                    // The setting update can pass this info straight through because it is already
                    // exactly SettingParamControlInfo.
                    UpdateSettingControl(controlInfo);
                }
                else if (controlType == typeof(IOBitParamControlInfo) ||
                         controlType == typeof(IOBinaryParamControlInfo) ||
                         controlType == typeof(IOAnalogParamControlInfo))
                {
                    // All three terminal info types share one update method, which checks the
                    // subtype again.
                    UpdateIoControl(controlInfo);
                }
                else if (controlType == typeof(ParamControlInfo))
                {
                    // Plain ParamControlInfo is routed by Id prefix, e.g. "Monitoring_12" to
                    // monitoring and "DirectAccess_40" to direct access. Any other prefix is
                    // dropped.
                    if (controlInfo.Id.StartsWith(MonitoringPrefix))
                    {
                        UpdateMonitoringControl(controlInfo);
                    }
                    else if (controlInfo.Id.StartsWith(DirectAccessPrefix))
                    {
                        UpdateDirectAccessControl(controlInfo);
                    }
                }
            }
        }

        /// <summary>
        /// Update the Direct Access control
        /// </summary>
        /// <param name="controlInfo">Direct Access control info</param>
        void UpdateDirectAccessControl(ParamControlInfo controlInfo)
        {
            // Called off the UI thread, the method queues itself through BeginInvoke with its
            // cached delegate and returns without waiting. The update then runs on the control's
            // thread.
            if (InvokeRequired)
            {
                BeginInvoke(_updateDirectAccessParameterControlDelegate, new object[] { controlInfo });
                return;
            }

            // Infos whose Id has no control on screen, such as a block already removed, are
            // ignored.
            if ((controlInfo != null) && flowLayoutPanelDirectAccess.Controls.ContainsKey(controlInfo.Id))
            {
                var control = flowLayoutPanelDirectAccess.Controls[controlInfo.Id] as MonitoringParameterControl;

                if (control != null)
                {
                    control.RawValue = controlInfo.RawValue;
                    control.DisplayMode = controlInfo.DisplayMode;
                    control.Value = controlInfo.Value;
                }
            }
        }

        /// <summary>
        /// Update the monitoring control
        /// </summary>
        /// <param name="controlInfo">Monitoring control info</param>
        void UpdateMonitoringControl(ParamControlInfo controlInfo)
        {
            if (InvokeRequired)
            {
                // Same thread hand-off as the direct access update, with the monitoring delegate.
                BeginInvoke(_updateMonitoringParameterControlDelegate, new object[] { controlInfo });
                return;
            }

            // Updates for monitoring Ids no longer shown are dropped.
            if ((controlInfo != null) && flowLayoutPanelMonitoring.Controls.ContainsKey(controlInfo.Id))
            {
                var control = flowLayoutPanelMonitoring.Controls[controlInfo.Id] as MonitoringParameterControl;

                if (control != null)
                {
                    control.RawValue = controlInfo.RawValue;
                    control.DisplayMode = controlInfo.DisplayMode;
                    control.Value = controlInfo.Value;
                }
            }
        }

        /// <summary>
        /// Update the io control
        /// </summary>
        /// <param name="controlInfo">Io control info</param>
        void UpdateIoControl(ParamControlInfo controlInfo)
        {
            if (InvokeRequired)
            {
                // Same thread hand-off, with the IO delegate.
                BeginInvoke(_updateIoParameterControlDelegate, new object[] { controlInfo });
                return;
            }

            if (controlInfo != null)
            {
                var ioControlInfo = controlInfo as IOParamControlInfo;

                if (ioControlInfo != null)
                {
                    // Binary updates set availability and value on the binary row. Other terminal
                    // updates go to IOParameterControl with their subtype fields.
                    var ioBinaryControlInfo = ioControlInfo as IOBinaryParamControlInfo;

                    if (ioBinaryControlInfo != null)
                    {
                        if (flowLayoutPanelIO.Controls.ContainsKey(ioBinaryControlInfo.Id))
                        {
                            var control = flowLayoutPanelIO.Controls[ioBinaryControlInfo.Id] as IOParameterBinaryControl;

                            if (control != null)
                            {
                                control.Avaialable = ioBinaryControlInfo.AvailableParamValue;
                                control.Value = ioBinaryControlInfo.Value;
                            }
                        }
                    }
                    else
                    {
                        if (flowLayoutPanelIO.Controls.ContainsKey(controlInfo.Id))
                        {
                            var control = flowLayoutPanelIO.Controls[controlInfo.Id] as IOParameterControl;

                            if (control != null)
                            {
                                // A plain IOParamControlInfo matches neither the bit nor the
                                // analog cast and leaves the control unchanged.
                                var ioBitControlInfo = ioControlInfo as IOBitParamControlInfo;
                                if (ioBitControlInfo != null)
                                {
                                    control.AssignedValue = ioBitControlInfo.Value;
                                    control.AvailableStatus = ioBitControlInfo.BitAvailable;
                                    control.ActivatedStatus = ioBitControlInfo.Activated;
                                }

                                var ioAnalogControlInfo = ioControlInfo as IOAnalogParamControlInfo;
                                if (ioAnalogControlInfo != null)
                                {
                                    control.AssignedValue = ioAnalogControlInfo.Value;
                                    control.AnalogValue = ioAnalogControlInfo.AnalogValue;
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Update the setting control
        /// </summary>
        /// <param name="controlInfo">Setting control info</param>
        void UpdateSettingControl(ParamControlInfo controlInfo)
        {
            if (InvokeRequired)
            {
                // Same thread hand-off, with the setting delegate.
                BeginInvoke(_updateSettingParameterControlDelegate, new object[] { controlInfo });
                return;
            }

            if (controlInfo != null)
            {
                var settingControlInfo = controlInfo as SettingParamControlInfo;

                // The info must be a SettingParamControlInfo and its Id must already be shown;
                // otherwise nothing happens.
                if ((settingControlInfo != null) && flowLayoutPanelSettings.Controls.ContainsKey(controlInfo.Id))
                {
                    var control = flowLayoutPanelSettings.Controls[controlInfo.Id] as SettingParameterControl;

                    if (control != null)
                    {
                        // Enum items are replaced only when Utilities.AreEnumItemsEqual finds a
                        // difference from the control's current list.
                        var utilities = new Utilities();
                        if (control.ValueControlType == ValueControlType.Enum && !utilities.AreEnumItemsEqual(control.EnumItems, settingControlInfo.EnumItems))
                        {
                            control.EnumItems = settingControlInfo.EnumItems;
                        }

                        // The incoming value overwrites both UserValue and Value, so it replaces
                        // whatever the control shows at that moment.
                        control.RawValue = controlInfo.RawValue;
                        control.DisplayMode = controlInfo.DisplayMode;
                        control.UserValue = controlInfo.Value;
                        control.Value = controlInfo.Value;
                        // Editing is enabled or disabled again on each update, according to the
                        // observer flag.
                        control.ValueControlEnabled = !_userIsObserver;
                    }
                }
            }
        }
        #endregion
    }
}
