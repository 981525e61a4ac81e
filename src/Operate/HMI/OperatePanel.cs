/*
 * Backs a panel with three flow lists of parameter controls (monitoring, settings and IO), each
 * filled from and kept in step with a presenter through string-named requests. CreateHMIPresenter
 * must run before BuildLayout, because Initialize and every handler dereference hmiPresenter.
 * BuildLayout then reads the observer permission, fills the three lists and looks up the functions
 * manager used for dialogs. User actions on setting controls travel to the presenter and back,
 * while value pushes arrive through SetControlValue and are re-posted to the UI thread.
 * currentParameter and previousSettingControlInfo are shared by the Enter, Validated and Removed
 * handlers to decide when the safety warning is shown again.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;

using RENLAVO.FM.Architecture;
using GUILibraryInterfaces.FunctionalPanel;
using GUILibraryInterfaces.UIPresenter;
using Operate.Common;
using Operate.HMI.Properties;
using Operate.HMIControls;
using UIMessagesLibrary.Messages.UIPresenter.FunctionalPanel;

namespace Operate.HMI
{
    public partial class OperatePanel : FunctionalPanel
    {
        #region Private fields

        /// <summary>
        /// Each delegate points at its own Update method and is built once in the constructor, so a
        /// call from another thread can re-post itself to the UI thread with BeginInvoke using the
        /// same instance every time.
        /// </summary>
        private readonly UpdateSettingParameterControlDelegate updateSettingParameterControlDelegate;
        private readonly UpdateParameterControlDelegate updateMonitoringParameterControlDelegate;
        private readonly UpdateIOParameterControlDelegate updateIOParameterControlDelegate;

        /// <summary>
        /// Passed to the parameter-selection dialog as the full choice list. They stay null until
        /// Initialize runs, and also when the presenter answers with something other than an
        /// IList&lt;string&gt;.
        /// </summary>
        private IList<string> supportedSettingParameters = null;
        private IList<string> supportedMonitoringParameters = null;
        /// <summary>
        /// Created lazily by CreateHMIPresenter and then reused; every request this panel makes
        /// goes through it.
        /// </summary>
        private OperateHMIPresenter hmiPresenter;
        /// <summary>
        /// Resolved at the end of Initialize. While it is null, the selection dialog returns an
        /// empty list and the safety dialog is skipped, so focus enters without a prompt.
        /// </summary>
        private FunctionsManagerBrick functionManager;
        /// <summary>
        /// Set in Initialize. When true, the add buttons are disabled, and every control created or
        /// updated later gets its remove button and value editing turned off.
        /// </summary>
        private bool userIsObserver = false;
        /// <summary>
        /// Code of the setting control the user last entered. An empty or null value, or a
        /// different code, makes the next Enter ask the presenter for a safety message.
        /// </summary>
        private string currentParameter = string.Empty;
        /// <summary>
        /// Makes the unlink and reset in Unload and DestroyLayout run once per built layout;
        /// BuildLayout clears it again.
        /// </summary>
        private bool layoutDestroyed;
        /// <summary>
        /// Readonly reference whose fields are changed in place: Code holds the parameter entered
        /// before the current one, and SafetyValidated records whether the safety dialog was
        /// confirmed with OK.
        /// </summary>
        private readonly SettingParamControlInfo previousSettingControlInfo;

        #endregion

        #region Constructor

        /// <summary>Initializes a new instance of the OperatePanel class.</summary>
        public OperatePanel()
        {
            InitializeComponent();

            updateSettingParameterControlDelegate = UpdateSettingControl;
            updateMonitoringParameterControlDelegate = UpdateMonitoringControl;
            updateIOParameterControlDelegate = UpdateIOControl;

            previousSettingControlInfo = new SettingParamControlInfo();
        }

        #endregion

        #region FunctionalPanel methods

        /// <summary>Creates the HMI presenter.</summary>
        /// <param name="id">The id.</param>
        /// <returns>The presenter.</returns>
        public override HMIPresenter CreateHMIPresenter(string id)
        {
            // The id is used only by the first call; later calls return the existing presenter and
            // ignore it.
            return hmiPresenter ?? (hmiPresenter = new OperateHMIPresenter(id, this));
        }

        /// <summary>Unloads this instance.</summary>
        public override void Unload()
        {
            // Whichever of Unload or DestroyLayout runs first does the cleanup. Later calls skip
            // it and only reach the base method.
            if (!layoutDestroyed)
            {
                // Sends a single asynchronous unlink request; the controls themselves stay in the
                // flow panels.
                UnlinkAllControls();

                layoutDestroyed = true;
                currentParameter = string.Empty;
                // Clearing the safety tracking means that after a rebuild the first entry into any
                // setting control prompts again.
                previousSettingControlInfo.Code = string.Empty;
                previousSettingControlInfo.SafetyValidated = false;
            }

            base.Unload();
        }

        /// <summary>Destroys the layout.</summary>
        public override void DestroyLayout()
        {
            // Same guarded cleanup as Unload, so the pair together unlink notifications only once.
            if (!layoutDestroyed)
            {
                UnlinkAllControls();

                layoutDestroyed = true;
                currentParameter = string.Empty;
                previousSettingControlInfo.Code = string.Empty;
                previousSettingControlInfo.SafetyValidated = false;
            }

            base.DestroyLayout();
        }

        #endregion

        #region FunctionalSection methods

        /// <summary>Builds the layout.</summary>
        /// <param name="context">The context.</param>
        public override void BuildLayout(string context)
        {
            // The base layout is built first. The flag is cleared only after Initialize returns,
            // so an exception in Initialize leaves the panel still marked as destroyed.
            base.BuildLayout(context);

            Initialize();
            layoutDestroyed = false;
        }

        /// <summary>Sets the value of a control.</summary>
        /// <param name="newValue"></param>
        public void SetControlValue(object newValue)
        {
            // The runtime type picks the target list: setting info first, then IO info, and
            // anything else goes to the monitoring list. For the monitoring case, null or a value
            // of another type arrives there as null.
            SettingParamControlInfo settingControlInfo = null;

            if ((settingControlInfo = newValue as SettingParamControlInfo) != null)
            {
                UpdateSettingControl(settingControlInfo);
            }
            else
            {
                IOParamControlInfo inputOutputControlInfo = null;

                if ((inputOutputControlInfo = newValue as IOParamControlInfo) != null)
                {
                    UpdateIOControl(inputOutputControlInfo);
                }
                else
                {
                    UpdateMonitoringControl(newValue as ParamControlInfo);
                }
            }
        }

        /// <summary>
        /// Shows or hides both status labels together. A call from another thread is re-posted with
        /// BeginInvoke and returns before the labels change. A non-bool value is ignored.
        /// </summary>
        public void SetSyncStatus(object newValue)
        {
            if (InvokeRequired)
            {
                MethodInvoker action = delegate { SetSyncStatus(newValue); };
                BeginInvoke(action);
                
                return;
            }

            if (newValue is bool)
            {
                bool boolStatus = (bool)newValue;
                lblMonitoringStatus.Visible = boolStatus;
                lblSettingsStatus.Visible = boolStatus;
            }
        }

        /// <summary>
        /// Puts the given text into the refresh timestamp format from the resources. A value that
        /// is not a string becomes null, which String.Format writes as empty text.
        /// </summary>
        public void SetRefreshStatus(object newValue)
        {
            if (InvokeRequired)
            {
                MethodInvoker action = delegate { SetRefreshStatus(newValue); };
                BeginInvoke(action);

                return;
            }

            string strDate = newValue as string;
            lblSettingsStatus.Text = String.Format(Resources.Refresh_TimeStamp, strDate);
        }

        #endregion

        #region Private methods

        private void Initialize()
        {
            // The Initialize action is sent before any of the queries below.
            hmiPresenter.SendPerformActionRequest("Initialize", null);

            // A non-bool answer leaves userIsObserver at its previous value and the add buttons as
            // they are.
            var permissions = hmiPresenter.SendGetInfoRequest("UserIsObserver");

            if (permissions is bool)
            {
                // The assignment stores the flag and tests it in one step. False only stores it
                // and leaves the buttons as they were.
                if (userIsObserver = (bool)permissions)
                {
                    this.btnAddMonitoringParameter.Enabled = false;
                    this.btnAddSettingParameter.Enabled = false;
                }
            }

            // The panels are filled after userIsObserver is known, because control creation reads
            // it to disable removal and editing.
            InitializeMonitoringPanel();
            InitializeSettingPanel();
            InitializeIOPanel();

            // The lookup key is the kernel's domain id followed by a fixed suffix. Until this line
            // runs, functionManager keeps its earlier value.
            functionManager = kernel.ElementsProvider.GetElement<FunctionsManagerBrick>(kernel.DomainId + "#FunctionModule#FunctionModule.DD.UserFunctions");
        }

        private void InitializeMonitoringPanel()
        {
            // A null answer, or one of another type, skips creating controls, but the supported
            // list is still fetched.
            var currentParameters = hmiPresenter.SendGetInfoRequest("GetCurrentMonitoringParameters") as IList<ParamControlInfo>;

            if (currentParameters != null)
            {
                var controlsToAdd = GetMonitoringControlsToAdd(currentParameters);

                // Suspending layout around AddRange lets the flow panel arrange the whole batch
                // once, instead of after each control.
                flowLayoutPanelMonitoring.SuspendLayout();
                flowLayoutPanelMonitoring.Controls.AddRange(controlsToAdd);
                flowLayoutPanelMonitoring.ResumeLayout(false);
                flowLayoutPanelMonitoring.PerformLayout();
            }

            // Read after the current controls exist. OnAddMonitoringControlClick later hands it to
            // the selection dialog.
            supportedMonitoringParameters = hmiPresenter.SendGetInfoRequest("GetSupportedMonitoringParameters") as IList<string>;
        }

        private void InitializeSettingPanel()
        {
            var currentParameters = hmiPresenter.SendGetInfoRequest("GetCurrentSettingParameters") as IList<SettingParamControlInfo>;

            if (currentParameters != null)
            {
                var controlsToAdd = GetSettingControlsToAdd(currentParameters);

                flowLayoutPanelSettings.SuspendLayout();
                flowLayoutPanelSettings.Controls.AddRange(controlsToAdd);
                flowLayoutPanelSettings.ResumeLayout(false);
                flowLayoutPanelSettings.PerformLayout();
            }

            // Same as the monitoring list, but for the settings add button.
            supportedSettingParameters = hmiPresenter.SendGetInfoRequest("GetSupportedSettingParameters") as IList<string>;
        }

        private void InitializeIOPanel()
        {
            // IO controls go through AddIOControl one at a time, which skips ids already present.
            // The layout suspended here is the panel's own, not the flow panel's.
            var currentParameters = hmiPresenter.SendGetInfoRequest("GetCurrentInputOutputTerminalParameters") as IList<IOParamControlInfo>;

            if (currentParameters != null)
            {
                SuspendLayout();

                foreach (var controlInfo in currentParameters)
                {
                    AddIOControl(controlInfo);
                }

                ResumeLayout(false);
                PerformLayout();
            }
        }

        /// <summary>
        /// The handler takes CancelEventArgs, so setting e.Cancel blocks focus from entering the
        /// control. Example: enter A, then B. Code becomes A, its flag is reset, currentParameter
        /// becomes B, and B's safety message is requested.
        /// </summary>
        private void OnSettingControl_Enter(object sender, CancelEventArgs e)
        {
            var control = sender as SettingParameterControl;

            if (control != null && !string.IsNullOrEmpty(control.Code))
            {
                // Re-entering the same control, with no other setting control entered in between,
                // skips the whole safety check.
                if (string.IsNullOrEmpty(currentParameter) || !string.Equals(currentParameter, control.Code))
                {
                    previousSettingControlInfo.Code = currentParameter;
                    // The flag is reset only when there was a previous code. After a reset to
                    // empty, a confirmation given before the reset still counts.
                    if (!string.IsNullOrEmpty(previousSettingControlInfo.Code)) previousSettingControlInfo.SafetyValidated = false;

                    currentParameter = control.Code;

                    var controlInfo = new SettingParamControlInfo() { Code = control.Code};
                    // The presenter is asked for a message on every change of parameter, but the
                    // dialog is shown only when the last confirmation is not still valid and the
                    // answer is non-null.
                    var safetyMessageResult = hmiPresenter.SendPerformActionRequest("GetSafetyMessage", controlInfo);

                    if (!previousSettingControlInfo.SafetyValidated && safetyMessageResult != null)
                    {
                        // Expected shape: four items, where [1] is the message, [2] the unit and
                        // [3] a three-item array of code, safety parameter and safety type name;
                        // [0] is not read. Any other shape lets focus enter with no dialog.
                        var safetyResults = safetyMessageResult as object[];
                        if (safetyResults != null && safetyResults.Length == 4)
                        {
                            var message = safetyResults[1].ToString();
                            var unit = safetyResults[2].ToString();
                            var safetyInfo = safetyResults[3] as object[];
                            if (safetyInfo != null && safetyInfo.Length == 3)
                            {
                                var code = safetyInfo[0].ToString();
                                var safetyParam = safetyInfo[1].ToString();
                                // Enum.Parse throws ArgumentException when the text names no
                                // member of eSafetyType.
                                var safetyType = (SafetyParams.eSafetyType)Enum.Parse(typeof(SafetyParams.eSafetyType), safetyInfo[2].ToString());

                                var safetyParams = new SafetyParams(safetyType, safetyParam, SafetyParams.ePopupButtonType.OKCancel, unit, message, code, String.Empty);

                                // With no functions manager, result is null and focus enters with
                                // no prompt.
                                var result = functionManager != null ? functionManager.DisplayComplexDialogBoxNoBorder("SafetyWarningDialogId", new object[] { safetyParams }) : null;
                                // result[0] must be a boxed int compared against DialogResult
                                // values. Any other content lets focus enter without changing the
                                // flag.
                                if (result != null && result.Length > 0 && result[0] is int)
                                {
                                    var dialogResult = (int)result[0];
                                    // A dismissed or cancelled dialog (None or Cancel) blocks entry into the control.
                                    // Clearing currentParameter makes the next entry prompt again,
                                    // even for this same parameter.
                                    if (dialogResult == (int)DialogResult.None || dialogResult == (int)DialogResult.Cancel)
                                    {
                                        previousSettingControlInfo.SafetyValidated = false;
                                        currentParameter = null;
                                        e.Cancel = true;
                                        return;
                                    }
                                    else if (dialogResult == (int)DialogResult.OK)
                                    {
                                        // Only OK records the confirmation. Any other result
                                        // still lets focus enter and leaves the flag as it was.
                                        previousSettingControlInfo.SafetyValidated = true;
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Replaces the shown value with the presenter's edit-mode value each time the control gets
        /// focus.
        /// </summary>
        private void OnSettingControl_GotFocus(object sender, EventArgs e)
        {
            var control = sender as SettingParameterControl;

            if (control != null)
            {
                var controlInfo = new SettingParamControlInfo() { Code = control.Code };
                var editValue = hmiPresenter.SendPerformActionRequest("GetEditModeValue", controlInfo);

                //
                // Sets the current value (in edit mode) of the control with the correct
                // type of value that the control expects.
                // 
                /////////////////////////////////////////////////////////////////////////
                control.Value = editValue;
            }
        }

        /// <summary>
        /// Commits or restores the edited value. Only when e is a KeyEventArgs can Return set
        /// acceptChanges or Escape choose a restore. Otherwise both flags stay false and the value
        /// is written with acceptChanges false.
        /// </summary>
        private void OnSettingControl_Validated(object sender, EventArgs e)
        {
            var control = sender as SettingParameterControl;

            if (control != null)
            {
                // A null control value is sent as an empty string.
                var controlInfo = new SettingParamControlInfo() { Code = control.Code, ValueControlType = control.ValueControlType, Value = (control.Value == null) ? string.Empty : control.Value.ToString() };
                var acceptChanges = false;
                var restorePreviousValue = false;
                var keyEvent = e as KeyEventArgs;

                if (keyEvent != null)
                {
                    switch (keyEvent.KeyCode)
                    {
                        case Keys.Return:
                            //
                            // Return key was pressed to
                            // commit changes.
                            // 
                            /////////////////////////////////////////////////////////////////////////
                            acceptChanges = true;
                            break;
                        case Keys.Escape:
                            //
                            // Escape key was pressed so
                            // restore to previous value.
                            // 
                            /////////////////////////////////////////////////////////////////////////
                            restorePreviousValue = true;
                            break;
                        default:
                            break;
                    }
                }

                //
                // Reset the safety flag that deals with making sure that
                // the safety was validated for no user values in the param.
                ////////////////////////////////////////////////////////////////////////////////////
                previousSettingControlInfo.SafetyValidated = false;
                
                // On Escape, the presenter restores the last validated value itself and
                // control.Value is not set here. The safety flag has already been cleared either
                // way.
                if (restorePreviousValue)
                {
                    hmiPresenter.SendSetInfoRequest("RestorePreviouslyValidatedNumericValue", controlInfo);
                    return;
                }

                //
                // Get the current value -Value- from the control and send it 
                // to presenter to write it to error model.
                // 
                /////////////////////////////////////////////////////////////////////////////////////
                control.Value = hmiPresenter.SendPerformActionRequest("WriteEditModeValue", controlInfo, acceptChanges);
            }
        }

        /// <summary>
        /// The current value goes out as text, and the control shows whatever value the presenter
        /// sends back.
        /// </summary>
        private void OnSettingControl_NumericIncremented(object sender, EventArgs<string> e)
        {
            var control = sender as SettingParameterControl;

            if (control != null)
            {
                var controlInfo = new SettingParamControlInfo() { Code = control.Code, Value = (control.Value == null) ? string.Empty : control.Value.ToString()};

                //
                // Gets the new incremented value the control.
                // 
                ////////////////////////////////////////////////////////////////////////////////////
                control.Value = hmiPresenter.SendPerformActionRequest("GetIncrementedEditModeValue", controlInfo);
            }
        }

        /// <summary>
        /// Mirrors the increment handler, with the decrement request.
        /// </summary>
        private void OnSettingControl_NumericDecremented(object sender, EventArgs<string> e)
        {
            var control = sender as SettingParameterControl;

            if (control != null)
            {
                var controlInfo = new SettingParamControlInfo() { Code = control.Code, Value = (control.Value == null) ? string.Empty : control.Value.ToString() };

                //
                // Gets the new decremented value the control.
                // 
                ////////////////////////////////////////////////////////////////////////////////////
                control.Value = hmiPresenter.SendPerformActionRequest("GetDecrementedEditModeValue", controlInfo);
            }
        }

        /// <summary>
        /// Forwards only the control's NumericNotValidated flag; the value itself is not sent.
        /// </summary>
        private void OnSettingControl_NumericNotValidatedChanged(object sender, EventArgs e)
        {
            var control = sender as SettingParameterControl;

            if (control != null)
            {
                var controlInfo = new SettingParamControlInfo() { Code = control.Code, ControlNotValidated = control.NumericNotValidated};

                //
                // Marks the parameter validated status in the error model.
                // 
                ////////////////////////////////////////////////////////////////////////////////////
                hmiPresenter.SendSetInfoRequest("MarkParameterValidatedStatusChanged", controlInfo);
            }
        }

        /// <summary>
        /// Besides removing the control, clears all safety tracking, so the next entry into any
        /// setting control asks again.
        /// </summary>
        private void OnSettingControl_Removed(object sender, EventArgs e)
        {
            RemoveSettingControl(sender as SettingParameterControl);
            currentParameter = string.Empty;
            previousSettingControlInfo.Code = string.Empty;
            previousSettingControlInfo.SafetyValidated = false;
        }
        
        /// <summary>
        /// Monitoring controls have no safety state, so removal only detaches the control and
        /// unlinks it.
        /// </summary>
        private void OnMonitoringControl_Removed(object sender, EventArgs e)
        {
            RemoveMonitoringControl(sender as MonitoringParameterControl);
        }

        /// <summary>
        /// Lists each present setting as "Code : LongLabel", or as the bare code when the label is
        /// empty. Example: code P12 with label Speed gives "P12 : Speed". The invariant culture
        /// keeps this text the same on every locale.
        /// </summary>
        private void OnAddSettingControlClick(object sender, EventArgs e)
        {
            var alreadyPresentParams = new List<string>(flowLayoutPanelSettings.Controls.Count);

            foreach (var control in flowLayoutPanelSettings.Controls)
            {
                var assignedParam = control as SettingParameterControl;

                if (assignedParam != null)
                {
                    if (string.IsNullOrEmpty(assignedParam.LongLabel))
                    {
                        alreadyPresentParams.Add(assignedParam.Code);
                    }
                    else
                    {
                        alreadyPresentParams.Add(string.Format(CultureInfo.InvariantCulture, "{0} : {1}", assignedParam.Code, assignedParam.LongLabel));
                    }
                }                
            }

            // An empty list comes back when there is no functions manager or the dialog result has
            // an unexpected shape, and it is still sent to the presenter.
            var newParameterCodes = ShowParameterSelectionDialog(supportedSettingParameters, alreadyPresentParams);

            // Only the info the presenter returns is turned into controls. A null answer adds
            // nothing.
            var newParameters = hmiPresenter.SendPerformActionRequest("AddSettingParameters", newParameterCodes) as IList<SettingParamControlInfo>;

            if (newParameters != null)
            {
                var controlsToAdd = GetSettingControlsToAdd(newParameters);

                flowLayoutPanelSettings.SuspendLayout();
                flowLayoutPanelSettings.Controls.AddRange(controlsToAdd);
                flowLayoutPanelSettings.ResumeLayout(false);
                flowLayoutPanelSettings.PerformLayout();
            }
        }

        /// <summary>
        /// Same flow as the settings add button, but for the monitoring list and monitoring
        /// controls.
        /// </summary>
        private void OnAddMonitoringControlClick(object sender, EventArgs e)
        {
            var alreadyPresentParams = new List<string>(flowLayoutPanelMonitoring.Controls.Count);

            foreach (var control in flowLayoutPanelMonitoring.Controls)
            {
                var assignedParam = control as MonitoringParameterControl;

                if (assignedParam != null)
                {
                    if (string.IsNullOrEmpty(assignedParam.LongLabel))
                    {
                        alreadyPresentParams.Add(assignedParam.Code);
                    }
                    else
                    {
                        alreadyPresentParams.Add(string.Format(CultureInfo.InvariantCulture, "{0} : {1}", assignedParam.Code, assignedParam.LongLabel));
                    }
                }
            }

            var newParameterCodes = ShowParameterSelectionDialog(supportedMonitoringParameters, alreadyPresentParams);

            var newParameters = hmiPresenter.SendPerformActionRequest("AddMonitoringParameters", newParameterCodes) as IList<ParamControlInfo>;

            if (newParameters != null)
            {
                var controlsToAdd = GetMonitoringControlsToAdd(newParameters);

                flowLayoutPanelMonitoring.SuspendLayout();
                flowLayoutPanelMonitoring.Controls.AddRange(controlsToAdd);
                flowLayoutPanelMonitoring.ResumeLayout(false);
                flowLayoutPanelMonitoring.PerformLayout();
            }
        }

        /// <summary>
        /// Expects results[0] to be an object[] whose first item is a List&lt;string&gt;. Any other
        /// shape gives a new empty list.
        /// </summary>
        private IList<string> ShowParameterSelectionDialog(IList<string> supportedParameters, IList<string> currentParameters)
        {
            if (functionManager != null)
            {
                object[] results = functionManager.DisplayComplexDialogBox(DialogIds.ParameterSelection, new object[]{supportedParameters, currentParameters});

                if (results.Length > 0)
                {
                    object[] outcome = results[0] as object[];
                    List<string> listResult;

                    if (outcome != null && outcome.Length > 0)
                    {
                        if ((listResult = outcome[0] as List<string>) != null)
                        {
                            return listResult;
                        }
                    }
                }
            }

            return new List<string>(0);
        }

        /// <summary>
        /// Null entries are skipped. Name takes the info's Id, which is the key the Update and
        /// Remove methods later look up in Controls.
        /// </summary>
        private Control[] GetMonitoringControlsToAdd(IList<ParamControlInfo> newlyAddedParameters)
        {
            var controlsToAdd = new List<Control>(newlyAddedParameters.Count);

            foreach (ParamControlInfo param in newlyAddedParameters)
            {
                if (param != null)
                {
                    MonitoringParameterControl parameterControl = new MonitoringParameterControl() {Name = param.Id, Code = param.Code, LongLabel = param.LongLabel, RemoveButtonEnabled = !userIsObserver, Value = param.Value};

                    parameterControl.ControlRemoved += OnMonitoringControl_Removed;

                    controlsToAdd.Add(parameterControl);
                }
            }

            return controlsToAdd.ToArray();
        }

        /// <summary>
        /// Editing is enabled only when the presenter allows it and the user is not an observer.
        /// Handlers are attached here and detached again in RemoveSettingControl.
        /// </summary>
        private Control[] GetSettingControlsToAdd(IList<SettingParamControlInfo> newlyAddedParameters)
        {
            var controlsToAdd = new List<Control>(newlyAddedParameters.Count);

            foreach (SettingParamControlInfo param in newlyAddedParameters)
            {
                if (param != null)
                {
                    var parameterControl = new SettingParameterControl()
                                               {
                                                   Name = param.Id, 
                                                   Code = param.Code, 
                                                   LongLabel = param.LongLabel, 
                                                   ValueControlType = param.ValueControlType, 
                                                   EnumItems = param.EnumItems, 
                                                   ValueControlEnabled = param.ValueControlEnabled && !userIsObserver, 
                                                   RemoveButtonEnabled = !userIsObserver, 
                                                   Value = param.Value
                                               };

                    parameterControl.Validated += OnSettingControl_Validated;
                    parameterControl.GotFocus += OnSettingControl_GotFocus;
                    parameterControl.Enter += OnSettingControl_Enter;


                    parameterControl.ControlRemoved += OnSettingControl_Removed;

                    // The numeric-only events are hooked only for Numeric controls;
                    // RemoveSettingControl makes the same test when unhooking them.
                    if (parameterControl.ValueControlType == ValueControlType.Numeric)
                    {
                        parameterControl.NumericNotValidatedChanged += OnSettingControl_NumericNotValidatedChanged;
                        parameterControl.NumericIncremented += OnSettingControl_NumericIncremented;
                        parameterControl.NumericDecremented += OnSettingControl_NumericDecremented;
                    }

                    controlsToAdd.Add(parameterControl);
                }
            }

            return controlsToAdd.ToArray();
        }

        /// <summary>
        /// An info whose Id is already in the list is ignored. The control is hidden when Available
        /// is false. ActivatedStatus is set only for bit or analog info, and any other kind keeps
        /// the control's default.
        /// </summary>
        private void AddIOControl(IOParamControlInfo controlInfo)
        {
            if (controlInfo != null && !flowLayoutPanelIO.Controls.ContainsKey(controlInfo.Id))
            {
                var control = new IOParameterControl()
                {
                    Name = controlInfo.Id,
                    Code = controlInfo.Code,
                    LongLabel = controlInfo.LongLabel,
                    AssignedValue = controlInfo.Value,
                    Visible = controlInfo.Available
                };

                IOBitParamControlInfo bitTypeInfo;
                IOAnalogParamControlInfo analogTypeInfo;

                if ((bitTypeInfo = controlInfo as IOBitParamControlInfo) != null)
                {
                    control.ActivatedStatus = bitTypeInfo.Activated;
                }
                else
                {
                    if((analogTypeInfo = controlInfo as IOAnalogParamControlInfo) != null)
                    {
                        control.ActivatedStatus = analogTypeInfo.Activated;
                    }
                }

                flowLayoutPanelIO.Controls.Add(control);
            }
        }

        /// <summary>
        /// Detaches the same set of handlers GetSettingControlsToAdd attached, using the same
        /// Numeric test, so the removed control no longer calls back into this panel.
        /// </summary>
        private void RemoveSettingControl(SettingParameterControl control)
        {
            if (control != null)
            {
                var controlInfo = new SettingParamControlInfo() { Id = control.Name, Code = control.Code };

                control.Validated -= OnSettingControl_Validated;
                control.GotFocus -= OnSettingControl_GotFocus;
                control.Enter -= OnSettingControl_Enter;
                control.ControlRemoved -= OnSettingControl_Removed;

                if (control.ValueControlType == ValueControlType.Numeric)
                {
                    control.NumericNotValidatedChanged -= OnSettingControl_NumericNotValidatedChanged;
                    control.NumericIncremented -= OnSettingControl_NumericIncremented;
                    control.NumericDecremented -= OnSettingControl_NumericDecremented;
                }

                // The unlink request is not awaited; the control leaves the panel right after it
                // is sent.
                hmiPresenter.SendPerformActionRequestAsync("UnlinkSettingParameterNotifications", controlInfo);

                flowLayoutPanelSettings.Controls.Remove(control);
            }
        }

        /// <summary>
        /// Monitoring removal has only one handler to detach before it unlinks the control and
        /// takes it off the panel.
        /// </summary>
        private void RemoveMonitoringControl(MonitoringParameterControl control)
        {
            if (control != null)
            {
                var controlInfo = new ParamControlInfo() { Id = control.Name, Code = control.Code};

                control.ControlRemoved -= OnMonitoringControl_Removed;

                hmiPresenter.SendPerformActionRequestAsync("UnlinkMonitoringParameterNotifications", controlInfo);

                flowLayoutPanelMonitoring.Controls.Remove(control);
            }
        }

        /// <summary>
        /// Runs on the UI thread, re-posting itself when called from elsewhere. An unknown Id is
        /// ignored. Enum items are reassigned only when Utilities.AreEnumItemsEqual reports a
        /// difference, and this happens before the value is set.
        /// </summary>
        private void UpdateSettingControl(SettingParamControlInfo controlInfo)
        {
            if (InvokeRequired)
            {
                BeginInvoke(updateSettingParameterControlDelegate, new object[] { controlInfo });
                return;
            }

            if (flowLayoutPanelSettings.Controls.ContainsKey(controlInfo.Id))
            {
                var control = flowLayoutPanelSettings.Controls[controlInfo.Id] as SettingParameterControl;

                if (control != null)
                {
                    if (control.ValueControlType == ValueControlType.Enum &&
                        Utilities.AreEnumItemsEqual(control.EnumItems, controlInfo.EnumItems) == false)
                    {
                        control.EnumItems = controlInfo.EnumItems;
                    }
                    control.Value = controlInfo.Value;
                    // The observer rule is applied again on each update, so a presenter push
                    // cannot enable editing for an observer.
                    control.ValueControlEnabled = controlInfo.ValueControlEnabled && !userIsObserver;
                }
            }
        }

        /// <summary>
        /// Uses the same thread hop and Id lookup as the setting update, but only the value
        /// changes.
        /// </summary>
        private void UpdateMonitoringControl(ParamControlInfo controlInfo)
        {
            if (InvokeRequired)
            {
                BeginInvoke(updateMonitoringParameterControlDelegate, new object[] { controlInfo });
                return;
            }

            if (flowLayoutPanelMonitoring.Controls.ContainsKey(controlInfo.Id))
            {
                var control = flowLayoutPanelMonitoring.Controls[controlInfo.Id] as MonitoringParameterControl;

                if (control != null)
                {
                    control.Value = controlInfo.Value;
                }
            }
        }

        /// <summary>
        /// Updates value and visibility every time. ActivatedStatus changes only for bit or analog
        /// info, as in AddIOControl.
        /// </summary>
        private void UpdateIOControl(IOParamControlInfo controlInfo)
        {
            if (InvokeRequired)
            {
                BeginInvoke(updateIOParameterControlDelegate, new object[] { controlInfo });
                return;
            }

            if (flowLayoutPanelIO.Controls.ContainsKey(controlInfo.Id))
            {
                var control = flowLayoutPanelIO.Controls[controlInfo.Id] as IOParameterControl;

                if (control != null)
                {
                    IOAnalogParamControlInfo analogTypeInfo;
                    IOBitParamControlInfo bitTypeInfo;

                    control.AssignedValue = controlInfo.Value;
                    control.Visible = controlInfo.Available;

                    if((bitTypeInfo = controlInfo as IOBitParamControlInfo) != null)
                    {
                        control.ActivatedStatus = bitTypeInfo.Activated;
                    }
                    else
                    {
                        if ((analogTypeInfo = controlInfo as IOAnalogParamControlInfo) != null)
                        {
                            control.ActivatedStatus = analogTypeInfo.Activated;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// One asynchronous request covers every parameter; the controls are not removed here.
        /// </summary>
        private void UnlinkAllControls()
        {
            hmiPresenter.SendPerformActionRequestAsync("UnlinkAllParameterNotifications", null);
        }

        /// <summary>
        /// Signatures match the three Update methods so the cached delegates can be passed to
        /// BeginInvoke with one argument.
        /// </summary>
        private delegate void UpdateSettingParameterControlDelegate(SettingParamControlInfo controlInfo);
        private delegate void UpdateParameterControlDelegate(ParamControlInfo controlInfo);
        private delegate void UpdateIOParameterControlDelegate(IOParamControlInfo controlInfo);

        #endregion

        /// <summary>
        /// Identifiers given to the functions manager's dialogs. ShowParameterSelectionDialog uses
        /// ParameterSelection, and the Enter handler passes the same text as SafetyWarning written
        /// as a literal.
        /// </summary>
        private static class DialogIds
        {
            public const string ParameterSelection = "Operate.ParamSelectionDialog";
            public const string SafetyWarning = "SafetyWarningDialogId";
        }
    }
}
