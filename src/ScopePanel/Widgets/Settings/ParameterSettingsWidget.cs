/*
 * Shows the active scope's setting parameters as SettingsRow controls stacked top-down in
 * flpWorkspace, and forwards add, edit, delete and value changes to a SettingsController presenter
 * that owns the parameter list. The presenter pushes data in through LoadData, which discards the
 * old rows and builds one row per parameter; the Presenter setter links the controller back to
 * this view. The fields keepTrace, scopesStatusManagement, settingCount and maxSettingsAllowed
 * feed UpdateButtonStatus, which runs after most changes to enable or disable the header buttons.
 * In keep-trace mode each row also shows a value taken from the selected trace, and the extra
 * apply button pushes those values into the rows. ChangeUICulture walks the control tree to
 * reapply localized resources.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Globalization;
using System.Windows.Forms;
using ScopeGUI;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.IView;
using ScopeGUI.ScopeData;
using ScopeGUI.Services;
using ScopePanel.CommonControls;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.Architecture;
using ScopePanel.Properties;
using Syncfusion.Windows.Forms;

namespace ScopePanel.Widgets.Settings
{
    [ToolboxItem(false)]
    public sealed partial class ParameterSettingsWidget : WidgetBase, ISettingsView, IUICulture
    {
        /// <summary>
        /// Has the same signature as LoadData so that a call from another thread can be marshalled
        /// to the UI thread through Control.Invoke.
        /// </summary>
        private delegate void InvokeLoadData(
            SettingsData settingsData,
            IScopeConfiguration scopeConfiguration,
            DeviceScopeAttributeMapping scopeAttribMapping);

        /// <summary>
        /// One tooltip provider serves every header button; its texts are set in SetLanguage so
        /// they follow culture changes.
        /// </summary>
        private readonly ToolTip toopTip = new ToolTip();
        /// <summary>
        /// Built in code rather than in the designer and added to the button container; it is shown
        /// only while keepTrace is true.
        /// </summary>
        private readonly ButtonAdv btnApplyOnKeepTrace;
        private SettingsController presenter;
        private IScopeConfiguration scopeConfiguration;

        /// <summary>
        /// While true, rows created later by AddParameter also start with editing disabled, so a
        /// reload during a suspended period keeps the new rows locked.
        /// </summary>
        private bool isSuspendedEditingMode;

        /// <summary>
        /// Incremented by AddParameter, decremented by DeleteItem and reset to zero by ClearHMI;
        /// compared against maxSettingsAllowed to enable Add and Edit.
        /// </summary>
        private int settingCount;
        /// <summary>
        /// True only while ClearHMI tears rows down, so value-change events raised during removal
        /// are not sent to the presenter.
        /// </summary>
        private bool clearHMI;
        private bool keepTrace;
        private string selectedTraceId;
        private ScopeStates scopesStatusManagement;
        private DeviceScopeAttributeMapping scopeAttributeMapping;
        private readonly ScopeParameterManagerService parameterManagerService;
        private readonly ServiceManager servicesManager;
        /// <summary>
        /// Set in LoadData from ScopeMaxParameters; it stays zero before the first load, and since
        /// settingCount &lt; 0 is false, Add and Edit remain disabled until then.
        /// </summary>
        private int maxSettingsAllowed;

        public ParameterSettingsWidget(IKernel kernel)
           : base(kernel)
        {
            InitializeComponent();

            // The first ScopeGUIBrick from the kernel supplies the services manager, whose
            // parameter manager service is handed to every row built in AddParameter.
            var scopeGuiBricks = Kernel.ElementsProvider.GetElements<ScopeGUIBrick>();
            servicesManager = scopeGuiBricks[0].ServicesManager;
            parameterManagerService = servicesManager.GetService<ScopeParameterManagerService>();

            btnApplyOnKeepTrace = new ButtonAdv
            {
                Anchor = (AnchorStyles.Top | AnchorStyles.Right),
                Appearance = ButtonAppearance.Office2007,
                Name = "btnApplyOnKeepTrace",
                Size = new System.Drawing.Size(55, 23),
                TabIndex = 5,
                Visible = false,
                Text = Resources.Command_KeepTrace_Apply
            };
            // Places the button at the right edge with a 10 pixel margin and 4 pixels from the
            // top; for a container 300 wide, x = 300 - 55 - 10 = 235, and the Top|Right anchor
            // keeps it there on resize.
            btnApplyOnKeepTrace.Location = new System.Drawing.Point(pnlButtonsContainer.Width - btnApplyOnKeepTrace.Width - 10, 4);
            btnApplyOnKeepTrace.Click += btnApplyOnKeepTrace_Click;
            pnlButtonsContainer.Controls.Add(btnApplyOnKeepTrace);

            // Rows go one per line with no wrapping; their widths are set explicitly to the client
            // width minus 6 in AddParameter and OnSizeChanged.
            flpWorkspace.FlowDirection = FlowDirection.TopDown;
            flpWorkspace.WrapContents = false;
            SetLanguage();
        }

        /// <summary>
        /// Runs at construction and again from ChangeUICulture, reading the title and tooltip
        /// strings from the resources for the current UI culture.
        /// </summary>
        internal void SetLanguage()
        {
            TitleText = Resources.Title_Settings;

            toopTip.SetToolTip(btnAdd, Resources.Tooltip_Command_SettingsAdd);
            toopTip.SetToolTip(btnDelete, Resources.Tooltip_Command_SettingsRemove);
            toopTip.SetToolTip(btnEdit, Resources.Tooltip_Command_SettingsEdit);
            toopTip.SetToolTip(btnHelp, Resources.Tooltip_Command_SettingsHelp);
            toopTip.SetToolTip(btnCloseWindow, Resources.Tooltip_Command_Widget_Close);
            toopTip.SetToolTip(btnApplyOnKeepTrace, Resources.Tooltip_Command_KeepTrace_Apply);
        }

        public void LoadData(SettingsData settingsData, IScopeConfiguration iScopeConfiguration, DeviceScopeAttributeMapping scopeAttribMapping)
        {
            // When called off the UI thread the call is re-dispatched synchronously and this
            // invocation returns, so everything below runs only on the UI thread.
            if (InvokeRequired)
            {
                Invoke(new InvokeLoadData(LoadData), settingsData, iScopeConfiguration, scopeAttribMapping);
                return;
            }

            // Old rows are removed first so a reload does not duplicate them; this also resets
            // settingCount.
            ClearHMI();

            scopeConfiguration = iScopeConfiguration;
            scopeAttributeMapping = scopeAttribMapping;
            // The limit comes from the settingsData argument, while the rows below are built from
            // the active scope's settings of the passed configuration.
            maxSettingsAllowed = settingsData.ScopeMaxParameters;

            // Layout is suspended while rows are added so the panel is arranged once instead of
            // once per row.
            flpWorkspace.SuspendLayout();
            foreach (SettingParameterInfo settingParameterInfo in scopeConfiguration.ActiveScope.SettingsData.ParameterList)
            {
                AddParameter(settingParameterInfo);
            }
            flpWorkspace.ResumeLayout();

            // After loading, the last row becomes the selected one.
            ChangeControlSelection();
            UpdateButtonStatus();
        }

        /// <summary>
        /// Repaints, which reruns Settings_Paint, and keeps every row 6 pixels narrower than the
        /// workspace client area, the same rule AddParameter uses for new rows.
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

        private void settingsRow_ParameterValueChangedEvent(object sender, EventArgs e)
        {
            // Value changes raised while ClearHMI disposes rows are ignored.
            if (clearHMI)
            {
                return;
            }

            var settingsRow = (SettingsRow)sender;

            // The presenter's info for the row's path and device is passed as both the old and the
            // new value; button status is then refreshed, since a changed value can change whether
            // Apply is enabled.
            SettingParameterInfo settingParameterInfo = presenter.GetParameter(settingsRow.ParameterPath, settingsRow.DeviceName);
            presenter.ModifyParameter(settingParameterInfo, settingParameterInfo);
            UpdateButtonStatus();

        }

        private void settingsRow_ParameterSelectionChanged(object sender, EventArgs e)
        {
            var control = sender as SettingsRow;
            if (control != null)
            {
                ChangeControlSelection(control);
            }
        }

        /// <summary>
        /// Selects every row whose path and device both equal the clicked row's and deselects the
        /// rest; the &amp; operator evaluates both Equals calls each time.
        /// </summary>
        private void ChangeControlSelection(SettingsRow settingControl)
        {
            foreach (Control control in flpWorkspace.Controls)
            {
                var settingRow = control as SettingsRow;
                if (settingRow != null)
                {
                    settingRow.IsSelected = settingControl.ParameterPath.Equals(settingRow.ParameterPath) &
                                            settingControl.DeviceName.Equals(settingRow.DeviceName);
                }
            }
        }

        /// <summary>
        /// Selects only the last control in the workspace. idx counts every control, not just rows,
        /// so with three controls the third gets idx 3 == Count; if the last control is not a
        /// SettingsRow, no row is selected.
        /// </summary>
        private void ChangeControlSelection()
        {
            var idx = 0;
            foreach (Control control in flpWorkspace.Controls)
            {
                idx++;
                var settingRow = control as SettingsRow;
                if (settingRow != null)
                {
                    settingRow.IsSelected = idx == flpWorkspace.Controls.Count;
                }
            }
        }

        /// <summary>
        /// The flag is set before the rows are locked and ResumeEditing clears it only after
        /// unlocking them, so AddParameter consults it consistently.
        /// </summary>
        public void SuspendEditing()
        {
            isSuspendedEditingMode = true;
            foreach (Control control in flpWorkspace.Controls)
            {
                var settingRow = control as SettingsRow;
                if (settingRow != null)
                {
                    settingRow.EnableEditingControl = false;
                }
            }
        }

        public void ResumeEditing()
        {
            foreach (Control control in flpWorkspace.Controls)
            {
                var settingRow = control as SettingsRow;
                if (settingRow != null)
                {
                    settingRow.EnableEditingControl = true;
                }
            }

            isSuspendedEditingMode = false;
        }

        /// <summary>
        /// The handler is attached to the widget's own Paint event, so sender is this widget; if
        /// any row has a hidden child with TabIndex 1, the current size is pinned as the minimum
        /// size.
        /// </summary>
        private void Settings_Paint(object sender, PaintEventArgs e)
        {
            foreach (Control control in flpWorkspace.Controls)
            {
                foreach (Control ctrl in control.Controls)
                {
                    if (ctrl.TabIndex == 1 & ctrl.Visible == false)
                    {
                        ((ParameterSettingsWidget)sender).MinimumSize = ((ParameterSettingsWidget)sender).Size;
                    }
                }
            }
        }

        /// <summary>
        /// Drops all rows and then asks the presenter to reload its data.
        /// </summary>
        internal void ScopeTypeChanged(ScopeType scopeType)
        {
            ClearHMI();
            presenter.ReloadData();
        }

        /// <summary>
        /// Removes and disposes every SettingsRow child; walking backwards keeps the indexes of
        /// controls not yet visited stable as items are removed, and finally resets clearHMI even
        /// if a Dispose throws.
        /// </summary>
        private void ClearHMI()
        {
            try
            {
                clearHMI = true;
                settingCount = 0;
                flpWorkspace.SuspendLayout();
                for (int i = flpWorkspace.Controls.Count - 1; i >= 0; i--)
                {
                    var settingsRow = flpWorkspace.Controls[i] as SettingsRow;
                    if (settingsRow != null)
                    {
                        flpWorkspace.Controls.Remove(settingsRow);
                        settingsRow.Dispose();
                    }
                }                
                flpWorkspace.ResumeLayout();
            }
            finally
            {
                clearHMI = false;
            }
        }

        #region ISettingsView interface and privates members

        /// <summary>
        /// Setting this shows or hides the keep-trace label on every row and resizes the button
        /// container before refreshing button states.
        /// </summary>
        public bool KeepTrace
        {
            get
            {
                return keepTrace;
            }

            set
            {
                keepTrace = value;

                foreach (Control control in flpWorkspace.Controls)
                {
                    var settingsRow = control as SettingsRow;
                    if (settingsRow != null)
                    {
                        settingsRow.KeepTraceLabelVisible = keepTrace;
                    }
                }
                // The container is 56 pixels tall in keep-trace mode and 26 otherwise.
                pnlButtonsContainer.Height = keepTrace ? 56 : 26;
                UpdateButtonStatus();
            }
        }

        /// <summary>
        /// In keep-trace mode the trace with this id supplies values by position: the i-th path in
        /// ParametersSettingsPathsList pairs with the i-th entry of ParametersSettingsValuesList.
        /// With paths [A, B] and values ["1", "2"], the first row with path B shows "2"; a path
        /// with no row is skipped but index still advances, and device names are not compared.
        /// </summary>
        public string SelectedTraceId
        {
            get
            {
                return selectedTraceId;
            }

            set
            {
                selectedTraceId = value;

                if (keepTrace & !string.IsNullOrEmpty(selectedTraceId))
                {
                    foreach (TraceData trace in scopeConfiguration.TraceDataList)
                    {
                        if (trace != null && trace.Id.Equals(selectedTraceId))
                        {
                            int index = 0;
                            foreach (string parameterPath in trace.ParametersSettingsPathsList)
                            {
                                foreach (SettingsRow control in flpWorkspace.Controls)
                                {
                                    if ((control != null) && (control.ParameterPath.Equals(parameterPath)))
                                    {
                                        control.KeepTraceParameterValue = trace.ParametersSettingsValuesList[index];
                                        break;
                                    }
                                }
                                index++;
                            }
                        }
                    }
                }

                UpdateButtonStatus();
            }
        }

        /// <summary>
        /// Each row applies its own keep-trace value.
        /// </summary>
        private void btnApplyOnKeepTrace_Click(object sender, EventArgs e)
        {
            foreach (SettingsRow control in flpWorkspace.Controls)
            {
                control.ApplyKeepTrace();
            }
        }

        /// <summary>
        /// Setting the presenter also sets its View to this widget, so the value must not be null.
        /// </summary>
        public SettingsController Presenter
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
        /// Editing buttons are enabled only while the state is ScopeStates.None, so a change here
        /// refreshes them.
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
        /// Opens the parameter picker with the full tree and the current selection; a row is
        /// created only for parameters the presenter accepts, keeping the view and presenter lists
        /// in step, then the last row is selected.
        /// </summary>
        public override void AddItem()
        {
            TreeNode tree = presenter.GetParameterList();
            List<ParameterInfo> selectedParameters = presenter.GetSelectedParameters();
            using (var selectParameter = new SelectParameter(tree, selectedParameters, WidgetType.Settings, Kernel))
            {
                selectParameter.MaxParameterAllowed = -1;
                if (selectParameter.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                foreach (SettingParameterInfo settingParameterInfo in selectParameter.SelectedNodes)
                {
                    if (settingParameterInfo != null && presenter.AddParameter(settingParameterInfo))
                    {
                        AddParameter(settingParameterInfo);
                    }
                }
            }
            ChangeControlSelection();
        }

        /// <summary>
        /// Empties the keep-trace value on every row, after which GetApplyButtonStatus finds no row
        /// to apply.
        /// </summary>
        public void ClearKeeptraceLabel()
        {
            foreach (SettingsRow control in flpWorkspace.Controls)
            {
                if (control != null)
                {
                    control.KeepTraceParameterValue = "";
                }
            }
        }

        /// <summary>
        /// Removes the first selected row, but only when the presenter reports selected parameters
        /// and accepts the removal; the loop stops after that deletion, so at most one row is
        /// removed per call.
        /// </summary>
        public override void DeleteItem()
        {
            var idx = 0;
            foreach (Control control in flpWorkspace.Controls)
            {
                var settingRow = control as SettingsRow;
                if (settingRow != null)
                {
                    if (settingRow.IsSelected)
                    {
                        if (presenter.GetSelectedParameters().Count > 0)
                        {
                            if (presenter.RemoveParameter(settingRow.SettingsParameterInfo))
                            {
                                flpWorkspace.Controls.Remove(settingRow);
                                settingRow.Dispose();
                                // After removal the last remaining row becomes selected and the
                                // count drops to match the presenter.
                                ChangeControlSelection();
                                settingCount--;
                                break;
                            }
                        }
                    }
                    idx++;
                }
            }
            UpdateButtonStatus();
        }

        /// <summary>
        /// The picker is limited to one parameter; the first selected row is retargeted in place to
        /// the chosen parameter only if the presenter accepts the change and the node is a
        /// SettingParameterInfo.
        /// </summary>
        public override void EditItem()
        {
            SettingsRow settingsDisplayControl = null;

            TreeNode tree = presenter.GetParameterList();
            var selectedParameters = presenter.GetSelectedParameters();
            using (var selectParameter = new SelectParameter(tree, selectedParameters, WidgetType.Settings, Kernel))
            {
                selectParameter.MaxParameterAllowed = 1;
                if (selectParameter.ShowDialog() != DialogResult.OK)
                {
                    return;
                }
                if (selectParameter.SelectedNodes.Count <= 0)
                {
                    return;
                }
                // A node of another type yields null here, which the check below keeps from
                // reaching the row.
                SettingParameterInfo newSettingParameterInfo = selectParameter.SelectedNodes[0] as SettingParameterInfo;
                foreach (Control control in flpWorkspace.Controls)
                {
                    var settingRow = control as SettingsRow;
                    if (settingRow != null && settingRow.IsSelected)
                    {
                        settingsDisplayControl = settingRow;
                        break;
                    }
                }

                if (settingsDisplayControl == null)
                {
                    return;
                }

                SettingParameterInfo oldSettingParameterInfo = presenter.GetParameter(settingsDisplayControl.ParameterPath, settingsDisplayControl.DeviceName);
                if (presenter.ModifyParameter(oldSettingParameterInfo, newSettingParameterInfo) && newSettingParameterInfo != null)
                {
                    settingsDisplayControl.SettingsParameterInfo = newSettingParameterInfo;
                    settingsDisplayControl.ParameterPath = newSettingParameterInfo.Path;
                    settingsDisplayControl.DeviceName = newSettingParameterInfo.DeviceName;
                    settingsDisplayControl.Tooltip = newSettingParameterInfo.Tooltip;                    
                }
            }
        }

        /// <summary>
        /// Builds one row, wires its value, selection and size events to this widget, then adds it
        /// and updates the count and button states.
        /// </summary>
        private void AddParameter(SettingParameterInfo parameter)
        {
            // Loading is true while the row is configured and given its initial value, and is set
            // back to false before the row is added to the panel.
            var settingDisplay = new SettingsRow(Kernel, parameter, scopeAttributeMapping, parameterManagerService)
                                     {
                                         Loading = true
                                     };
            settingDisplay.ParameterValueChanged += settingsRow_ParameterValueChangedEvent;
            settingDisplay.ParameterSelectionChanged += settingsRow_ParameterSelectionChanged;
            settingDisplay.SizeChanged += settingsRow_SizeChanged;
            settingDisplay.Width = flpWorkspace.ClientSize.Width - 6;
            settingDisplay.ParameterPath = parameter.Path;
            settingDisplay.DeviceName = parameter.DeviceName;
            settingDisplay.Tooltip = parameter.Tooltip;
            settingDisplay.KeepTraceLabelVisible = KeepTrace;
            // The initial value is read from the active scope's settings data for this parameter.
            settingDisplay.SetDisplayedValue(scopeConfiguration.ActiveScope.SettingsData.ParameterValue(parameter));

            settingDisplay.Loading = false;

            // Rows created while editing is suspended start locked, matching rows already present.
            if (isSuspendedEditingMode)
            {
                settingDisplay.EnableEditingControl = false;
            }

            flpWorkspace.Controls.Add(settingDisplay);
            settingCount++;
            UpdateButtonStatus();
        }
        /// <summary>
        /// When a row's width differs from its DefaultWidth, the largest EditingMinimumWidth among
        /// all rows is given to every row so their editing areas line up; widths 80, 120 and 95 all
        /// become 120.
        /// </summary>
        private void settingsRow_SizeChanged(object sender, EventArgs e)
        {
            SettingsRow sendingSettingsRow = (SettingsRow)sender;
            int maximumWidth = 0;
            if ((sendingSettingsRow != null) && (sendingSettingsRow.Width != sendingSettingsRow.DefaultWidth))
            {
                foreach (Control row in flpWorkspace.Controls)
                {
                    var settingsRow = row as SettingsRow;
                    if (settingsRow != null)
                    {
                        maximumWidth = Math.Max(maximumWidth, settingsRow.EditingMinimumWidth);
                    }
                }

                foreach (Control row in flpWorkspace.Controls)
                {
                    var settingsRow = row as SettingsRow;
                    if (settingsRow != null)
                    {
                        settingsRow.EditingMinimumWidth = maximumWidth;
                    }
                }
            }
        }

        /// <summary>
        /// Add needs no keep-trace mode, state None and settingCount below the limit; Edit also
        /// needs at least one control; Delete ignores the limit. With a limit of 4 and 4 rows, Add
        /// and Edit are disabled but Delete stays enabled.
        /// </summary>
        private void UpdateButtonStatus()
        {
            btnAdd.Enabled = ((!keepTrace) && (scopesStatusManagement == ScopeStates.None) && (settingCount < maxSettingsAllowed));
            btnEdit.Enabled = ((!keepTrace) && (flpWorkspace.Controls.Count > 0) && (scopesStatusManagement == ScopeStates.None) && (settingCount < maxSettingsAllowed));
            btnDelete.Enabled = ((!keepTrace) && (flpWorkspace.Controls.Count > 0) && (scopesStatusManagement == ScopeStates.None));
            btnApplyOnKeepTrace.Visible = keepTrace;
            btnApplyOnKeepTrace.Enabled = (keepTrace) && (flpWorkspace.Controls.Count > 0) && (scopesStatusManagement == ScopeStates.None) && GetApplyButtonStatus();
        }

        /// <summary>
        /// True when at least one row has a non-empty keep-trace value that differs from its
        /// displayed value; a display of "5" with a trace value of "7" enables Apply, while an
        /// empty trace value is ignored.
        /// </summary>
        private bool GetApplyButtonStatus()
        {
            var status = false;
            foreach (SettingsRow row in flpWorkspace.Controls)
            {
                if (row != null && row.DisplayValue != null && !string.IsNullOrEmpty(row.KeepTraceParameterValue) && !row.DisplayValue.Equals(row.KeepTraceParameterValue))
                {
                    status = true;
                    break;
                }
            }
            return status;
        }

        #endregion
        #region IUICulture Members
        /// <summary>
        /// Refreshes the tooltips, then applies the designer resources for newCulture to each
        /// direct child and, through ChangeCulture, to its descendants, and finally to the widget
        /// itself.
        /// </summary>
        public void ChangeUICulture(CultureInfo newCulture)
        {
            SetLanguage();

            var resources = new ComponentResourceManager(GetType());

            foreach (Control control in Controls)
            {
                resources.ApplyResources(control, control.Name, newCulture);
                // A direct child that implements IUICulture receives resources and its own culture
                // change, and its children are still visited afterwards.
                if (control is IUICulture)
                {
                    (control as IUICulture).ChangeUICulture(newCulture);
                }
                ChangeCulture(control, resources, newCulture);
            }

            resources.ApplyResources(this, "$this", newCulture);
        }
        /// <summary>
        /// Children implementing IUICulture update themselves in place of resource application; for
        /// others, exceptions from ApplyResources are swallowed so one control cannot stop the
        /// walk; every child is recursed into either way.
        /// </summary>
        private void ChangeCulture(Control control1, ComponentResourceManager resources, CultureInfo newCulture)
        {
            //loop through all controls in the parent control
            foreach (Control ctrl in control1.Controls)
            {
                if (ctrl is IUICulture)
                {
                    (ctrl as IUICulture).ChangeUICulture(newCulture);
                }
                else
                {
                    try
                    {
                        resources.ApplyResources(ctrl, ctrl.Name, newCulture);
                    }
                    catch { }
                }
                //check if this control has any sub-controls                
                ChangeCulture(ctrl, resources, newCulture);
            }
        }
        #endregion
        #region ISettingsView Members

        /// <summary>
        /// Lets the presenter batch changes by suspending the widget's layout; each call should be
        /// paired with ResumeUI.
        /// </summary>
        public void SuspendUI()
        {
            SuspendLayout();
        }
        public void ResumeUI()
        {
            ResumeLayout();
        }

        #endregion
    }
}
