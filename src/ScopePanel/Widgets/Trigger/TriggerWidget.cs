/*
 * Implements a scope's trigger settings panel as a WinForms widget that serves as the view for a
 * TriggerController presenter. LoadData fills the panel from the active scope's trigger
 * configuration and from the supported delays, filters, modes, types and conditions. After that,
 * add, edit, delete, mode, delay, filter and view actions are pushed to the presenter, and the
 * workspace is rebuilt to match. The workspace keeps the mode/delay control as a child and adds
 * either one TriggerControl per condition or one StartStopTrigger for start/stop mode. Trigger
 * controls are cached by a composite key so a parameter shown again reuses its control, and a
 * loading flag keeps the change handlers from echoing restored values back to the presenter.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using RENLAVO.FM;
using ScopeGUI;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.IView;
using ScopeGUI.ScopeData;
using ScopeGUI.Services;
using ScopePanel.CommonControls;
using ScopePanel.Properties;
using GUILibraryInterfaces.Architecture;
using ExtGUILibrary;
using ScopePanel.Widgets.Scope;


namespace ScopePanel.Widgets.Trigger
{
    /// <summary>
    /// Kept out of the designer toolbox. Besides ITriggerView, it implements IUICulture so that a
    /// language switch re-applies localized resources down the whole control tree.
    /// </summary>
    [ToolboxItem(false)]
    public sealed class TriggerWidget : WidgetBase, ITriggerView, IUICulture
    {
        /// <summary>
        /// Created once in the constructor and never removed by ClearHMI, so it stays in
        /// flpWorkspace.Controls. Every Controls.Count test in this class therefore counts it as
        /// one child.
        /// </summary>
        private readonly ModeDelay modeDelayControl;
        private readonly System.Windows.Forms.ToolTip toopTip = new System.Windows.Forms.ToolTip();
        /// <summary>
        /// Raised for the duration of LoadData. The mode, delay, filter and view handlers return
        /// early while it is set, and RemoveTriggerControl and RemoveStartStopTrigger skip
        /// notifying the presenter.
        /// </summary>
        private bool loading;
        /// <summary>
        /// Comes from TriggerData. It decides whether UpdateButtonStatus allows several trigger
        /// controls or only one.
        /// </summary>
        private bool multiTriggerSupported;
        private TriggerController presenter;
        private IScopeConfiguration scopeConfiguration;
        /// <summary>
        /// Created on first use by AddStartStopTrigger. RemoveStartStopTrigger only detaches it, so
        /// later calls reuse the same instance and just re-subscribe and reload its values.
        /// </summary>
        private StartStopTrigger startStopTriggerControl;
        /// <summary>
        /// Cache of trigger controls. The key is built from the current trigger type, the number
        /// 124, the parameter's device name, "|" and its id, and AddParameter, EditItem and
        /// RemoveTriggerControl all use that same expression so lookups match.
        /// </summary>
        private Dictionary<string, TriggerControl> selectedTriggersList = new Dictionary<string, TriggerControl>();
        private List<RateDuration> supportedDelays;
        private List<RateDuration> supportedFilters;
        /// <summary>
        /// Counts the TriggerControls added since the last clear. DrawConditionLine uses it to tell
        /// the first and last control apart, and ClearHMI and AddStartStopTrigger reset it to zero.
        /// </summary>
        private int triggerCount;
        private TriggerType selectedTriggerType;
        private ServiceManager servicesManager = null;
        private DeviceScopeAttributeMapping scopeAttributeMapping = null;
        private ScopeStates scopesStatusManagement;
        private List<EnumDataObject> supportedTypes;
        private List<EnumDataObject> supportedModes;
        private List<EnumDataObject> supportedTriggerConditions;
        private ScopeParameterManagerService parameterManagerService = null;
        /// <summary>
        /// Null when the configuration supplies no view list. In that case the view combo is bound
        /// to the TriggerType enum values instead of EnumDataObject items.
        /// </summary>
        private List<EnumDataObject> triggerViews = null;
        /// <summary>
        /// Last committed index of the view combo. cmbTriggerView_SelectionChangeCommitted compares
        /// against it to ignore re-selecting the same view.
        /// </summary>
        private int triggerViewSelectedIndex = 0;
        private System.ComponentModel.IContainer components = null;
        private System.Windows.Forms.ComboBox cmbTriggerView;

        /// <summary>
        /// Lets LoadData re-post itself to the UI thread through BeginInvoke when it is called from
        /// another thread.
        /// </summary>
        private delegate void InvokeLoadData(ScopeGUI.ScopeData.TriggerData triggerData, IScopeConfiguration iScopeConfiguration);


        /// <summary>
        ///     Creates TriggerWidget object to display Trigger Settings UI dialog box.
        /// </summary>
        /// <param name="kernel">IKernel instance</param>
        public TriggerWidget(IKernel kernel)
            : base(kernel)
        {
            // Must run first, because the steps below use flpWorkspace, the buttons and
            // cmbTriggerView.
            InitializeComponent();

            // Together these three styles make the widget paint itself entirely in WM_PAINT and
            // repaint on every resize.
            this.SetStyle(ControlStyles.AllPaintingInWmPaint, true);
            this.SetStyle(ControlStyles.UserPaint, true);
            this.SetStyle(ControlStyles.ResizeRedraw, true);

            // The mode/delay control is the only child added here. Its three change events drive
            // presenter updates once data has been loaded.
            modeDelayControl = new ModeDelay();
            modeDelayControl.TriggerModeChanged += modeDelayControl_TriggerModeChanged;
            modeDelayControl.TriggerDelayChanged += modeDelayControl_TriggerDelayChanged;
            modeDelayControl.TriggerFilterChanged += modeDelayControl_TriggerFilterChanged;

            Margin = new Padding(0, 0, 0, 0);

            flpWorkspace.FlowDirection = FlowDirection.TopDown;
            flpWorkspace.WrapContents = false;
            // Layout is suspended around the add so the panel lays out once.
            flpWorkspace.SuspendLayout();
            flpWorkspace.Controls.Add(modeDelayControl);
            flpWorkspace.ResumeLayout();

            // Runs before any LoadData, so the button states reflect an empty workspace.
            SetLanguage();
            UpdateButtonStatus();

            // Takes the services manager from the first ScopeGUIBrick the kernel provides, so at
            // least one must be registered. The parameter manager service fetched here is handed
            // to every TriggerControl and StartStopTrigger this widget creates.
            IList<ScopeGUIBrick> scopeGUIBrickList = Kernel.ElementsProvider.GetElements<ScopeGUIBrick>();

            servicesManager = scopeGUIBrickList[0].ServicesManager;
            parameterManagerService = servicesManager.GetService<ScopeParameterManagerService>();
        }

        #region Overrides

        /// <summary>
        /// On handle destruction, every cached trigger control is detached without telling the
        /// presenter (toDelete is false). Then the cache and the mode/delay subscriptions are
        /// dropped.
        /// </summary>
        protected override void DestroyHandle()
        {
            // Iterates over a copy, so the loop does not depend on the dictionary staying
            // unchanged while controls are detached.
            Dictionary<string, TriggerControl> tmpList = new Dictionary<string, TriggerControl>(selectedTriggersList);

            foreach (KeyValuePair<string, TriggerControl> pair in tmpList)
            {
                RemoveTriggerControl(pair.Value, false);
            }

            tmpList.Clear();

            selectedTriggersList.Clear();

            modeDelayControl.TriggerModeChanged -= modeDelayControl_TriggerModeChanged;
            modeDelayControl.TriggerDelayChanged -= modeDelayControl_TriggerDelayChanged;

            base.DestroyHandle();
        }

        /// <summary>
        /// Standard designer dispose pattern: the components container is disposed only for managed
        /// disposal, then the base class finishes.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing && (components != null))
            {
                components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion Overrides

        /// <summary>
        /// Applies the localized title and button tooltips. It is called from the constructor and
        /// again from ChangeUICulture.
        /// </summary>
        internal void SetLanguage()
        {
            TitleText = Resources.Title_Trigger;
            toopTip.SetToolTip(btnAdd, Resources.Tooltip_Command_Trigger_Add);
            toopTip.SetToolTip(btnDelete, Resources.Tooltip_Command_Trigger_Delete);
            toopTip.SetToolTip(btnEdit, Resources.Tooltip_Command_Trigger_Edit);
            toopTip.SetToolTip(btnHelp, Resources.Tooltip_Command_Trigger_Help);
            toopTip.SetToolTip(btnCloseWindow, Resources.Tooltip_Command_Widget_Close);
        }

        /// <summary>
        /// Setting the view also reconfigures the mode/delay control. Standard hides the delay and
        /// offers only the Single and Auto modes, while any other view shows the delay and also
        /// offers StartStop.
        /// </summary>
        public TriggerType SelectedTriggerType
        {
            get
            {
                return selectedTriggerType;
            }
            set
            {
                selectedTriggerType = value;

                if (selectedTriggerType == TriggerType.Standard)
                {
                    modeDelayControl.ShowDelay = false;
                    // A count of 1 or less means only the mode/delay control is present, so there
                    // is no trigger to edit or delete.
                    if (flpWorkspace.Controls.Count <= 1)
                    {
                        btnEdit.Enabled = false;
                        btnDelete.Enabled = false;
                    }
                    // supportedModes stays null until LoadData has run. Before that, the mode list
                    // is left untouched.
                    if (supportedModes != null)
                    {
                        // Filters by Id. For example, supported modes Single, Auto, StartStop and
                        // Continuous would give [Single, Auto] here.
                        List<EnumDataObject> medList = new List<EnumDataObject>();
                        foreach (var mode in supportedModes)
                        {
                            if (mode.Id.Equals("Single")
                                || mode.Id.Equals("Auto"))
                            {
                                medList.Add(mode);
                            }
                        }
                        modeDelayControl.SupportedTriggerModes = medList;
                    }
                }
                else
                {
                    // Every non-Standard view takes this branch. The same example list would give
                    // [Single, Auto, StartStop].
                    modeDelayControl.ShowDelay = true;
                    if (supportedModes != null)
                    {
                        List<EnumDataObject> medList = new List<EnumDataObject>();
                        foreach (var mode in supportedModes)
                        {
                            if (mode.Id.Equals("Single")
                                || mode.Id.Equals("Auto")
                                || mode.Id.Equals("StartStop"))
                            {
                                medList.Add(mode);
                            }
                        }
                        modeDelayControl.SupportedTriggerModes = medList;
                    }
                }
            }
        }

        /// <summary>
        /// Opens the parameter picker limited to one choice and seeded with the presenter's current
        /// selection. Each picked parameter gets default type and link values before it is offered
        /// to the presenter.
        /// </summary>
        public override void AddItem()
        {
            TreeNode rootNode = presenter.GetParameterList();
            List<ParameterInfo> previousSelection = presenter.GetSelectedParameters();


            using (SelectParameter selectParameter = new SelectParameter(rootNode, previousSelection, WidgetType.Trigger, Kernel))
            {
                selectParameter.MaxParameterAllowed = 1;
                DialogResult result = selectParameter.ShowDialog();

                if (result == DialogResult.OK)
                {
                    // The cast inside foreach assumes the picker returns TriggerParameterInfo
                    // items for WidgetType.Trigger.
                    foreach (TriggerParameterInfo triggerParameterInfo in selectParameter.SelectedNodes)
                    {
                        if (triggerParameterInfo != null)
                        {
                            // A parameter with no type gets the supported type whose Id is
                            // "GrowingEdge". If none matches, Type stays null.
                            if (triggerParameterInfo.Type == null)
                            {
                                foreach (var type in supportedTypes)
                                {
                                    if (type.Id.Equals("GrowingEdge"))
                                    {
                                        triggerParameterInfo.Type = type;
                                        break;
                                    }
                                }
                            }
                            // A missing link to the next condition defaults to the supported
                            // condition whose Id is "And".
                            if (triggerParameterInfo.ConditionLinkWithNext == null)
                            {
                                foreach (var type in supportedTriggerConditions)
                                {
                                    if (type.Id.Equals("And"))
                                    {
                                        triggerParameterInfo.ConditionLinkWithNext = type;
                                        break;
                                    }
                                }
                            }
                            // The control is built only when the presenter accepts the parameter,
                            // so the view never shows a trigger that the model rejected.
                            if (presenter.AddParameter(triggerParameterInfo))
                            {
                                AddParameter(triggerParameterInfo);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Removes only the first selected trigger control found. After that, the last remaining
        /// control is selected and the buttons are refreshed.
        /// </summary>
        public override void DeleteItem()
        {
            foreach (Control control in flpWorkspace.Controls)
            {
                TriggerControl triggerControl = control as TriggerControl;
                if (triggerControl != null && triggerControl.IsSelected)
                {
                    // toDelete is true, so the presenter drops the parameter and the control's
                    // cache entry is removed.
                    RemoveTriggerControl(triggerControl, true);
                    triggerCount--;
                    ChangeControlSelection();
                    UpdateButtonStatus();
                    break;
                }
            }
        }

        /// <summary>
        /// Replace the parameter of the selected trigger with a newly chosen one
        /// </summary>
        public override void EditItem()
        {
            // If it deals with the "StartStop" mode
            TriggerParameterInfo oldTriggerParameter = null;
            TriggerControl editedTriggerControl = null;
            // In StartStop mode the start/stop pair is edited in place; every other mode edits the
            // selected TriggerControl further down.
            if (modeDelayControl.SelectedTriggerMode.Id == "StartStop")
            {
                if (startStopTriggerControl == null)
                {
                    return;
                }
                StartStop startStop;
                // The start half is edited when it is selected. Otherwise the stop half is edited,
                // even if neither half is selected.
                if (startStopTriggerControl.StartTriggerControl.IsSelected)
                {
                    startStop = StartStop.Start;
                    oldTriggerParameter = startStopTriggerControl.StartTriggerControl.TriggerParameter;
                    editedTriggerControl = startStopTriggerControl.StartTriggerControl;
                }
                else
                {
                    startStop = StartStop.Stop;
                    oldTriggerParameter = startStopTriggerControl.StopTriggerControl.TriggerParameter;
                    editedTriggerControl = startStopTriggerControl.StopTriggerControl;
                }
                TreeNode rootNode = presenter.GetParameterList();
                // Opens with no previous selection, unlike the other modes, so the picker starts
                // empty.
                using (SelectParameter selectParameter = new SelectParameter(rootNode, null, WidgetType.Trigger, Kernel))
                {
                    selectParameter.MaxParameterAllowed = 1;
                    DialogResult result = selectParameter.ShowDialog();

                    if (result == DialogResult.OK)
                    {
                        // OK with nothing picked is treated like a cancel.
                        if (selectParameter.SelectedNodes.Count == 0)
                        {
                            return;
                        }
                        TriggerParameterInfo triggerParameterInfo = (TriggerParameterInfo)selectParameter.SelectedNodes[0];
                        // The new parameter takes over the old type and link, so only the signal
                        // changes.
                        triggerParameterInfo.Type = oldTriggerParameter.Type;
                        triggerParameterInfo.ConditionLinkWithNext = oldTriggerParameter.ConditionLinkWithNext;

                        // The start/stop overload of ModifyParameter tells the presenter which
                        // half is being replaced.
                        if (presenter.ModifyParameter(startStop, oldTriggerParameter, triggerParameterInfo))
                        {

                            // Keeps the delay already shown on the edited half rather than
                            // resetting it.
                            triggerParameterInfo.Delay = editedTriggerControl.SelectedTriggerDelay;
                            editedTriggerControl.TriggerParameter = triggerParameterInfo;

                            if (startStop == StartStop.Start)
                            {
                                startStopTriggerControl.StartTriggerParameter = triggerParameterInfo;
                            }
                            else
                            {
                                startStopTriggerControl.StopTriggerParameter = triggerParameterInfo;
                            }
                            // Pushes the new parameter to the start or stop trigger list, matching
                            // the half that was edited.
                            presenter.UpdateTrigger(editedTriggerControl.TriggerParameter, (startStop == StartStop.Start) ? TriggersList.SelectedStart : TriggersList.SelectedStop);
                        }
                    }
                }
                return;
            }
            // All other modes
            foreach (Control control in flpWorkspace.Controls)
            {
                TriggerControl triggerControl = control as TriggerControl;
                if (triggerControl != null && triggerControl.IsSelected)
                {
                    oldTriggerParameter = triggerControl.TriggerParameter;
                    editedTriggerControl = triggerControl;
                    break;
                }
            }
            // No selected TriggerControl was found, so there is nothing to edit.
            if (oldTriggerParameter == null)
            {
                return;
            }
            TreeNode root = presenter.GetParameterList();
            List<ParameterInfo> previousSelection = presenter.GetSelectedParameters();
            using (SelectParameter selectParameter = new SelectParameter(root, previousSelection, WidgetType.Trigger, Kernel))
            {
                selectParameter.MaxParameterAllowed = 1;
                DialogResult result = selectParameter.ShowDialog();

                if (result == DialogResult.OK)
                {
                    if (selectParameter.SelectedNodes.Count == 0)
                    {
                        return;
                    }

                    // The cast assumes the picker returns TriggerParameterInfo. The type and link
                    // are carried over from the parameter being replaced.
                    TriggerParameterInfo newTriggerParameter = (TriggerParameterInfo)selectParameter.SelectedNodes[0];
                    newTriggerParameter.Type = oldTriggerParameter.Type;
                    newTriggerParameter.ConditionLinkWithNext = oldTriggerParameter.ConditionLinkWithNext;
                    // The old cache entry is removed before the presenter is asked. It is removed
                    // even if ModifyParameter then returns false.
                    if (selectedTriggersList.ContainsKey(selectedTriggerType + 124 + oldTriggerParameter.DeviceName + "|" + oldTriggerParameter.Id))
                    {
                        selectedTriggersList.Remove(selectedTriggerType + 124 + oldTriggerParameter.DeviceName + "|" + oldTriggerParameter.Id);
                    }
                    // The edited control is reused for the new parameter instead of being
                    // recreated, so its position in the panel stays the same.
                    if (presenter.ModifyParameter(oldTriggerParameter, newTriggerParameter))
                    {
                        // The Standard view has no delay or filter, so both are forced to 0. Other
                        // views take the values shown on the mode/delay control.
                        newTriggerParameter.Delay = selectedTriggerType == TriggerType.Standard ? 0 : modeDelayControl.SelectedTriggerDelay;
                        newTriggerParameter.Filter = selectedTriggerType == TriggerType.Standard ? 0 : modeDelayControl.SelectedTriggerFilter;
                        editedTriggerControl.DataType = newTriggerParameter.DataType;
                        editedTriggerControl.TriggerParameter = newTriggerParameter;

                        // The change is committed to the regular trigger list. Re-selecting
                        // afterwards moves the selection to the last control and redraws the
                        // condition lines.
                        presenter.UpdateTrigger(editedTriggerControl.TriggerParameter, TriggersList.TriggersList);
                        ChangeControlSelection();
                        UpdateButtonStatus();
                    }
                }
            }
        }

        #region ITriggerView Members

        /// <summary>
        /// Setting the presenter also gives it a back reference to this view. A null value would
        /// throw on that assignment.
        /// </summary>
        public TriggerController Presenter
        {
            get
            {
                return presenter;
            }

            set
            {
                presenter = value;
                presenter.View = this;
            }
        }

        /// <summary>
        /// Buttons that change triggers are only enabled while this state is ScopeStates.None, so
        /// every change of it re-evaluates them.
        /// </summary>
        public ScopeStates ScopesStatusManagement
        {
            get
            {
                return scopesStatusManagement;
            }
            set
            {
                scopesStatusManagement = value;
                UpdateButtonStatus();
            }
        }

        /// <summary>
        /// Rebuilds the whole panel from the configuration. The order matters here: the supported
        /// lists must be stored before SelectedTriggerType is set, and the mode must be chosen
        /// before its triggers are restored.
        /// </summary>
        public void LoadData(ScopeGUI.ScopeData.TriggerData triggerData, IScopeConfiguration iScopeConfiguration)
        {
            // Called off the UI thread, the call is queued asynchronously and this invocation
            // returns at once.
            if (this.InvokeRequired)
            {
                BeginInvoke(new InvokeLoadData(LoadData), triggerData, iScopeConfiguration);
                return;
            }

            loading = true;

            // Clears with delete set to true. Because loading is already raised, the cache entries
            // go away but the presenter is not asked to remove anything.
            ClearHMI(true);

            scopeConfiguration = iScopeConfiguration;

            scopeAttributeMapping = servicesManager.GetService<DeviceScopeAttributeMapping>();

            // With no configured view list, the combo lists the TriggerType enum values directly.
            // Otherwise it lists EnumDataObject items shown by Label and keyed by Id.
            if (scopeConfiguration.FmkTriggerViewsList == null)
            {
                cmbTriggerView.DataSource = null;
                cmbTriggerView.DataSource = Enum.GetValues(typeof(TriggerType));
            }
            else
            {
                triggerViews = scopeConfiguration.FmkTriggerViewsList;
                cmbTriggerView.DataSource = null;
                // The combo gets its own copy of the configured list.
                cmbTriggerView.DataSource = new List<EnumDataObject>(triggerViews);
                cmbTriggerView.DisplayMember = "Label";
                cmbTriggerView.ValueMember = "Id";
            }

            supportedDelays = triggerData.SupportedDelays;
            modeDelayControl.SupportedTriggerDelay = supportedDelays;
            supportedFilters = triggerData.SupportedFilters;
            modeDelayControl.SupportedTriggerFilter = supportedFilters;

            multiTriggerSupported = triggerData.MultiTriggerSupported;
            supportedModes = triggerData.SupportedModes;
            supportedTypes = triggerData.SupportedTypes;
            supportedTriggerConditions = triggerData.SupportedTriggerConditions;

            // Uses the supported modes stored just above to fill the mode list for this view.
            SelectedTriggerType = iScopeConfiguration.ActiveScope.Triggers.SelectedDisplay;

            // Enum binding selects the value itself. List binding needs the item whose Id equals
            // the enum name, for example "Expert".
            if (triggerViews == null)
                cmbTriggerView.SelectedItem = iScopeConfiguration.ActiveScope.Triggers.SelectedDisplay;
            else
            {
                foreach (var type in triggerViews)
                {
                    if (type.Id.Equals(selectedTriggerType.ToString()))
                    {
                        cmbTriggerView.SelectedItem = type;
                        break;
                    }
                }
            }
            // Stores the starting index, so re-committing the same view later does nothing.
            triggerViewSelectedIndex = cmbTriggerView.SelectedIndex;



            // With no stored mode, the supported mode with Id "Single" becomes the active one.
            if (iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode == null)
            {
                foreach (var mode in supportedModes)
                {
                    if (mode.Id.Equals("Single"))
                    {
                        iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode = mode;
                    }
                }
            }
            modeDelayControl.SelectedTriggerMode = iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode;

            //If the mode is "Start-Stop" then the parameter for starting and stoping the trigger are loaded
            if (iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode.Id == "StartStop")
            {
                // StartStop mode reads the first condition of trigger lists 0 and 1, so the
                // configuration must hold at least two trigger lists.
                AddStartStopTrigger(iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Conditions[0].TriggerParameter,
                                    iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Conditions[0].TriggerParameter);
            }
            else
            {
                // The other modes take their delay and filter from the first trigger list before
                // its conditions are restored as controls.
                modeDelayControl.SelectedTriggerDelay = iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Delay;
                modeDelayControl.SelectedTriggerFilter = iScopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Filter;

                RestoreTheLastParametersInSingleAutoModes();
            }
            // Buttons are refreshed only after loading drops, once the workspace holds its final
            // controls.
            loading = false;
            UpdateButtonStatus();
        }

        /// <summary>
        /// SuspendUI and ResumeUI let the presenter batch several view updates into a single layout
        /// pass.
        /// </summary>
        public void SuspendUI()
        {
            SuspendLayout();
        }

        public void ResumeUI()
        {
            ResumeLayout();
        }

        #endregion ITriggerView Members

        #region Private methods

        /// <summary>
        /// Shows one parameter as a TriggerControl in the workspace. A cached control is reused,
        /// otherwise a new one is built, and the parameter is pushed to the presenter either way.
        /// </summary>
        private void AddParameter(TriggerParameterInfo parameter)
        {
            if (parameter == null)
            {
                return;
            }

            TriggerControl triggerControl = null;

            // The cache key combines the current view with the device and id, so the same
            // parameter gets a separate control in each view.
            if (!selectedTriggersList.ContainsKey(selectedTriggerType + 124 + parameter.DeviceName + "|" + parameter.Id))
            {
                triggerControl = new TriggerControl(Kernel, parameter, scopeAttributeMapping, parameterManagerService);
                selectedTriggersList.Add(selectedTriggerType + 124 + parameter.DeviceName + "|" + parameter.Id, triggerControl);
                // IsLoading stays set while the control is configured, so setting its properties
                // does not raise data-change events.
                triggerControl.CreateControl();
                triggerControl.Anchor = AnchorStyles.Right;
                triggerControl.IsLoading = true;
                triggerControl.TriggerSelected += control_TriggerSelectedEvent;
                triggerControl.TriggerDataChanged += control_TriggerDataChanged;
                // Uses the same 6-pixel inset as OnSizeChanged. A 340-pixel client area gives
                // 334-pixel controls.
                triggerControl.Width = flpWorkspace.ClientSize.Width - 6;
                triggerControl.ShowDelay = false;
                triggerControl.TrigView = selectedTriggerType;
                // The offered types depend on selectedTriggerType, so a control built in one view
                // keeps that view's type list.
                triggerControl.SupportedTriggerTypes = GetSupportedTriggerTypes();

                triggerControl.SupportedTriggerLinks = supportedTriggerConditions;
                triggerControl.DataType = parameter.DataType;
                triggerControl.ShowCondition = false;
                triggerControl.LoadParameterInfo();

                // These values are written to the parameter itself, so the presenter update below
                // carries them.
                parameter.Delay = selectedTriggerType == TriggerType.Standard ? 0 : modeDelayControl.SelectedTriggerDelay;
                parameter.Filter = selectedTriggerType == TriggerType.Standard ? 0 : modeDelayControl.SelectedTriggerFilter;

                triggerControl.IsLoading = false;
            }
            else
            {
                // A cached control keeps the state it had when it was last shown.
                triggerControl = selectedTriggersList[selectedTriggerType + 124 + parameter.DeviceName + "|" + parameter.Id];
            }

            if (triggerControl != null)
            {
                // Re-attaches the handlers that RemoveTriggerControl detaches when a control is
                // taken out of the panel.
                triggerControl.TriggerSelected += control_TriggerSelectedEvent;
                triggerControl.TriggerDataChanged += control_TriggerDataChanged;
                triggerControl.Dock = DockStyle.Fill;
                flpWorkspace.Controls.Add(triggerControl);
                // SendToBack moves the control to the end of the Controls collection. The flow
                // panel therefore places the newest trigger last, and ChangeControlSelection
                // selects it.
                triggerControl.SendToBack();
                // Every shown parameter is registered with the regular trigger list. AddItem
                // relies on this after presenter.AddParameter succeeds.
                presenter.UpdateTrigger(triggerControl.TriggerParameter, TriggersList.TriggersList);
                triggerCount++;
                ChangeControlSelection();
                UpdateButtonStatus();
            }
            PerformLayout();
        }

        /// <summary>
        /// Any edit made inside a TriggerControl goes straight to the presenter's regular trigger
        /// list.
        /// </summary>
        private void control_TriggerDataChanged(object sender, TriggerInfoUpdatedEventArgs e)
        {
            presenter.UpdateTrigger(e.TriggerParameter, TriggersList.TriggersList);
        }

        /// <summary>
        /// Keeps every workspace child 6 pixels narrower than the panel's client width, the same
        /// rule AddParameter uses for new controls.
        /// </summary>
        protected override void OnSizeChanged(EventArgs e)
        {
            Invalidate();
            base.OnSizeChanged(e);
            foreach (Control control in flpWorkspace.Controls)
            {
                control.Width = flpWorkspace.ClientSize.Width - 6;
            }
        }
        /// <summary>
        /// Store the last mode selected
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void modeDelayControl_TriggerModeChanged(object sender, EventArgs e)
        {
            // Ignored while LoadData is restoring the mode.
            if (loading)
            {
                return;
            }

            // Only a change that came from the control's combo box is handled.
            ScopePanel.CommonControls.ComboBox cb = sender as ScopePanel.CommonControls.ComboBox;

            if (cb == null)
            {
                // Nothing has been changed
                return;
            }

            //Removes all the triggers parameters in the view
            ClearHMI(false);

            // After the workspace is cleared, only the Expert view shows the delay.
            if (selectedTriggerType == TriggerType.Expert)
            {
                modeDelayControl.ShowDelay = true;
            }
            else
            {
                modeDelayControl.ShowDelay = false;
            }

            // Single and Auto rebuild the controls from the stored first trigger list before the
            // presenter learns the new mode.
            if (modeDelayControl.SelectedTriggerMode.Id == "Single" || modeDelayControl.SelectedTriggerMode.Id == "Auto")
            {
               RestoreTheLastParametersInSingleAutoModes();
            }

            // StartStop is built only after the presenter has switched mode, so the start/stop
            // pair it proposes matches that mode.
            presenter.SetTriggerMode(modeDelayControl.SelectedTriggerMode);

            if (modeDelayControl.SelectedTriggerMode != null && modeDelayControl.SelectedTriggerMode.Id == "StartStop")
            {
                AddStartStopTrigger();
            }

            UpdateButtonStatus();
            this.Refresh();
        }

        /// <summary>
        /// Restore the last trigger condition parameters
        /// </summary>
        private void RestoreTheLastParametersInSingleAutoModes()
        {
            // Counts only the conditions that were actually shown. Each one after the first marks
            // the shown condition before it as Linked.
            int index = 0;
            flpWorkspace.SuspendLayout();
            // Reads the first trigger list, so scopeConfiguration must already be set by LoadData.
            foreach (var trigger in scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Conditions)
            {
                // A condition is shown if it has a device name or a path; entries with neither are
                // skipped.
                if (!String.IsNullOrEmpty(
                    trigger.ParameterDeviceName) || !String.IsNullOrEmpty(trigger.ParameterPath))
                {
                    AddParameter(trigger.TriggerParameter);
                    // Example: with conditions A, B and C all set, A and B end up Linked, while C,
                    // the last one, is left unchanged.
                    if (index > 0)
                    {
                        scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Conditions[index-1].Linked = true;
                    }
                    index++;
                }
            }

            // One layout pass after all controls are added.
            flpWorkspace.ResumeLayout();

        }

        /// <summary>
        /// Change the delay
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void modeDelayControl_TriggerDelayChanged(object sender, EventArgs e)
        {
            if (loading)
            {
                return;
            }

            ScopePanel.CommonControls.ComboBox cb = sender as ScopePanel.CommonControls.ComboBox;

            if (cb == null)
            {
                // Nothing has been changed
                return;
            }

            // Only a RateDuration selection carries a value for the presenter. Any other item is
            // ignored.
            RateDuration rt = cb.SelectedItem as RateDuration;

            if (rt != null)
            {
                presenter.SetTriggerDelay(rt.Value);
            }

            this.Refresh();
        }
        /// <summary>
        /// Change the filter
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void modeDelayControl_TriggerFilterChanged(object sender, EventArgs e)
        {
            if (loading)
            {
                return;
            }

            ScopePanel.CommonControls.ComboBox cb = sender as ScopePanel.CommonControls.ComboBox;

            if (cb == null)
            {
                // Nothing has been changed
                return;
            }

            // Same as the delay handler, but the value goes to the filter setting.
            RateDuration rt = cb.SelectedItem as RateDuration;

            if (rt != null)
            {
                presenter.SetTriggerFilter(rt.Value);
            }

            this.Refresh();
        }

        /// <summary>
        /// Takes a control out of the panel and detaches its handlers. With toDelete set, it also
        /// removes its cache entry and, outside loading, removes its parameter from the presenter.
        /// </summary>
        private void RemoveTriggerControl(TriggerControl triggerControl, bool toDelete)
        {
            if (triggerControl != null)
            {
                triggerControl.TriggerSelected -= control_TriggerSelectedEvent;
                triggerControl.TriggerDataChanged -= control_TriggerDataChanged;
                // Setting Parent to null removes the control from flpWorkspace without disposing
                // it, so it can be shown again from the cache.
                triggerControl.Parent = null;
                if (toDelete)
                {
                    if (!loading)
                    {
                        presenter.RemoveParameter(triggerControl.TriggerParameter, TriggersList.TriggersList);
                    }

                    // The key is rebuilt from the current view and the control's parameter. It
                    // only matches if both are the same as when the control was added.
                    selectedTriggersList.Remove(selectedTriggerType + 124 + triggerControl.TriggerParameter.DeviceName + "|" + triggerControl.TriggerParameter.Id);
                }
            }
        }

        /// <summary>
        /// Detaches the start/stop control and its handlers but keeps the instance in
        /// startStopTriggerControl. Outside loading, it removes the stop parameter from the
        /// presenter's SelectedStop list.
        /// </summary>
        private void RemoveStartStopTrigger()
        {
            if (startStopTriggerControl != null)
            {
                startStopTriggerControl.TriggerDataChanged -= startStopTriggerControl_TriggerDataChanged;
                startStopTriggerControl.TriggerDelayChanged -= startStopTriggerControl_TriggerDelayChanged;
                startStopTriggerControl.TriggerFilterChanged -= startStopTriggerControl_TriggerFilterChanged;
                startStopTriggerControl.Parent = null;
                if (!loading)
                {
                    presenter.RemoveParameter(startStopTriggerControl.StopTriggerParameter, TriggersList.SelectedStop);
                }
            }
        }

        /// <summary>
        /// Construct a trigger with two parameter (start and stop)
        /// </summary>
        private void AddStartStopTrigger()
        {
            // Start/stop mode shows no TriggerControls, so the condition-line count goes back to
            // zero.
            triggerCount = 0;
            // A stored pair is used as is when both parameters exist. Otherwise the presenter's
            // proposal is merged with whichever stored conditions are complete.
            TriggerParameterInfo startTriggerParameter = scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Conditions[0].TriggerParameter;
            TriggerParameterInfo stopTriggerParameter = scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Conditions[0].TriggerParameter;

            //If the two parameters are not empty then it create the space in the hmi
            if (startTriggerParameter != null && stopTriggerParameter != null)
            {
                //Construct the GUI and loads the last parameters
                AddStartStopTrigger(startTriggerParameter, stopTriggerParameter);
            }
            else
            //If one of the two parameters is empty then the parameters proposed by the presenter are used
            {
                //Starts the trigger with a list of condition equal to 2.
                List<TriggerParameterInfo> decList = presenter.GetStartStopTriggerParameter();
                //The first condition with the correct value retrieved from the xml
                TriggerCondition startTriggerCondition = scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Conditions[0];
                //The second condition with the correct value retrieved from the xml
                TriggerCondition stopTriggerCondition = scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Conditions[0];

                //Check if it's a start parameter, if so then it changes the first parameter object to the xml values
                //Examples of triggerControll parameters: type,edge,condition link with next
                if (!String.IsNullOrEmpty(
                    startTriggerCondition.ParameterDeviceName) && !String.IsNullOrEmpty(startTriggerCondition.ParameterPath) && decList.Count > 0)
                {
                    // A stored start condition with both device name and path replaces the
                    // presenter's first proposal.
                    decList.RemoveRange(0, 1);
                    decList.Insert(0, startTriggerCondition.TriggerParameter);
                }
                //Check if it's a stop parameter, if so then it changes the second triggerControl parameter object to the xml values
                if (!String.IsNullOrEmpty(
                    stopTriggerCondition.ParameterDeviceName) && !String.IsNullOrEmpty(stopTriggerCondition.ParameterPath) && decList.Count > 1)
                {
                    // The same rule applies to the stop condition in position 1. It needs at least
                    // two proposals.
                    decList.RemoveRange(1, 1);
                    decList.Insert(1, stopTriggerCondition.TriggerParameter);
                }

                //Check if none of the parameters are null or empty, it happens when the trigger is empty (with no parameters)
                if (decList.Count == 2)
                {
                    // Only a complete pair is shown and registered with the presenter. A proposal
                    // with fewer than two entries leaves the workspace empty.
                    AddStartStopTrigger(decList[0], decList[1]);
                    presenter.AddParameter(decList[0], decList[1]);
                }
            }
        }
        /// <summary>
        /// Construct the GUI of the start/stop mode for the trigger
        /// </summary>
        /// <param name="start"></param>
        /// <param name="stop"></param>
        private void AddStartStopTrigger(TriggerParameterInfo start, TriggerParameterInfo stop)
        {
            // Does nothing unless both halves are given.
            if (start == null || stop == null)
            {
                return;
            }

            flpWorkspace.SuspendLayout();

            // Start and stop share their defaults: both get the "GrowingEdge" type when start has
            // none, and both get the "And" link when start has none.
            if (start.Type == null)
            {
                foreach (var type in supportedTypes)
                {
                    if (type.Id.Equals("GrowingEdge"))
                    {
                        start.Type = type;
                        stop.Type = type;
                        break;
                    }
                }
            }
            if (start.ConditionLinkWithNext == null)
            {
                foreach (var type in supportedTriggerConditions)
                {
                    if (type.Id.Equals("And"))
                    {
                        start.ConditionLinkWithNext = type;
                        stop.ConditionLinkWithNext = type;
                        break;
                    }
                }
            }

            // The start/stop control carries its own delays, so the shared delay is hidden.
            modeDelayControl.ShowDelay = false;

            // The mapping may still be unset if this runs before LoadData has fetched it.
            if (startStopTriggerControl == null)
            {
                if (scopeAttributeMapping == null)
                {
                    scopeAttributeMapping = servicesManager.GetService<DeviceScopeAttributeMapping>();
                }
                startStopTriggerControl = new StartStopTrigger(Kernel, start, stop, scopeAttributeMapping,parameterManagerService);
                // IsLoading stays set while the supported lists and stored values are applied, so
                // no change events reach the presenter during setup.
                startStopTriggerControl.IsLoading = true;
                startStopTriggerControl.Anchor = AnchorStyles.Right;
                startStopTriggerControl.SupportedTriggerType = supportedTypes;
                startStopTriggerControl.SupportedTriggerFilter = supportedFilters;
                startStopTriggerControl.SupportedTriggerDelay = supportedDelays;
                startStopTriggerControl.TriggerDataChanged += startStopTriggerControl_TriggerDataChanged;
                startStopTriggerControl.TriggerDelayChanged += startStopTriggerControl_TriggerDelayChanged;
                startStopTriggerControl.TriggerFilterChanged += startStopTriggerControl_TriggerFilterChanged;
                startStopTriggerControl.LoadParameterInfo();
                // Start uses the delay and filter of trigger list 0 and stop uses list 1, the same
                // lists the parameters came from.
                startStopTriggerControl.SelectedStartDelay = scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Delay;
                startStopTriggerControl.SelectedStopDelay = scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Delay;
                startStopTriggerControl.SelectedStartFilter = scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Filter;
                startStopTriggerControl.SelectedStopFilter = scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Filter;
                startStopTriggerControl.IsLoading = false;
            }
            else
            {
                // On reuse the handlers are attached again, because RemoveStartStopTrigger
                // detached them. The new pair and the stored delays and filters replace the old
                // ones.
                startStopTriggerControl.TriggerDataChanged += startStopTriggerControl_TriggerDataChanged;
                startStopTriggerControl.TriggerDelayChanged += startStopTriggerControl_TriggerDelayChanged;
                startStopTriggerControl.TriggerFilterChanged += startStopTriggerControl_TriggerFilterChanged;
                startStopTriggerControl.StartTriggerParameter = start;
                startStopTriggerControl.StopTriggerParameter = stop;
                startStopTriggerControl.SelectedStartDelay = scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Delay;
                startStopTriggerControl.SelectedStopDelay = scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Delay;
                startStopTriggerControl.SelectedStartFilter = scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Filter;
                startStopTriggerControl.SelectedStopFilter = scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[1].Filter;
            }
            // It is added after the mode/delay control, so it fills the rest of the workspace.
            startStopTriggerControl.Dock = DockStyle.Fill;
            flpWorkspace.Controls.Add(startStopTriggerControl);
            flpWorkspace.ResumeLayout();
        }

        /// <summary>
        /// The event says which half changed, so the presenter updates only that half's delay.
        /// </summary>
        private void startStopTriggerControl_TriggerDelayChanged(object sender, TriggerDelayEventArgs e)
        {
            presenter.SetTriggerDelay(e.TriggerStartStopType, e.Delay);
            this.Refresh();
        }

        private void startStopTriggerControl_TriggerFilterChanged(object sender, TriggerFilterEventArgs e)
        {
            presenter.SetTriggerFilter(e.TriggerStartStopType, e.Filter);
            this.Refresh();
        }

        /// <summary>
        /// Edits of either half are forwarded with the half's type and the new parameter.
        /// </summary>
        private void startStopTriggerControl_TriggerDataChanged(object sender, TriggerInfoUpdatedEventArgs e)
        {
            presenter.UpdateTrigger(e.Type, e.TriggerParameter);
            this.Refresh();
        }

        /// <summary>
        /// Change the view from normal vs expert
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void cmbTriggerView_SelectionChangeCommitted(object sender, EventArgs e)
        {
            // Ignored while LoadData sets the combo's initial value.
            if (loading)
            {
                return;
            }

            // Committing the current view again is ignored.
            if (cmbTriggerView.SelectedIndex == triggerViewSelectedIndex)
                return;

            triggerViewSelectedIndex = cmbTriggerView.SelectedIndex;

            // An enum-bound combo has no EnumDataObject items, so the view is parsed from the
            // displayed text. A list-bound combo parses the item's Id instead.
            EnumDataObject selectedItem = cmbTriggerView.SelectedItem as EnumDataObject;
            TriggerType triggerView;
            if (selectedItem == null)
                triggerView = (TriggerType)Enum.Parse(typeof(TriggerType), cmbTriggerView.Text);
            else
            {
                triggerView = (TriggerType)Enum.Parse(typeof(TriggerType), selectedItem.Id);
            }

            //If is switching from time to edge a dialog shows up
            if (triggerView != TriggerType.Expert)
            {
                // Leaving the Expert view asks for confirmation only when a trigger or start/stop
                // control is found in the tree.
                if (this.Controls.Find("TriggerControl", true).Length > 0 || this.Controls.Find("StartStopTrigger", true).Length > 0)
                {
                    if (!SwitchTriggerView(triggerView))
                    {
                        // When the switch is declined, index 1 is restored and recorded, and
                        // nothing else changes.
                        cmbTriggerView.SelectedIndex = 1;
                        triggerViewSelectedIndex = 1;
                        return;
                    }
                }
            }

            // Detach only: cached controls stay in the dictionary under the old view's keys.
            ClearHMI(false);

            // The presenter learns the new view before the mode list is rebuilt for it.
            presenter.SetTriggerView(triggerView);
            SelectedTriggerType = triggerView;

            // Same defaulting as LoadData: with no stored mode, "Single" is used.
            if (scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode == null)
            {
                foreach (var mode in supportedModes)
                {
                    if (mode.Id.Equals("Single"))
                    {
                        scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode = mode;
                    }
                }
            }
            // The stored mode is restored for the new view. StartStop rebuilds the start/stop
            // pair, and the other modes restore delay, filter and the conditions of the first
            // trigger list.
            if (scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode.Id == "StartStop")
            {
                modeDelayControl.SelectedTriggerMode = scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode;
                AddStartStopTrigger();
            }
            else
            {
                modeDelayControl.SelectedTriggerMode = scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.Mode;
                modeDelayControl.SelectedTriggerDelay = scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Delay;
                modeDelayControl.SelectedTriggerFilter = scopeConfiguration.ActiveScope.Triggers.ActiveTrigger.TriggerList[0].Filter;
                RestoreTheLastParametersInSingleAutoModes();
            }

            UpdateButtonStatus();
            this.Refresh();
        }

        /// <summary>
        /// Prompts a message to the user to ask for permission to switching the trigger view
        /// </summary>
        /// <param name="newView">the new view to switch to</param>
        /// <returns>Returns if the user declined or not the change</returns>
        private bool SwitchTriggerView(TriggerType newView)
        {
            // Expert is accepted at once, and Standard asks the user with a yes/no warning. Any
            // other view returns false.
            bool isSwitchingViews = false;

            //Switching to the time view is accepted without a message
            if (newView == TriggerType.Expert)
            {
                isSwitchingViews = true;
            }
                //Check if the selected view goes from time to edge, if so it prompts a message
            else if (newView == TriggerType.Standard)
            {
                List<string> blocks = new List<string>();
                blocks.Add(Resources.Switch_Trigger_View);

                // The result is true only for a Yes answer.
                MsgConf cnf = new MsgConf(MsgIco.Question, MsgStyle.YesNo, MsgBt.None, Resources.Message_Title_Warning);
                MsgBt btn = DialogService.DisplayMessageDialogBox(cnf, Kernel, blocks);
                if (btn == MsgBt.Yes)
                {
                    isSwitchingViews = true;
                }
                else
                {
                    isSwitchingViews = false;
                }
            }

            return isSwitchingViews;
        }

        /// <summary>
        /// graphically draw all the line present between the triggerControl
        /// <para />
        /// But only if the selected trigger type is the expert one
        /// </summary>
        private void DrawConditionLine()
        {
            // Condition lines are drawn only in the Expert view.
            if (selectedTriggerType != TriggerType.Expert)
            {
                return;
            }
            // Uses triggerCount rather than the number of children. With 3 triggers, index 0 is a
            // source, index 1 is both source and destination, and index 2 is the destination.
            int nCount = triggerCount;
            int i = 0;
            foreach (Control control in flpWorkspace.Controls)
            {
                TriggerControl control2 = control as TriggerControl;
                if (control2 != null)
                {
                    if (i == 0)
                    {
                        // A single trigger gets no condition selector and no line.
                        bool flag = triggerCount > 1;
                        control2.ShowCondition = flag;
                        control2.DrawConditionLine = flag;
                        control2.Source = flag;
                        control2.Destination = false;
                    }
                    else if (i == nCount - 1)
                    {
                        control2.ShowCondition = false;
                        control2.DrawConditionLine = true;
                        control2.Source = false;
                        control2.Destination = true;
                    }
                    else
                    {
                        control2.ShowCondition = true;
                        control2.DrawConditionLine = true;
                        control2.Source = true;
                        control2.Destination = true;
                    }
                    i++;
                }
            }
            // Invalidates the children too, so every control repaints its line.
            Invalidate(true);
        }

        /// <summary>
        /// Button rules read flpWorkspace.Controls.Count, which includes the mode/delay control.
        /// Standard allows exactly one trigger: adding is enabled at a count other than 2, and
        /// delete and edit only at exactly 2.
        /// </summary>
        private void UpdateButtonStatus()
        {
            if (selectedTriggerType == TriggerType.Standard)
            {
                btnAdd.Enabled = (flpWorkspace.Controls.Count != 2) && (scopesStatusManagement == ScopeStates.None);
                btnDelete.Enabled = (flpWorkspace.Controls.Count == 2) && (scopesStatusManagement == ScopeStates.None);
                btnEdit.Enabled = (flpWorkspace.Controls.Count == 2) && (scopesStatusManagement == ScopeStates.None);
            }
            else
            {
                // In StartStop mode the pair cannot be added or deleted; it can only be edited.
                if (modeDelayControl.SelectedTriggerMode != null && modeDelayControl.SelectedTriggerMode.Id == "StartStop")
                {
                    btnAdd.Enabled = false;
                    btnDelete.Enabled = false;
                    btnEdit.Enabled = (scopesStatusManagement == ScopeStates.None);
                }
                else
                {
                    // With multi-trigger support a count below 11 allows adding, which means up to
                    // 10 triggers besides the mode/delay control. Without it, adding stops after
                    // the first trigger.
                    if ((multiTriggerSupported && scopesStatusManagement == ScopeStates.None && flpWorkspace.Controls.Count < 11)
                        || (!multiTriggerSupported && scopesStatusManagement == ScopeStates.None && flpWorkspace.Controls.Count < 2))
                    {
                        btnAdd.Enabled = true;
                    }
                    else
                    {
                        btnAdd.Enabled = false;
                    }
                    // Delete and edit need at least one trigger control, and the scope state must
                    // be None.
                    btnDelete.Enabled = (flpWorkspace.Controls.Count >= 2) && (scopesStatusManagement == ScopeStates.None);
                    btnEdit.Enabled = (flpWorkspace.Controls.Count >= 2) && (scopesStatusManagement == ScopeStates.None);
                }
            }
        }

        /// <summary>
        /// A filter against the list of supported trigger type depending on the selected trigger view
        /// </summary>
        /// <returns>Return the list of accepted types to display</returns>
        private List<EnumDataObject> GetSupportedTriggerTypes()
        {
            // Standard allows only the three edge types. Expert adds the window and binary types;
            // types outside these lists, or any other view, give an empty list.
            List<EnumDataObject> listOfTypes = new List<EnumDataObject>();

            if (selectedTriggerType == TriggerType.Standard)
            {
                //Creates the list of trigger types available for the edge (normal) view
                foreach (var type in supportedTypes)
                {
                    if (type.Id.Equals("GrowingEdge") || type.Id.Equals("FallingEdge") || type.Id.Equals("FallingGrowingEdge"))
                    {
                        listOfTypes.Add(type);
                    }
                }
            }
            else if (selectedTriggerType == TriggerType.Expert)
            {
                //Creates the list of trigger types available for the time (expert) view
                foreach (var type in supportedTypes)
                {
                    if (type.Id.Equals("GrowingEdge") || type.Id.Equals("FallingEdge") || type.Id.Equals("FallingGrowingEdge") || type.Id.Equals("WindowsIn") || type.Id.Equals("WindowsOut") || type.Id.Equals("BinaryAnd") || type.Id.Equals("BinaryOr"))
                    {
                        listOfTypes.Add(type);
                    }
                }
            }
            return listOfTypes;
        }

        /// <summary>
        /// Update the control selection status
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void control_TriggerSelectedEvent(object sender, EventArgs e)
        {
            // A trigger that reports itself selected becomes the only selected one.
            TriggerControl control = sender as TriggerControl;
            if (control != null)
            {
                ChangeControlSelection(control);
            }
        }

        /// <summary>
        /// Update the control selection status
        /// </summary>
        /// <param name="triggerControl"></param>
        private void ChangeControlSelection(TriggerControl triggerControl)
        {
            foreach (Control control in flpWorkspace.Controls)
            {
                TriggerControl triggerControl2 = control as TriggerControl;
                if (triggerControl2 != null)
                {
                    // Matching is by parameter path and device name, so controls for the same
                    // signal would be selected together.
                    triggerControl2.IsSelected = triggerControl.ParameterPath.Equals(triggerControl2.ParameterPath)
                                                 && triggerControl.DeviceName.Equals(triggerControl2.DeviceName);
                }
            }
        }

        /// <summary>
        /// Selects the last child of the workspace, which is the trigger added most recently
        /// because of SendToBack, then redraws the condition lines.
        /// </summary>
        private void ChangeControlSelection()
        {
            int i = 0;
            foreach (Control control in flpWorkspace.Controls)
            {
                i++;

                TriggerControl triggerControl = control as TriggerControl;

                if (triggerControl != null)
                {
                    // i is 1-based, so only the child at position Count is selected. If that child
                    // is not a TriggerControl, every trigger ends up unselected.
                    triggerControl.IsSelected = (i == flpWorkspace.Controls.Count);
                }
            }
            DrawConditionLine();
        }
        #endregion Private methods

        /// <summary>
        /// A new scope type discards every shown trigger and cache entry, then asks the presenter
        /// to reload the data.
        /// </summary>
        public void ScopeTypeChanged(ScopeType type)
        {
            ClearHMI(true);
            presenter.ReloadData();
        }

        /// <summary>
        /// Walks the children backwards because removal shrinks the collection. The mode/delay
        /// control is left in place.
        /// </summary>
        private void ClearHMI(bool delete)
        {
            for (int index = flpWorkspace.Controls.Count - 1; index >= 0; index--)
            {
                Control control = flpWorkspace.Controls[index];
                if (control is TriggerControl)
                {
                    RemoveTriggerControl((TriggerControl)control, delete);
                }
                else if (control is StartStopTrigger)
                {
                    RemoveStartStopTrigger();
                }
            }

            // The count is reset without condition, whatever was removed.
            triggerCount = 0;
        }

        #region IUICulture Members

        /// <summary>
        /// Re-applies resources for the new culture. Children that implement IUICulture also switch
        /// themselves, and the walk then goes down their own children.
        /// </summary>
        public void ChangeUICulture(CultureInfo newCulture)
        {
            SetLanguage();
            // The resource manager is created for this widget's type, so resource names are looked
            // up in this class's resources.
            System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(GetType());
            foreach (Control control1 in Controls)
            {
                resources.ApplyResources(control1, control1.Name, newCulture);
                if (control1 is IUICulture)
                {
                    (control1 as IUICulture).ChangeUICulture(newCulture);
                }
                ChangeCulture(control1, resources, newCulture);
            }
            // The widget's own resources are applied last, under the designer name "$this".
            resources.ApplyResources(this, "$this", newCulture);
        }

        /// <summary>
        /// Recursive part of the culture switch. IUICulture children switch themselves, the others
        /// get resources by name, and a failed lookup is ignored so the walk continues.
        /// </summary>
        private void ChangeCulture(Control control1, System.ComponentModel.ComponentResourceManager resources, CultureInfo newCulture)
        {
            foreach (Control control in control1.Controls)
            {
                if (control is IUICulture)
                {
                    (control as IUICulture).ChangeUICulture(newCulture);
                }
                else
                {
                    try
                    {
                        resources.ApplyResources(control, control.Name, newCulture);
                    }
                    catch
                    {
                    }
                }
                // Recurses into every child, including those that switched themselves.
                ChangeCulture(control, resources, newCulture);
            }
        }

        #endregion IUICulture Members

        #region Component Designer generated code

        /// <summary>
        /// Adds cmbTriggerView to the header panel, positions the inherited buttons and wires the
        /// view-change handler. LoadData later replaces the combo's fixed items through DataSource.
        /// </summary>
        private void InitializeComponent()
        {
            this.cmbTriggerView = new System.Windows.Forms.ComboBox();
            this.pnlButtonsContainer.SuspendLayout();
            ((System.ComponentModel.ISupportInitialize)(this.pnlHeader)).BeginInit();
            this.pnlHeader.SuspendLayout();
            this.pnlParent.SuspendLayout();
            this.SuspendLayout();
            // 
            // pnlButtonsContainer
            // 
            this.pnlButtonsContainer.Location = new System.Drawing.Point(0, 335);
            // 
            // btnHelp
            // 
            this.btnHelp.FlatAppearance.BorderSize = 0;
            this.btnHelp.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnHelp.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnHelp.Location = new System.Drawing.Point(228, 1);
            this.btnHelp.Tag = "HHID=DTMHelp::IDH_TRIGGER_WINDOW;";
            // 
            // btnAdd
            // 
            this.btnAdd.FlatAppearance.BorderSize = 0;
            this.btnAdd.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnAdd.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnAdd.Location = new System.Drawing.Point(253, 1);
            // 
            // btnDelete
            // 
            this.btnDelete.FlatAppearance.BorderSize = 0;
            this.btnDelete.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnDelete.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnDelete.Location = new System.Drawing.Point(303, 1);
            // 
            // btnEdit
            // 
            this.btnEdit.FlatAppearance.BorderSize = 0;
            this.btnEdit.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnEdit.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnEdit.Location = new System.Drawing.Point(278, 1);
            // 
            // pnlWidgetSpecificControls
            // 
            this.pnlWidgetSpecificControls.Location = new System.Drawing.Point(0, 361);
            // 
            // pnlflpWorkspaceContainer
            // 
            this.pnlflpWorkspaceContainer.Margin = new System.Windows.Forms.Padding(1);
            // 
            // pnlHeader
            // 
            this.pnlHeader.Controls.Add(this.cmbTriggerView);
            this.pnlHeader.Controls.SetChildIndex(this.btnCloseWindow, 0);
            this.pnlHeader.Controls.SetChildIndex(this.cmbTriggerView, 0);
            // 
            // btnCloseWindow
            // 
            this.btnCloseWindow.FlatAppearance.BorderSize = 0;
            this.btnCloseWindow.FlatAppearance.MouseDownBackColor = System.Drawing.Color.Transparent;
            this.btnCloseWindow.FlatAppearance.MouseOverBackColor = System.Drawing.Color.Transparent;
            this.btnCloseWindow.Location = new System.Drawing.Point(309, 0);
            // 
            // pnlParent
            // 
            this.pnlParent.Location = new System.Drawing.Point(2, 2);
            this.pnlParent.Margin = new System.Windows.Forms.Padding(1);
            this.pnlParent.Size = new System.Drawing.Size(342, 379);
            // 
            // cmbTriggerView
            // 
            this.cmbTriggerView.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cmbTriggerView.FormattingEnabled = true;
            this.cmbTriggerView.Items.AddRange(new object[] {
            "Standard",
            "Expert"});
            this.cmbTriggerView.Location = new System.Drawing.Point(71, 2);
            this.cmbTriggerView.Name = "cmbTriggerView";
            this.cmbTriggerView.Size = new System.Drawing.Size(96, 21);
            this.cmbTriggerView.TabIndex = 7;
            this.cmbTriggerView.SelectionChangeCommitted += new System.EventHandler(this.cmbTriggerView_SelectionChangeCommitted);
            // 
            // TriggerWidget
            // 
            this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 14F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
            this.Margin = new System.Windows.Forms.Padding(1);
            this.Name = "TriggerWidget";
            this.Padding = new System.Windows.Forms.Padding(2);
            this.TitleText = "Trigger";
            this.WidgetIcon = global::ScopePanel.Properties.Resources.trigger;
            this.pnlButtonsContainer.ResumeLayout(false);
            ((System.ComponentModel.ISupportInitialize)(this.pnlHeader)).EndInit();
            this.pnlHeader.ResumeLayout(false);
            this.pnlHeader.PerformLayout();
            this.pnlParent.ResumeLayout(false);
            this.pnlParent.PerformLayout();
            this.ResumeLayout(false);
        }

        #endregion
    }
}
