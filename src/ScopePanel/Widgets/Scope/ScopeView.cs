/*
 * Routes the controller's requests to the widgets: reloading, scope type changes, opening a
 * configuration, FFT, saving the chart image and toggling widgets. Most requests coming from other
 * threads are first posted to the UI thread. Toolbar clicks drive the chart's ScopeControl. The
 * acquisition's RunChange event locks widgets while a run is on. The controller's capabilities and
 * user preference set the widget visibility and the splitter width. Every widget field stays null
 * until Build has run.
 */
using System;
using System.Collections.Generic;
using System.Drawing.Imaging;
using System.IO;
using System.Windows.Forms;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.DialogBox;
using GUILibraryInterfaces.FunctionalPanel;
using Oscilloscope.Graph.Components;
using RENLAVO.FM;
using ScopeGUI;
using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.IView;
using ScopeGUI.Services;
using ScopePanel.CommonControls;
using ScopePanel.Properties;
using ScopePanel.Widgets.CaptureData;
using ScopePanel.Widgets.Channels;
using ScopePanel.Widgets.Settings;
using ScopePanel.Widgets.Trace;
using ScopePanel.Widgets.Trigger;

namespace ScopePanel.Widgets.Scope
{
    /// <summary>
    /// The Scope tab: the channel, trigger, settings and capture widgets on the left, the chart
    /// toolbar and the trace on the right. It is built once the GUI manager has given it the
    /// kernel and the scope brick's controller (functional property "ScopeController"), and then
    /// hands itself to the controller as its view.
    /// </summary>
    public class ScopeView : FunctionalPanel, IScopeView
    {
        /// <summary>
        /// Setting this property or the kernel property calls Build. Either can come first, because
        /// Build waits until both are present.
        /// </summary>
        public const string SCOPE_CONTROLLER_PROPERTY = "ScopeController";

        /// <summary>
        /// The left panel's width in pixels when there is no preference. It is also the smallest
        /// width a saved preference can set.
        /// </summary>
        private const int DEFAULT_SETTING_PANEL_WIDTH = 350;

        private ScopeController controller;
        private ScopeGUIBrick scopeGUIBrick;
        private IKernel kernel;
        private IScopeConfiguration scopeConfiguration;
        private SplitContainer splitContainer;
        private ChannelWidget channelWidget;
        private TriggerWidget triggerWidget;
        private ParameterSettingsWidget settingsWidget;
        private CaptureWidget captureWidget;
        private TraceWidget traceWidget;
        private CommonControls.Tools tools;

        public override void SetPropertyValue(string propertyName, object propertyValue)
        {
            // The base stores the value first, so Build can read it back through GetPropertyValue.
            base.SetPropertyValue(propertyName, propertyValue);
            if (propertyName == SCOPE_CONTROLLER_PROPERTY || propertyName == KERNEL_PROPERTY)
            {
                Build();
            }
        }

        #region IScopeView

        public T GetWidget<T>(WidgetType widgetType) where T : class
        {
            switch (widgetType)
            {
                case WidgetType.Channel:
                    return channelWidget as T;
                case WidgetType.Settings:
                    return settingsWidget as T;
                case WidgetType.Trigger:
                    return triggerWidget as T;
                case WidgetType.CaptureData:
                    return captureWidget as T;
                default:
                    // Every other widget type maps to the trace widget. "as T" gives null when the
                    // widget is not a T.
                    return traceWidget as T;
            }
        }

        public ITraceView GetTraceWidget()
        {
            return traceWidget;
        }

        public int SettingPanelWidth
        {
            // Reads the splitter position. This works only after Build has created the split
            // container.
            get { return splitContainer.SplitterDistance; }
        }

        /// <summary>
        /// Loads every widget again from the configuration and shows the channels' traces.
        /// </summary>
        public void ReloadData()
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(ReloadData));
                return;
            }

            // The chart is cleared first, then each presenter reloads its widget, and only then
            // are the channel traces linked again.
            traceWidget.ClearTraceHMI();
            channelWidget.Presenter.ReloadData();
            triggerWidget.Presenter.ReloadData();
            settingsWidget.Presenter.ReloadData();
            captureWidget.Presenter.ReloadData();
            ShowChannelTraces();
        }

        public void ClearTraceHMI()
        {
            traceWidget.ClearTraceHMI();
        }

        public void ScopeTypeChanged(ScopeType scopeType)
        {
            if (InvokeRequired)
            {
                BeginInvoke(new MethodInvoker(() => ScopeTypeChanged(scopeType)));
                return;
            }
            // The trigger and settings widgets adapt to the new type before the reload fills them.
            triggerWidget.ScopeTypeChanged(scopeType);
            settingsWidget.ScopeTypeChanged(scopeType);
            ReloadData();
        }

        public void SelectSlowScope()
        {
            controller.SelectedScopeType = ScopeType.SlowScope;
        }

        public void SelectFastScope()
        {
            controller.SelectedScopeType = ScopeType.FastScope;
        }

        public void OpenScopeConfiguration()
        {
            try
            {
                // Device mismatch and invalid files become error dialogs. Any other exception from
                // OpenConfig propagates to the caller.
                controller.OpenConfig(this);
            }
            catch (DeviceMismatchException)
            {
                ShowError(Resources.Exception_OpenConfig_DeviceMisMatch);
            }
            catch (InvalidScopeConfigFileException)
            {
                ShowError(Resources.Exception_OpenConfig_InvalidFile);
            }
        }

        public void GetFftConfiguration()
        {
            try
            {
                // The controller's InvalidOperationException message is shown to the user
                // unchanged.
                controller.GetFftConfiguration();
            }
            catch (InvalidOperationException exception)
            {
                ShowError(exception.Message);
            }
        }

        /// <summary>
        /// Saves the chart as an image, in the format of the extension the user picks.
        /// </summary>
        public void SaveCopyTraceImage()
        {
            // The dialog starts on the desktop with the default image name and filter. A null name
            // means nothing is saved.
            string fileName = Utility.GetFileOfTypeDialog(scopeGUIBrick.FunctionManager, kernel, new FileDialogSettings(
                FileDialogSettings._SaveFileDialog, Environment.GetFolderPath(Environment.SpecialFolder.Desktop), Resources.TraceImage_FileName, Resources.CopyTrace_Filter, false));
            if (fileName == null)
            {
                return;
            }
            ImageFormat format;
            // The extension is compared in lower case, so ".JPG" gives JPEG. Any other extension
            // or none, such as ".tiff", is saved as PNG.
            switch (Path.GetExtension(fileName).ToLowerInvariant())
            {
                case ".jpg":
                case ".jpeg":
                    format = ImageFormat.Jpeg;
                    break;
                case ".gif":
                    format = ImageFormat.Gif;
                    break;
                case ".bmp":
                    format = ImageFormat.Bmp;
                    break;
                default:
                    format = ImageFormat.Png;
                    break;
            }
            traceWidget.CopyTraceImage(fileName, format);
        }

        public void AddTraceComment()
        {
            traceWidget.AddTraceComment();
        }

        public void ToggleWidget(WidgetType widgetType)
        {
            WidgetBase widget = GetWidget<WidgetBase>(widgetType);
            if (widget != null)
            {
                // A null widget leaves nothing changed. This covers widgets not yet built and
                // types whose widget is not a WidgetBase.
                widget.IsVisible = !widget.IsVisible;
            }
        }

        #endregion

        /// <summary>
        /// Builds the widgets once both the kernel and the controller are known.
        /// </summary>
        private void Build()
        {
            // Once the controller is set, later property changes never build the widgets again.
            if (controller != null)
            {
                return;
            }
            kernel = GetPropertyValue(KERNEL_PROPERTY) as IKernel;
            ScopeController scopeController = GetPropertyValue(SCOPE_CONTROLLER_PROPERTY) as ScopeController;
            if (kernel == null || scopeController == null)
            {
                return;
            }
            controller = scopeController;
            // The first ScopeGUIBrick the kernel provides supplies the configuration.
            scopeGUIBrick = kernel.ElementsProvider.GetElements<ScopeGUIBrick>()[0];
            scopeConfiguration = scopeGUIBrick.ScopeConfiguration;

            channelWidget = new ChannelWidget(kernel);
            triggerWidget = new TriggerWidget(kernel);
            settingsWidget = new ParameterSettingsWidget(kernel);
            captureWidget = new CaptureWidget(kernel);
            traceWidget = new TraceWidget(kernel) { Dock = DockStyle.Fill };
            tools = new CommonControls.Tools { Dock = DockStyle.Top };
            traceWidget.Toolbar = tools;
            traceWidget.ColorManager = new TraceColorManager();

            TableLayoutPanel widgets = new TableLayoutPanel { Dock = DockStyle.Fill, ColumnCount = 1, RowCount = 4 };
            // The channels' list and sampling and the trigger's conditions need the most room.
            float[] heights = { 40, 30, 15, 15 };
            foreach (WidgetBase widget in new WidgetBase[] { channelWidget, triggerWidget, settingsWidget, captureWidget })
            {
                widget.Dock = DockStyle.Fill;
                // Controls.Count before the add indexes the heights, so the widgets in list order
                // get 40, 30, 15 and 15 percent.
                widgets.RowStyles.Add(new RowStyle(SizeType.Percent, heights[widgets.Controls.Count]));
                widgets.Controls.Add(widget);
            }
            // A fixed Panel1 keeps the left panel's width when the view is resized. Only the trace
            // side grows or shrinks.
            splitContainer = new SplitContainer { Dock = DockStyle.Fill, FixedPanel = FixedPanel.Panel1 };
            splitContainer.Panel1.Controls.Add(widgets);
            // The fill-docked trace is added before the top-docked toolbar, so it takes the room
            // left below the toolbar.
            splitContainer.Panel2.Controls.Add(traceWidget);
            splitContainer.Panel2.Controls.Add(tools);
            Controls.Add(splitContainer);

            // The chart reports each tool's enabled and checked state by name, and the toolbar
            // mirrors it.
            traceWidget.ScopeControl.ToolEnabledEvent += (sender, e) => tools.Enable(e.Name, e.Enabled);
            traceWidget.ScopeControl.ToolCheckedEvent += (sender, e) => tools.Check(e.Name, e.Checked);
            tools.ToolClicked += tools_ToolClicked;
            // Full screen switches the left panel between collapsed and shown.
            traceWidget.TraceFullScreenEvent += delegate { splitContainer.Panel1Collapsed = !splitContainer.Panel1Collapsed; };
            scopeConfiguration.Acquisition.RunChange += Acquisition_RunChange;

            // The view is registered with the controller before traces are added and preferences
            // applied.
            controller.View = this;
            // The configuration already links the channels to their traces: they are only shown.
            foreach (ChannelData channelLink in scopeConfiguration.ChannelLinkList)
            {
                if (channelLink.ChannelParamInfo != null)
                {
                    traceWidget.AddChannel(channelLink);
                }
            }
            ApplyCapabilities();
            ApplyUserPreference();
            // The split container has its size once the view is docked in its tab: the setting
            // panel's width is applied again then, and kept as the view grows.
            EventHandler sized = null;
            // The handler removes itself on its first run, so later resizes never reset a splitter
            // the user has moved.
            sized = delegate { splitContainer.SizeChanged -= sized; ApplyUserPreference(); };
            splitContainer.SizeChanged += sized;
            // The current run state is applied at once, because RunChange reports only later
            // changes.
            SetScopeState();
        }

        /// <summary>
        /// Links the channels in use to traces again and puts them on the chart, and applies the
        /// capabilities and the user's layout.
        /// </summary>
        private void ShowChannelTraces()
        {
            foreach (ChannelInfo channel in scopeConfiguration.ActiveScope.Channels)
            {
                if (channel.ChannelParamInfo != null)
                {
                    // Only channels with a parameter are linked to a trace, through the channel
                    // presenter.
                    channelWidget.Presenter.AddChannelInfoToTrace(channel);
                }
            }
            ApplyCapabilities();
            ApplyUserPreference();
        }

        private void tools_ToolClicked(object sender, ToolCheckedEventArgs e)
        {
            ScopeControl scopeControl = traceWidget.ScopeControl;
            // Tool names are string keys shared with the toolbar. An unknown name does nothing.
            switch (e.Name)
            {
                case "ZoomIn":
                    scopeControl.ZoomIn();
                    break;
                case "ZoomOut":
                    scopeControl.ZoomOut();
                    break;
                case "ZoomArea":
                    scopeControl.ZoomAreaChecked = e.Checked;
                    scopeControl.ZoomArea();
                    break;
                case "Pan":
                    scopeControl.PanChecked = e.Checked;
                    scopeControl.Pan(e.Checked);
                    break;
                case "AutoScale":
                    scopeControl.AutoScale();
                    break;
                case "Cursor":
                    scopeControl.ShowCursors(e.Checked);
                    break;
                case "Legend":
                    scopeControl.ShowLegendChecked = e.Checked;
                    scopeControl.ShowLegend(e.Checked);
                    break;
                case "SwitchFft":
                    // Checked switches the traces to FFT display and unchecked switches them back
                    // to time display.
                    channelWidget.Presenter.SetTraceDisplayMode(e.Checked ? TraceDisplayType.FFT : TraceDisplayType.Time);
                    break;
                case "CopyTrace":
                    SaveCopyTraceImage();
                    break;
                case "DeleteAllTrace":
                    traceWidget.DeleteAllTrace();
                    break;
            }
        }

        private void Acquisition_RunChange(object sender, EventArgs e)
        {
            if (InvokeRequired)
            {
                // RunChange may be raised on another thread, so the state update is posted to the
                // UI thread.
                BeginInvoke(new MethodInvoker(SetScopeState));
                return;
            }
            SetScopeState();
        }

        /// <summary>
        /// While an acquisition runs, the widgets lock what it uses.
        /// </summary>
        private void SetScopeState()
        {
            ScopeStates state = ScopeStates.None;
            if (scopeConfiguration.Acquisition.Run)
            {
                // A run on the fast scope gives Running and any other run gives Capturing. When
                // stopped the state is None. Only the trace, trigger and settings widgets receive
                // it.
                state = scopeConfiguration.ActiveScopeType == ScopeType.FastScope ? ScopeStates.Running : ScopeStates.Capturing;
            }
            traceWidget.ScopesStatusManagement = state;
            triggerWidget.ScopesStatusManagement = state;
            settingsWidget.ScopesStatusManagement = state;
        }

        private void ApplyCapabilities()
        {
            traceWidget.ForceTriggerSupported = controller.ForceTriggerSupported;
            traceWidget.SupportedRemainingRecordingTime = controller.SupportedRemainingRecordingTime;
            // This can only hide the capture widget. It stays visible only if it already was and
            // the controller supports capture.
            captureWidget.IsVisible = captureWidget.IsVisible && controller.CaptureSupported;
        }

        /// <summary>
        /// The widgets and the setting panel width saved with the opened configuration.
        /// </summary>
        private void ApplyUserPreference()
        {
            UserPreference userPreference = controller.UserPreferenceData;
            if (userPreference == null)
            {
                // Without a preference only the splitter is reset to the default. Widget
                // visibility is left as it is.
                splitContainer.SplitterDistance = DEFAULT_SETTING_PANEL_WIDTH;
                return;
            }
            channelWidget.IsVisible = userPreference.ChannelVisible;
            triggerWidget.IsVisible = userPreference.TriggerVisible;
            settingsWidget.IsVisible = userPreference.SettingsVisible;
            captureWidget.IsVisible = userPreference.CaptureVisible && controller.CaptureSupported;
            // A saved width below the floor is raised. A width of 200 becomes 350, while 500 is
            // kept.
            splitContainer.SplitterDistance = Math.Max(userPreference.SettingPanelWidth, DEFAULT_SETTING_PANEL_WIDTH);
        }

        private void ShowError(string message)
        {
            MsgConf messageBoxConfiguration = new MsgConf(MsgIco.Err, MsgStyle.Modal, MsgBt.OK, Resources.Message_Title_Error);
            // A modal error box with an OK button, shown through the dialog service with the
            // kernel.
            DialogService.DisplayMessageDialogBox(messageBoxConfiguration, kernel, new List<string> { message });
        }
    }
}
