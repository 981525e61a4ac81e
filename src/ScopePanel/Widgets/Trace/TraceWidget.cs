/*
 * Hosts the oscilloscope trace view: a toolbar of acquisition buttons above a ScopeControl that
 * draws channels and their traces. A TraceController presenter drives the widget through its view
 * methods, which add or remove channels, push trace data and set the sampling window. LoadData
 * binds the widget to an IScopeConfiguration, whose acquisition events update the button states,
 * the status text and the remaining-time bar, marshalled onto the UI thread. In keep trace mode
 * each new capture rotates the age of every channel's traces, and preparing an acquisition
 * reapplies the stored sampling values before the presenter starts it. Presenter, ColorManager and
 * Toolbar must be assigned, and LoadData called, before the members that use them run.
 */
namespace ScopePanel.Widgets.Trace 
{
	using System;
	using System.ComponentModel;
	using System.Windows.Forms;
	using System.Drawing;
	using System.Collections.Generic;
	using System.Diagnostics;
	using System.Reflection;
	using System.IO;
	using Syncfusion.Windows.Forms.Tools;
	using Oscilloscope.Graph;
	using Oscilloscope.Graph.Data;
	using Oscilloscope.Graph.Components;
	using Syncfusion.Windows.Forms;
	using ScopeGUI;
	using ScopeGUI.IView;
	using RENLAVO.FM;
	using ScopeGUI.Services;
	using ScopeGUI.Architecture.ScopeModel;
	using ScopePanel.Properties;
	using ScopePanel.CommonControls;
	using ScopeGUI.Controller;
	using ArchitectureLayer.Architecture;
	using GUILibraryInterfaces.Architecture;
	using ParametersManager;

	/// <summary>
	/// Trace Widget for displaying waveforms
	/// </summary>
	[ToolboxItem(false)]
	public sealed class TraceWidget : UserControl, ITraceView, IUICulture
	{
		#region Member variables

		/// <summary>
		/// Created in the constructor after InitializeComponent, because SetLanguage attaches its
		/// texts to the designer-built buttons.
		/// </summary>
		private readonly ToolTip toolTip;

		/// <summary>
		/// True until ManageKeepTrace has run once in keep trace mode; the KeepTrace setter sets it
		/// again so that the first capture after a toggle does not rotate trace ages.
		/// </summary>
		private bool firstRun = true;

		private bool forceTriggerSupported;

		/// <summary>
		/// Backing value for KeepTrace, mirrored into the button state and, once LoadData has run,
		/// into the scope configuration.
		/// </summary>
		private bool keepTrace;

		/// <summary>
		/// Progress value from 0 to 100 shown by pbRemainingTime; the property setter keeps it in
		/// that range.
		/// </summary>
		private int remainingRecordingTime;

		private bool remainingRecordingTimeVisible;

		private bool supportedRemainingRecordingTime;

		/// <summary>
		/// Link to the application kernel
		/// </summary>
		private readonly IKernel kernel;
        
		// Trace colors
		private TraceColorManager colorManager;

		// Sampling duration
		private double _samplingDuration;


		// Controllers
		private IScopeConfiguration scopeConfiguration;
		/// <summary>
		/// Current scope state, applied through the ScopesStatusManagement setter, which also
		/// drives the toolbar enabling.
		/// </summary>
		private ScopeStates scopesStatusManagement;
		/// <summary>
		/// State held before the latest ScopesStatusManagement assignment, used to detect leaving
		/// Capturing.
		/// </summary>
		private ScopeStates lastScopeState;

		// MainForm Controller
		private TraceController presenter;

		// Type of Display : XT or FFT
		private TraceDisplayType displayType;

		// Window Size
		private double _windowSize;

		#endregion Member variables

		#region Controls

		private GradientPanel pnlTraceToolbar;
		private Label lblRecordingStatus;
		private ToggleButton btnFullScreen;
		private ToggleButton btnShowGrid;
		private ToggleButton btnMultiView;
		private Button btnForceTrigger;
		private Button btnStopTrace;
		private Button btnStartTrace;
		private Panel pnlChart;
		private System.ComponentModel.IContainer components;
		private ScopeControl scopeControl;
		private ToggleButton btnKeepTrace;
		
		/// <summary>
		/// Lets SetForceTriggerVisible call itself on the UI thread through Invoke.
		/// </summary>
		private delegate void InvokeSetForceTriggerVisible(bool isVisible);
		private PSProgressBar pbRemainingTime;
		private Button btnHelp;
		
		/// <summary>
		/// Lets UpdateTrace re-enter itself on the UI thread through BeginInvoke.
		/// </summary>
		private delegate void InvokeUpdateTrace(string traceId, Dictionary<double, double> data);

		#endregion Controls

		#region Constructor
		/// <summary>
		/// Initializes a new instance of the <see cref="TraceWidget"/> class.
		/// </summary>
		public TraceWidget(IKernel kernel)
		{
			this.kernel = kernel;

			// Must run first, because every statement below uses the designer-built controls.
			InitializeComponent();

			toolTip = new ToolTip();

			// Needs both toolTip and the buttons, so it has to come after the two lines above.
			SetLanguage();

			// Selection, removal and comment requests from the chart are forwarded to the
			// presenter or handled here.
			scopeControl.TraceSelected += new EventHandler<TraceEventArgs>(scopeTrace_TraceSelected);
			scopeControl.TraceRemoved += new EventHandler<TraceEventArgs>(scopeTrace_TraceRemoved);
            scopeControl.TraceCommentAdd += new EventHandler<TraceEventArgs>(scopeTrace_TraceCommentAdd);
			// The designer leaves grid lines off, so they are switched on here and the toggle
			// button is checked to match.
			scopeControl.ShowGridlines = true;
			btnShowGrid.Checked = true;

		}
		#endregion Constructor

		#region Properties
		/// <summary>
		/// Trace rendering area
		/// </summary>
		public ScopeControl ScopeControl
		{
			get
			{
				return scopeControl;
			}
		}

		
		/// <summary>
		/// Opens the comment dialog for the trace that the chart names by Id, searching
		/// TraceDataList and stopping at the first match. The dialog result is an array whose first
		/// element is itself an array holding a status string and the new comment text. A null
		/// result means the dialog is not registered, and an error box is shown instead.
		/// </summary>
		void scopeTrace_TraceCommentAdd(object sender, TraceEventArgs args)
		{
			

            foreach (TraceData traceData in scopeConfiguration.TraceDataList)
            {
                if (traceData.Id.Equals(args.TraceId))
                {
                    // The current comment is passed in so that the dialog starts from the existing
                    // text.
                    object[] resultDialogs = DialogService.ShowDialog("AddTraceComment", kernel, new object[] { traceData.Comments });

                    if (resultDialogs == null)
                    {
                        List<string> stringList = new List<string>();
                        stringList.Add(string.Format(Resources.Exception_DialogPanelNotDefined, "AddTraceComment"));
                        MsgConf msgBoxConfig = new MsgConf(MsgIco.Hand, MsgStyle.Flat, MsgBt.OK, Resources.Message_Title_Error);
                        DialogService.DisplayMessageDialogBox(msgBoxConfig, kernel, stringList);
                        return;
                    }

                    // A first element that is not an object array leaves the comment unchanged.
                    object[] resultDialog = resultDialogs[0] as object[];

                    if (resultDialog == null)
                    {
                        break;
                    }

                    if (resultDialog.Length > 0)
                    {
                        string result = resultDialog[0] as string;

                        // Only an "OK" status stores resultDialog[1] as the trace's new comment;
                        // any other status keeps the old one.
                        if (result.Equals("OK"))
                        {
                            traceData.Comments = resultDialog[1] as string;
                        }
                    }

                    break;
                }

            }
		}

		/// <summary>
		/// Color trace control
		/// </summary>

		private Color color = SystemColors.ButtonShadow;
		[Browsable(true)]
		public Color BorderColor
		{
			get
			{
				return color;
			}

			set
			{
				color = value;
				// Queues a repaint so that the new border colour can be drawn.
				Invalidate(Bounds);
			}
		}

		/// <summary>
		/// TracePresenter
		/// </summary>
		public TraceController Presenter
		{
			set
			{
				presenter = value;
				// Links the presenter back to this widget, so the presenter can call the view
				// methods below.
				presenter.View = this;
			}
		}

		/// <summary>
		/// Source of free colours for traces added through AddChannel(TraceData);
		/// RemoveChannel(string) hands them back.
		/// </summary>
		public TraceColorManager ColorManager
		{
			set
			{
				colorManager = value;
			}
		}

		public TraceDisplayType DisplayType
		{
		  get
		  {
			  return displayType;
		  }
		  
		  set
		  {
			// Only a real change is applied, so that assigning the same type does not touch the
			// chart or the toolbar.
			if (displayType != value)
			{
				displayType = value;			
				scopeControl.DisplayType = displayType;
				
				// Keeps the toolbar's FFT switch in step with the display type. Leaving FFT
				// unchecks it and entering FFT checks it; Toolbar must be set before this runs.
				if (displayType != TraceDisplayType.FFT && Toolbar.SwitchFftChecked)
				{
					Toolbar.SwitchFftChecked = false;
				}
				else if (displayType == TraceDisplayType.FFT)
				{
					Toolbar.SwitchFftChecked = true;
				}
			}
		  }
		}
		public Tools Toolbar { get; set; }
		#endregion Properties

		#region ITracePlotterView Members


		/// <summary>
		/// Adds a configured channel together with its active trace. The axis label falls back to a
		/// single space when empty, and the trace name falls back to the parameter Id when its
		/// caption is empty. The trace starts as NEW; its points are loaded after AddTrace, and
		/// then the chart is refreshed and autoscaled.
		/// </summary>
		public void AddChannel(ChannelData channelData)
		{
			string axisLabelY = " ";
			if (!string.IsNullOrEmpty(channelData.ActiveTraceData.AxisLabelY))
				axisLabelY = channelData.ActiveTraceData.AxisLabelY;

			string traceName = channelData.ChannelParamInfo.ParameterCaption(0);
			if (string.IsNullOrEmpty(traceName))
				traceName = channelData.ChannelParamInfo.Id;

			ChannelGraphInfo channelGraph = new ChannelGraphInfo(channelData.Id, traceName, 
				channelData.ActiveTraceData.AxisLabelX, axisLabelY, channelData.ChannelParamInfo.ChannelColor, channelData.ChannelParamInfo.ChannelEnabled);
			channelGraph.DeviceName = channelData.ChannelParamInfo.DeviceName;
			channelGraph.ParameterPath = channelData.ChannelParamInfo.Path;

			channelGraph.ShowGridLines = scopeControl.ShowGridlines;

			scopeControl.AddChannel(channelGraph);
			TraceGraphInfo trace = new TraceGraphInfo(channelData.ActiveTraceData.Id, channelData.Id, TraceAge.NEW,
				channelData.ActiveTraceData.Type);

			scopeControl.AddTrace(trace, channelData.Id);
			trace.AddTracePoints(channelData.ActiveTraceData.Data);
			
			scopeControl.RefreshScopeControl();
			scopeControl.AutoScale();

            // Keeps the chart's axis unit in step with later unit changes of this channel's
            // parameter.
            channelData.ChannelParamInfo.UnitChanged += new EventHandler<UnitChangedEventArgs>(ChannelParamInfo_UnitChanged);

		}

        void ChannelParamInfo_UnitChanged(object sender, UnitChangedEventArgs e)
        {
            // The chart finds the channel by device name and parameter path.
            scopeControl.UpdateUnit(e.DeviceName, e.Path, e.Unit);
        }
        

		/// <summary>
		/// Adds a trace that has no configured channel, using the trace Id as both channel Id and
		/// trace Id. The colour is taken from the colour manager and marked used;
		/// RemoveChannel(string) releases it again. The name falls back to ParameterId when Name is
		/// empty.
		/// </summary>
		public void AddChannel(TraceData traceData)
		{
			string axisLabelY = " ";
			if (!string.IsNullOrEmpty(traceData.AxisLabelY))
				axisLabelY = traceData.AxisLabelY;

			Color color = colorManager.GetUnUsedColor();
			colorManager.SetColorAsUsed(color);

			string traceName = string.IsNullOrEmpty(traceData.Name) ? traceData.ParameterId : traceData.Name;
			ChannelGraphInfo channelGraph = new ChannelGraphInfo(traceData.Id, traceName, traceData.AxisLabelX, axisLabelY, color);

			channelGraph.ShowGridLines = scopeControl.ShowGridlines;

			scopeControl.AddChannel(channelGraph);
			TraceGraphInfo trace = new TraceGraphInfo(traceData.Id, traceData.Id, TraceAge.NEW,
				traceData.Type);

			scopeControl.AddTrace(trace, traceData.Id);
			trace.AddTracePoints(traceData.Data);

			scopeControl.RefreshScopeControl();
			AutoScale();

		}

		public void ClearDataPoints()
		{
			scopeControl.ClearDataPoints();
		}

		/// <summary>
		/// The presenter removes the traces, the keep trace cursor is reset so the next capture
		/// starts again, and the chart is redrawn.
		/// </summary>
		public void DeleteAllTrace()
		{
			presenter.DeleteAllTrace();
			scopeConfiguration.ResetNextActiveTrace();
			scopeControl.RefreshScopeControl();
		}
		public void ClearTraceHMI()
		{
			scopeControl.ClearTraceHMI();
		}
		public void ClearDataPoints(string traceId)
		{
			scopeControl.ClearDataPoints(traceId);
		}

		/// <summary>
		/// The duration is stored as well, so that the multi-view toggle and
		/// PrepareScopeDataAcquisition can apply it again later.
		/// </summary>
		public void SetTraceSampling(double samplingDuration)
		{
			_samplingDuration = samplingDuration; 
			scopeControl.SetTraceSampling(samplingDuration);
		}


		/// <summary>
		/// Verify if there is no empty space in the keep trace check that mean when there is an empty trace
		/// the system can launch an XT transient.
		/// </summary>
		/// <returns></returns>
		private bool IsTracePresentInKeepTrace()
		{
			
			bool bTracePresentInKeepTrace = false;

			// Only channels that carry parameter info can match a link, so the others are filtered
			// out once, before the loop.
			List<ChannelInfo> channelList = scopeConfiguration.ActiveScope.Channels.FindAll(delegate(ChannelInfo c) { return c.ChannelParamInfo != null ? true : false; });

			//find if the trace is already selected by the user
			for (int channelIdx = 0; channelIdx < scopeConfiguration.ChannelLinkList.Count; channelIdx++)
			{

				if (scopeConfiguration.ChannelLinkList[channelIdx].ChannelParamInfo != null)
				{
					ChannelInfo channelCompared = channelList.Find(delegate(ChannelInfo c)
					{
						return c.DeviceName == scopeConfiguration.ChannelLinkList[channelIdx].ChannelParamInfo.DeviceName &&
                                c.ParameterPath == scopeConfiguration.ChannelLinkList[channelIdx].ChannelParamInfo.Path;
					});

					if (channelCompared != null)
					{
						for (int trace = 0; trace <  scopeConfiguration.ChannelLinkList[channelIdx].Traces.Count; trace++)
						{
							if (scopeConfiguration.ChannelLinkList[channelIdx].Traces[trace] != null && scopeConfiguration.ChannelLinkList[channelIdx].Traces[0].Data.Count != 0)
							{
								bTracePresentInKeepTrace = true;
								break;
							}
						}

						//a trace on keeptrace with a data set have beeing found, that enough.
						if (bTracePresentInKeepTrace == true)
						{
							break;
						}
					}
				}
			}

			return bTracePresentInKeepTrace;
		}
		/// <summary>
		/// Derives the sampling duration from the active scope and stores it without passing it to
		/// the chart. A Duration of -1 selects 50 times the sampling Rate instead; for example, a
		/// Rate of 2 gives 100, which becomes 0.1 after the division below.
		/// </summary>
		private void SetTraceSampling()
		{
			
			double samplingDuration;
			if (scopeConfiguration.ActiveScope.Sampling.Duration == -1d)
			{
				samplingDuration = 50 * scopeConfiguration.ActiveScope.Sampling.Rate;
			}
			else
			{
				samplingDuration = scopeConfiguration.ActiveScope.Sampling.Duration;
			}

			//convert to ms
			samplingDuration = samplingDuration / 1000;
			_samplingDuration = samplingDuration; 
		}

		/// <summary>
		/// Stores both values for the slow scope path of PrepareScopeDataAcquisition and applies
		/// them to the chart.
		/// </summary>
		public void SetTraceSamplingWindow(double windowSize, double duration)
		{
			_windowSize = windowSize;
			_samplingDuration = duration; 
			scopeControl.SetTraceSamplingWindow(windowSize, duration);
		}

		public void SetTraceDelay(double tDelay)
		{
			scopeControl.SetTraceDelay(tDelay);
		}


		public void AutoScale()
		{
			scopeControl.AutoScale();
		}

		/// <summary>
		/// With keep trace on, every trace of the channel is re-added with its list position cast
		/// to TraceAge as its age, so positions 0, 1, 2 map to the first three enum values, and
		/// then the legends are refreshed. With keep trace off, every non-null trace except the
		/// active one is removed; ActiveTrace is 1-based here, so ActiveTrace 2 with four traces
		/// removes the first, third and fourth.
		/// </summary>
		public void UpdateChannel(ChannelData channelData, bool keepTraceActive)
		{
			if (keepTraceActive)
			{
				int age = 0;
				TraceGraphInfo traceGraph;

				foreach (TraceData traceData in channelData.Traces)
				{

					traceGraph = new TraceGraphInfo(traceData.Id, channelData.Id, (TraceAge)age,
						traceData.Type);

					traceGraph.AddTracePoints(traceData.Data);
					
					scopeControl.AddTrace(traceGraph, channelData.Id);
					age++;
				}

				scopeControl.UpdateLegends();
			}
			else
			{
				// remove all unused trace
				int traceIndex = 1;
				foreach (TraceData traceData in channelData.Traces)
				{
					if (channelData.ActiveTrace != traceIndex)
					{
						if (traceData != null)
							scopeControl.RemoveTrace(traceData.Id);
					}

					traceIndex++;
				}

				scopeControl.RefreshScopeControl();
			}
		}

		public void RemoveChannel(ChannelData channelData)
		{

			scopeControl.RemoveChannel(channelData.Id);
		}

		/// <summary>
		/// Looks up the channel before removing it, so that its colour can be returned to the
		/// colour manager for reuse.
		/// </summary>
		public void RemoveChannel(string traceId)
		{
			TraceGraphInfo trace = null;
			ChannelGraphInfo channel = null;

			scopeControl.GetChannelAndTraceByTraceId(out trace, out channel, traceId);

			if (channel != null)
			{
				colorManager.SetColorAsUnUsed(channel.Color);
			}
			
			scopeControl.RemoveChannel(traceId);
		}

		public void ChangeTraceColor(string channelId, Color channelColor)
		{
			scopeControl.SetChannelColor(channelId, channelColor);
		}

		public void ShowTrace(string channelId, bool showTrace)
		{
			scopeControl.SetChannelVisibility(channelId, showTrace);
		}

		/// <summary>
		/// Data can arrive from an acquisition thread, so the call re-posts itself to the UI thread
		/// without blocking the caller. Fast scopes replace the data and autoscale; slow scopes use
		/// the chart's UpdateTrace. Any other scope type is ignored.
		/// </summary>
		public void UpdateTrace(string traceId, Dictionary<double, double> data)
		{
			if (this.InvokeRequired)
			{
				InvokeUpdateTrace invokeUpdateTrace = new InvokeUpdateTrace(UpdateTrace);
				this.BeginInvoke(invokeUpdateTrace, new object[] { traceId, data});
				return;
			}
			
			if (scopeConfiguration.ActiveScopeType == ScopeType.FastScope)
			{
				UpdateTraceData(traceId, data);
			}
			else if (scopeConfiguration.ActiveScopeType == ScopeType.SlowScope)
			{
				UpdateTrace1(traceId, data);
			}
		  
		}
		public void UpdateTrace1(string traceId, Dictionary<double, double> data)
		{	
			scopeControl.UpdateTrace(traceId, data);
			scopeControl.UpdateLegends();
		}

		/// <summary>
		/// Autoscaling after each update applies only to fast scopes; the slow scope autoscales
		/// once when capturing ends, in ScopesStatusManagement.
		/// </summary>
		public void UpdateTraceData(string traceId, Dictionary<double, double> data)
		{
			scopeControl.UpdateTraceData(traceId, data);
			scopeControl.UpdateLegends();

			if (scopeConfiguration.ActiveScopeType == ScopeType.FastScope)
				scopeControl.AutoScale();
		}

		public void BeginUpdate()
		{
			scopeControl.BeginUpdate();
		}

		public void EndUpdate()
		{
			scopeControl.EndUpdate();
		}

		public void ChangeTraceSelection(string channelId, bool isSelected)
		{
			scopeControl.SelectChannel(channelId);
		}

		/// <summary>
		/// Load data and bind it to the different controls
		/// </summary>
		public void LoadData(IScopeConfiguration iScopeConfiguration)
		{
			scopeConfiguration = iScopeConfiguration;

			scopeConfiguration.Acquisition.RemainingTimeChange += new EventHandler(Acquisition_RemainingTimeChange);
			scopeConfiguration.Acquisition.RunChange += new EventHandler(Acquisition_RunChange);
			scopeConfiguration.Acquisition.StartEnableChange += new EventHandler(Acquisition_StartEnableChange);
			scopeConfiguration.Acquisition.StatusChange += new EventHandler(Acquisition_StatusChange);
			scopeConfiguration.Acquisition.StopEnableChange += new EventHandler(Acquisition_StopEnableChange);
          
			StartEnable = scopeConfiguration.Acquisition.StartEnable;
			StopEnable = scopeConfiguration.Acquisition.StopEnable;
			btnKeepTrace.Enabled = scopeConfiguration.Acquisition.StartEnable;

			lblRecordingStatus.Text = scopeConfiguration.Acquisition.Status;

			// Start prepares the acquisition here, and each new capture with keep trace moves on to the next trace.
			ScopeGUI.Architecture.IScopeServices scopeServices = kernel.ElementsProvider.GetElements<ScopeGUIBrick>()[0].ServicesManager.GetService<ScopeGUI.Architecture.IScopeServices>();
			EventHandler<ScopeGUI.Architecture.PrepareToExecuteEventArgs> prepare = delegate { PrepareScopeDataAcquisition(); };
			EventHandler<ScopeGUI.Architecture.ScopeStateEnableEventArgs> keepTrace = delegate { ManageKeepTrace(); };
			scopeServices.PrepareToExecute += prepare;
			scopeServices.ProcessKeepTrace += keepTrace;
			// The two anonymous handlers are kept in locals so that they can be detached when the
			// widget is disposed; otherwise the service would keep calling a disposed control.
			Disposed += delegate { scopeServices.PrepareToExecute -= prepare; scopeServices.ProcessKeepTrace -= keepTrace; };
		}

		/// <summary>
		/// Like the other acquisition handlers below, this one ignores senders that are not a
		/// ScopeAcquisition. Off the UI thread it posts the update through BeginInvoke and returns,
		/// so the control is only touched on its own thread.
		/// </summary>
		private void Acquisition_StopEnableChange(object sender, EventArgs e)
		{

			MethodInvoker method = null;

			ScopeAcquisition scopeAcquisition = sender as ScopeAcquisition;

			if (scopeAcquisition != null)
			{
				if (this.InvokeRequired)
				{
					if (method == null)
					{
						method = delegate
						{
							StopEnable = scopeAcquisition.StopEnable;
						};
					}

					this.BeginInvoke(method);

					return;
				}

				StopEnable = scopeAcquisition.StopEnable;
			}
		}

		private void Acquisition_StatusChange(object sender, EventArgs e)
		{

			MethodInvoker method = null;

			ScopeAcquisition scopeAcquisition = sender as ScopeAcquisition;

			if (scopeAcquisition != null)
			{
				if (this.InvokeRequired)
				{
					if (method == null)
					{
						method = delegate
						{
							AcquisitionStatus = scopeAcquisition.Status;
						};
					}

					this.BeginInvoke(method);

					return;
				}


				AcquisitionStatus = scopeAcquisition.Status;
			}
		}
       
		private void Acquisition_StartEnableChange(object sender, EventArgs e)
		{

			MethodInvoker method = null;

			ScopeAcquisition scopeAcquisition = sender as ScopeAcquisition;


			if (scopeAcquisition != null)
			{
				if (this.InvokeRequired)
				{
					if (method == null)
					{
						method = delegate
						{
							StartEnable = scopeAcquisition.StartEnable;
						};
					}

					this.BeginInvoke(method);

					return;
				}

				StartEnable = scopeAcquisition.StartEnable;
			}
		}

		/// <summary>
		/// A running acquisition disables Start and a stopped one enables it.
		/// </summary>
		private void Acquisition_RunChange(object sender, EventArgs e)
		{

			MethodInvoker method = null;

			ScopeAcquisition scopeAcquisition = sender as ScopeAcquisition;

			if (scopeAcquisition != null)
			{
				if (this.InvokeRequired)
				{
					if (method == null)
					{
						method = delegate
						{
							StartEnable = !scopeAcquisition.Run;
						};
					}

					this.BeginInvoke(method);

					return;
				}

				StartEnable = !scopeAcquisition.Run;
			}

		}
		/// <summary>
		/// Copies the acquisition's remaining time into the progress bar, truncated to an int.
		/// </summary>
		private void Acquisition_RemainingTimeChange(object sender, EventArgs e)
		{
			MethodInvoker method = null;

			ScopeAcquisition scopeAcquisition = sender as ScopeAcquisition;

			if (scopeAcquisition != null)
			{
				if (this.InvokeRequired)
				{
					if (method == null)
					{
						method = delegate
						{
							// A reading of 100 while the bar shows 0 keeps the bar at 0; for
							// example, 0 then 100 stays 0, while 40 then 100 shows 100.
							RemainingRecordingTime = (RemainingRecordingTime == 0 && (int)scopeAcquisition.RemainingTime == 100) ? 0 : (int)scopeAcquisition.RemainingTime;
						};
					}

					this.BeginInvoke(method);

					return;
				}
                
				// Same rule as in the posted delegate above, applied directly when already on the
				// UI thread.
				RemainingRecordingTime = (RemainingRecordingTime == 0 && (int)scopeAcquisition.RemainingTime == 100) ? 0 : (int)scopeAcquisition.RemainingTime;
			}
		}
		#endregion ITracePlotterView Members

		#region IDisplayLanguageService Members

		/// <summary>
		/// Set language labels for the User Interface. 
		/// </summary>
		private void SetLanguage()
		{
			toolTip.SetToolTip(btnKeepTrace, Resources.Tooltip_Command_Trace_KeeTrace);
			toolTip.SetToolTip(btnFullScreen, Resources.Tooltip_Command_Trace_ToggleFullScreen);
			toolTip.SetToolTip(btnShowGrid, Resources.Tooltip_Command_Trace_ToggleGridLine);
			toolTip.SetToolTip(btnMultiView, Resources.Tooltip_Command_Trace_ToggleMultiView);
			toolTip.SetToolTip(btnStartTrace, Resources.Tooltip_Command_Trace_StartTrace);
			toolTip.SetToolTip(btnStopTrace, Resources.Tooltip_Command_Trace_StopTrace);
			toolTip.SetToolTip(btnForceTrigger, Resources.Tooltip_Command_Trace_ForceTrigger);
			toolTip.SetToolTip(lblRecordingStatus, Resources.Tooltip_Command_TraceRecordingStatus);
			toolTip.SetToolTip(pbRemainingTime, Resources.Tooltip_Command_Trace_RemainingTimeStatus);
		}

		#endregion

		#region IEvent handlers
		/// <summary>
		/// Whatever the loop finds, the deletion is always passed on to the presenter by trace Id.
		/// </summary>
		private void scopeTrace_TraceRemoved(object sender, TraceEventArgs args)
		{
			if (KeepTrace)
			{
				for (int idx = 0; idx < scopeConfiguration.ChannelLinkList.Count; idx++)
				{
					if ((scopeConfiguration.ChannelLinkList[idx].ActiveTrace > 0) && (scopeConfiguration.ChannelLinkList[idx].Traces[0].Id == args.TraceId))
					{
						break;
					}
				}
			}


			presenter.TraceDeleted(args.TraceId);
		}


		private void ShowWarning()
		{
			List<string> strList           = new List<string>();

			strList.Add(Resources.CANNOT_DELETE_PRIMARY_TRACE); // Insert the composed string
			MsgConf msgBoxConfig           = new MsgConf(MsgIco.Exclamation, MsgStyle.Flat, MsgBt.OK, Resources.CANNOT_DELETE_PRIMARY_TRACE_TITLE);

			DialogService.DisplayMessageDialogBox(msgBoxConfig, kernel, strList);
		}

		#endregion

		#region Control event handlers
		/// <summary>
		/// The chart reports both channel and trace, and the presenter decides how the selection
		/// affects the model.
		/// </summary>
		private void scopeTrace_TraceSelected(object sender, TraceEventArgs args)
		{
			presenter.SelectTrace(args.ChannelId, args.TraceId);
		}
		#endregion

		#region Overrides
		/// <summary>
		/// Override paint
		/// </summary>
		protected override void OnPaint(PaintEventArgs e)
		{
			base.OnPaint(e);

			// Draw a gray rounded border outside design mode
			if (!DesignMode)
			{
				// Width and height are reduced by one so that the right and bottom edges of the
				// border fall inside the client area.
				DrawRoundRect(e.Graphics, new Pen(Color.Gray, 1), 0, 0, (Width -1), (Height - 1), 5);
			}
		}

		#endregion

		#region DrawRoundRect

		/// <summary>
		/// Builds a closed path of four straight edges joined by quarter arcs of the given radius,
		/// going clockwise from the top edge. Arcs start at 270, 0, 90 and 180 degrees for the
		/// top-right, bottom-right, bottom-left and top-left corners, each sweeping 90 degrees
		/// inside a square twice the radius wide.
		/// </summary>
		private void DrawRoundRect(Graphics g, Pen p, float x, float y, float width, float height, float radius)
		{
			System.Drawing.Drawing2D.GraphicsPath gp = new System.Drawing.Drawing2D.GraphicsPath();

			gp.AddLine(x + radius, y, x + width - (radius * 2), y);

			gp.AddArc(x + width - (radius * 2), y, radius * 2, radius * 2, 270, 90);
			gp.AddLine(x + width, y + radius, x + width, y + height - (radius * 2));

			gp.AddArc(x + width - (radius * 2), y + height - (radius * 2), radius * 2, radius * 2, 0, 90);
			gp.AddLine(x + width - (radius * 2), y + height, x + radius, y + height);

			gp.AddArc(x, y + height - (radius * 2), radius * 2, radius * 2, 90, 90);
			gp.AddLine(x, y + height - (radius * 2), x, y + radius);

			gp.AddArc(x, y, radius * 2, radius * 2, 180, 90);
			gp.CloseFigure();

			g.DrawPath(p, gp);
			// The path owns GDI+ resources, so it is disposed as soon as it has been drawn.
			gp.Dispose();
		}
		#endregion

		#region Events

		private void btnShowGrid_Click(object sender, EventArgs e)
		{
			scopeControl.ShowGridlines = !scopeControl.ShowGridlines;
		}

		/// <summary>
		/// The four buttons are disabled while the chart switches layout and are then restored to
		/// their earlier states rather than to enabled, so buttons that were off stay off.
		/// </summary>
		private void btnMultiView_Click(object sender, EventArgs e)
		{
			bool multiViewEnabled = btnMultiView.Enabled;
			bool keepTraceStatus = btnKeepTrace.Enabled;
			bool fullScreenEnabled = btnFullScreen.Enabled;
			bool buttonShowGridEnabled = btnShowGrid.Enabled;

			btnMultiView.Enabled = false;
			btnKeepTrace.Enabled = false;
			btnFullScreen.Enabled = false;
			btnShowGrid.Enabled = false;

			scopeControl.AllowMultiview = !scopeControl.AllowMultiview;

			if (scopeConfiguration.ActiveScopeType == ScopeType.FastScope)
			{
				// Fast scopes reapply the stored sampling duration so that the new layout gets the
				// same time axis.
				scopeControl.SetTraceSampling(_samplingDuration);
			}
			btnMultiView.Enabled = multiViewEnabled;
			btnKeepTrace.Enabled = keepTraceStatus;
			btnFullScreen.Enabled = fullScreenEnabled;
			btnShowGrid.Enabled = buttonShowGridEnabled;
		}

		private void btnFullScreen_Click(object sender, EventArgs e)
		{
			TraceFullScreenEvent(this, EventArgs.Empty);
		}

		private void btnForceTrigger_Click(object sender, EventArgs e)
		{
			presenter.ForceTrigger();
		}

		private void btnStopTrace_Click(object sender, EventArgs e)
		{
			presenter.StopDataAcquisition();
		}

		private void btnStartTrace_Click(object sender, EventArgs e)
		{
			// Only asks the presenter to prepare the start; the chart setup happens in
			// PrepareScopeDataAcquisition, which runs from the PrepareToExecute event hooked in
			// LoadData.
			presenter.PrepareStartDataAcquisition();
		}

		/// <summary>
		/// Applies the stored sampling values to the chart for the active scope type and then
		/// starts the acquisition. Fast scopes get the duration, and slow scopes get the window
		/// size and duration set earlier by SetTraceSamplingWindow. Outside keep trace mode
		/// ResetActiveTraces runs first.
		/// </summary>
		public void PrepareScopeDataAcquisition()
		{
			if (scopeConfiguration.KeepTrace)
			{
				if (presenter.ScopeConfiguration.ActiveScopeType == ScopeType.FastScope)
				{
					scopeControl.SetTraceSampling(_samplingDuration);
				}
				else if (presenter.ScopeConfiguration.ActiveScopeType == ScopeType.SlowScope)
				{
					scopeControl.SetTraceSamplingWindow(_windowSize, _samplingDuration);
				}
			}
			else
			{
				ResetActiveTraces();

				if (presenter.ScopeConfiguration.ActiveScopeType == ScopeType.FastScope)
				{
					scopeControl.SetTraceSampling(_samplingDuration);
				}
				else if (presenter.ScopeConfiguration.ActiveScopeType == ScopeType.SlowScope)
				{
					scopeControl.SetTraceSamplingWindow(_windowSize, _samplingDuration);
				}
			}

			presenter.StartDataAcquisition();

		}

		/// <summary>
		/// Runs on each keep trace step from the scope services. Does nothing when keep trace is
		/// off. On the first call after KeepTrace is set it only clears firstRun; on later calls
		/// every channel with parameter info moves its active trace forward by one. In every case
		/// the configuration's next active trace is advanced.
		/// </summary>
		public void ManageKeepTrace()
		{
			// Rotate the trace ages when keep trace mode is active
			if (scopeConfiguration.KeepTrace)
			{
				scopeConfiguration.ActiveScope.SettingsData.UpdateParameterSettingsModel();

				if (!firstRun)
				{
					foreach (ChannelData channel in scopeConfiguration.ChannelLinkList)
					{
						if (channel.ChannelParamInfo != null)
						{
							int lastActiveTrace = channel.ActiveTrace;
							channel.ActiveTrace++;

							// Tells the chart which trace slot went from active to the new active
							// one before the individual ages are set below.
							scopeControl.UpdateTraceAge(channel.Id, lastActiveTrace, channel.ActiveTrace);				

							
							// An exception here, such as from a channel with fewer than four
							// traces, is caught and ignored, so the remaining channels are still
							// processed.
							try
							{
							// The trace at position ActiveTrace - 1 becomes NEW, and ages then run
							// OLD2, OLD1, OLD over the following positions, wrapping round the
							// four slots. For example, ActiveTrace 3 marks trace 2 NEW, trace 3
							// OLD2, trace 0 OLD1 and trace 1 OLD. Values without a case leave the
							// ages as they are.
							switch(channel.ActiveTrace)
							{
								case 1: 
									scopeControl.UpdateTraceAge(channel.Id, channel.Traces[0].Id, TraceAge.NEW);
									scopeControl.UpdateTraceAge(channel.Id, channel.Traces[1].Id, TraceAge.OLD2);
									scopeControl.UpdateTraceAge(channel.Id, channel.Traces[2].Id, TraceAge.OLD1);
									scopeControl.UpdateTraceAge(channel.Id, channel.Traces[3].Id, TraceAge.OLD);
								break;

								case 2: 
									scopeControl.UpdateTraceAge(channel.Id, channel.Traces[0].Id, TraceAge.OLD);
									scopeControl.UpdateTraceAge(channel.Id, channel.Traces[1].Id, TraceAge.NEW);
									scopeControl.UpdateTraceAge(channel.Id, channel.Traces[2].Id, TraceAge.OLD2);
									scopeControl.UpdateTraceAge(channel.Id, channel.Traces[3].Id, TraceAge.OLD1);
								break;

								case 3: 
									scopeControl.UpdateTraceAge(channel.Id, channel.Traces[0].Id, TraceAge.OLD1);
									scopeControl.UpdateTraceAge(channel.Id, channel.Traces[1].Id, TraceAge.OLD);
									scopeControl.UpdateTraceAge(channel.Id, channel.Traces[2].Id, TraceAge.NEW);
									scopeControl.UpdateTraceAge(channel.Id, channel.Traces[3].Id, TraceAge.OLD2);
								break;

								case 4: 
									scopeControl.UpdateTraceAge(channel.Id, channel.Traces[0].Id, TraceAge.OLD2);
									scopeControl.UpdateTraceAge(channel.Id, channel.Traces[1].Id, TraceAge.OLD1);
									scopeControl.UpdateTraceAge(channel.Id, channel.Traces[2].Id, TraceAge.OLD);
									scopeControl.UpdateTraceAge(channel.Id, channel.Traces[3].Id, TraceAge.NEW);
								break;
							}
							}
							catch (Exception)
							{
							}
						}
					}
				}
				else
				{
					firstRun = false;
				}
                
				scopeConfiguration.IncrementNextActiveTrace();
			}
		}

		private void ResetActiveTraces()
		{
			foreach (ChannelData channel in scopeConfiguration.ChannelLinkList)
			{
				if (channel.ChannelParamInfo != null)
				{
				}
			}
		}

		/// <summary>
		/// Clears the chart's fifth-trace flag and resets the channel's trace age from 0 to 1
		/// through the chart.
		/// </summary>
		public void ResetTraceAge(ChannelData channelData)
		{
			scopeControl.FifthTraceReached = false;
			scopeControl.UpdateTraceAge(channelData.Id, 0, 1);
		}

		/// <summary>
		/// The chart writes its current image to the file in the given format.
		/// </summary>
		internal void CopyTraceImage(string fileName, System.Drawing.Imaging.ImageFormat imgFormat)
		{
			scopeControl.SaveTraceImage(fileName, imgFormat);
		}

		private void btnKeepTrace_Click(object sender, EventArgs e)
		{
			KeepTrace = !KeepTrace;
		}
		#endregion
    
		#region ITraceView Members

		public bool TraceFullScreenEnabled
		{
			get
			{
				return true;
			}
		}

		public string AcquisitionStatus
		{
			get
			{
				return lblRecordingStatus.Text;
			}
			set
			{
				lblRecordingStatus.Text = value;

			}
		}

		/// <summary>
		/// Reads and writes the Start button's enabled state directly, so callers must be on the UI
		/// thread; the acquisition handlers marshal before setting it.
		/// </summary>
		public bool StartEnable
		{

			get
			{
				return btnStartTrace.Enabled;
			}
			set
			{

				  btnStartTrace.Enabled = value;

			}
		}

		public bool StopEnable
		{

			get
			{
				return btnStopTrace.Enabled;
			}
			set
			{
				btnStopTrace.Enabled = value;

			}
		}

		public bool ForceTriggerStartEnable
		{
			get
			{
				return btnForceTrigger.Enabled;
			}
			set
			{
				btnForceTrigger.Enabled = value;                
			}
		}

		/// <summary>
		/// Sets the Force Trigger button's visibility directly, without the thread marshalling that
		/// ForceTriggerSupported performs.
		/// </summary>
		public bool IsForceTriggerSupported
		{
		  get 
		  {
			return btnForceTrigger.Visible;
		  }
		  set
		  {
			  btnForceTrigger.Visible = value;
		  }
		}

		/// <summary>
		/// Values outside 0 to 100 are ignored, which keeps them within the bar's Minimum and
		/// Maximum. An unchanged value also skips the redraw.
		/// </summary>
		public int RemainingRecordingTime
		{
			get
			{
				return this.remainingRecordingTime;
			}
			set
			{
				if (value >= 0 && value <= 100)
				{
					if (this.remainingRecordingTime != value )
					{
						this.remainingRecordingTime = value;

						pbRemainingTime.Value = this.remainingRecordingTime;
						// Redraws straight away instead of waiting for the next paint message.
						pbRemainingTime.Refresh();
					}
				}
			}
		}

		public bool RemainingRecordingTimeVisible
		{
			get
			{
				return this.remainingRecordingTimeVisible;
			}
			set
			{
				this.remainingRecordingTimeVisible = value;
				pbRemainingTime.Visible = this.remainingRecordingTimeVisible;
			}
		}

		/// <summary>
		/// When false, the bar switches to an animated marquee at speed 30 instead of the
		/// designer's 100; when true, it goes back to block style showing RemainingRecordingTime.
		/// </summary>
		public bool SupportedRemainingRecordingTime
		{
			get
			{
				return this.supportedRemainingRecordingTime;
			}
			set
			{
				this.supportedRemainingRecordingTime = value;

				if(this.supportedRemainingRecordingTime == false)
				{
					// Put the trace progress bar in marquee style to denote that the remaining recording time could not be
					// determined.
					pbRemainingTime.Style = ProgressBarStyle.Marquee;

					// Set the animation speed of the trace progress bar to a lower rate to denote that the acquisition is in the
					// stopping phase.
					pbRemainingTime.MarqueeAnimationSpeed = 30;
				}
				else
				{
					pbRemainingTime.Style = ProgressBarStyle.Blocks;
				}

			}
		}

		/// <summary>
		/// Uses Invoke rather than BeginInvoke, so a caller on another thread waits until the
		/// button has been updated.
		/// </summary>
		private void SetForceTriggerVisible(bool isVisible)
		{
			if (this.InvokeRequired)
			{            
				InvokeSetForceTriggerVisible invokeSetForceTriggerVisible = new InvokeSetForceTriggerVisible(SetForceTriggerVisible);
				this.Invoke(invokeSetForceTriggerVisible, new object[] { isVisible });
			}
			else
			{
				btnForceTrigger.Visible = isVisible;
			}
		}

		public bool ForceTriggerSupported
		{
			get
			{
				return this.forceTriggerSupported;
			}
			set
			{
			   this.forceTriggerSupported = value;
			   SetForceTriggerVisible(value);
				
			  
			}
		}

		/// <summary>
		/// Besides storing the flag, this checks the toolbar button, raises KeepTraceChanged and
		/// sets firstRun so that the next capture does not rotate ages. Once a configuration is
		/// loaded, the flag is copied to both the acquisition and the configuration, and turning
		/// keep trace off resets the next active trace.
		/// </summary>
		public bool KeepTrace
		{
			get
			{
				return this.keepTrace;
			}
			set
			{

				this.keepTrace = value;
				btnKeepTrace.Checked = value;
				KeepTraceChanged(this, EventArgs.Empty);
				firstRun = true;

				if (scopeConfiguration != null)
				{
					scopeConfiguration.Acquisition.KeepTrace = this.keepTrace;
					scopeConfiguration.KeepTrace = this.keepTrace;

					if (!this.keepTrace)
						scopeConfiguration.ResetNextActiveTrace();

				}

			}
		}

		/// <summary>
		/// Stores the previous state before the new one so that a slow scope leaving Capturing can
		/// be detected. It then rebuilds the chart from TraceDataList in one batched update and
		/// refreshes the buttons. Requires LoadData to have run, because scopeConfiguration is read
		/// here.
		/// </summary>
		public ScopeStates ScopesStatusManagement
		{
			get
			{
				return scopesStatusManagement;
			}
			set
			{
				lastScopeState = scopesStatusManagement;
				scopesStatusManagement = value;
				scopeControl.ScopesStatusManagement = scopesStatusManagement;

        //If last scope Status was Capturing, we have to update all trace values
        if ((scopeConfiguration.ActiveScopeType == ScopeType.SlowScope) && (lastScopeState == ScopeStates.Capturing))
        {
          // BeginUpdate and EndUpdate surround the clear and reload so the chart is not redrawn
          // once for each trace.
          scopeControl.BeginUpdate();
          scopeControl.ClearDataPoints();
          foreach (TraceData traceData in scopeConfiguration.TraceDataList)
          {
            
              scopeControl.UpdateTraceData(traceData.Id, traceData.Data);
          
            
          }

          scopeControl.AutoScale();
          scopeControl.EndUpdate();

        }
				UpdateButtonStatus();
			}
		}

		/// <summary>
		/// Keep trace, multi-view and the toolbar cursor are enabled only in Stand_By. The progress
		/// bar shows only while Capturing or Completed, and every state except Stand_By disables
		/// delete all on the chart. Toolbar must be set before the first state change.
		/// </summary>
		private void UpdateButtonStatus()
		{
			btnKeepTrace.Enabled = (this.scopesStatusManagement == ScopeStates.Stand_By);
			btnMultiView.Enabled = (scopesStatusManagement == ScopeStates.Stand_By);
            
			Toolbar.CursorEnabled = (scopesStatusManagement == ScopeStates.Stand_By);

			switch (ScopesStatusManagement)
			{
				case ScopeStates.Stand_By:
					RemainingRecordingTimeVisible = false;
					scopeControl.RefreshScopeControl();
					break;

				case ScopeStates.Running:
					RemainingRecordingTimeVisible = false;
					scopeControl.DisableDeleteAllTrace();
					break;

				case ScopeStates.Capturing:
					RemainingRecordingTimeVisible = true;
					scopeControl.DisableDeleteAllTrace();
					break;

				case ScopeStates.Completed:
					RemainingRecordingTimeVisible = true;
					scopeControl.DisableDeleteAllTrace();
					break;

			}
		}

		public bool FirstRun
		{
			get
			{
				return firstRun;
			}
			set
			{
				firstRun = value;
			}
		}

		#region ITraceView Members

		/// <summary>
		/// Both events start with an empty handler, so raising them with no subscribers does not
		/// throw.
		/// </summary>
		public event EventHandler<EventArgs> TraceFullScreenEvent = delegate{ };
		public event EventHandler KeepTraceChanged = delegate { };

		#endregion
		#endregion
		#region IUICulture interface Members

		/// <summary>
		/// Reapplies the localized resources of this control's type to every child and to the
		/// widget itself, and lets children that implement IUICulture translate themselves.
		/// </summary>
		public void ChangeUICulture(System.Globalization.CultureInfo newCulture)
		{
			SetLanguage();

			ComponentResourceManager resources = new ComponentResourceManager(GetType());

			foreach (Control control in Controls)
			{
				// Direct children get their resources from this type's resource file by control
				// name; deeper levels are handled by ChangeCulture.
				resources.ApplyResources(control, control.Name, newCulture);
				
				
				if ((control as IUICulture) != null)
				{
					(control as IUICulture).ChangeUICulture(newCulture);
				}
				
				ChangeCulture(control, resources, newCulture);
				
			}
			resources.ApplyResources(this, "$this", newCulture);
		}

		/// <summary>
		/// Walks the control tree depth first. Children that implement IUICulture translate
		/// themselves, and the others take resources from this type's file, with any exception
		/// ignored, for example when a nested control has no entry. The recursion still descends
		/// into IUICulture children.
		/// </summary>
		private void ChangeCulture(Control control1, ComponentResourceManager resources, System.Globalization.CultureInfo newCulture)
		{
			foreach (Control control in control1.Controls)
			{
				if ((control as IUICulture) != null)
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
				ChangeCulture(control, resources, newCulture);

			}
		}

		#endregion IUICulture interface Members
		#region ITraceView Members


		/// <summary>
		/// Only layout is suspended; the chart's own drawing is batched by BeginUpdate and
		/// EndUpdate.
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

		/// <summary>
		/// Edits the comment of the trace currently selected in the chart. It does nothing unless
		/// both the trace and its channel are selected and the configuration knows the trace Id.
		/// The dialog result has the same shape as in scopeTrace_TraceCommentAdd, and writing
		/// "OK".Equals(result) also works when the status is not a string.
		/// </summary>
		public void AddTraceComment()
		{
			TraceGraphInfo trace = null;
			ChannelGraphInfo channel = null;

			bool traceSelected = scopeControl.GetChannelAndTraceSelected(out trace, out channel);
			string result = null;
			if(traceSelected  && trace != null && channel != null)
			{
				TraceData traceData = scopeConfiguration.GetTraceData(trace.Id);
				if (traceData != null)
				{
					object[] resultDialogs = DialogService.ShowDialog("AddTraceComment", kernel, new object[] { traceData.Comments });
					if (resultDialogs == null)
					{
						List<string> stringList = new List<string>();
						stringList.Add( string.Format(Resources.Exception_DialogPanelNotDefined, "AddTraceComment"));
						MsgConf msgBoxConfig = new MsgConf(MsgIco.Hand, MsgStyle.Flat, MsgBt.OK, Resources.Message_Title_Error);
						DialogService.DisplayMessageDialogBox(msgBoxConfig, kernel, stringList);
						return;
					}

					object[] resultDialog = resultDialogs[0] as object[];

					if (resultDialog == null)
					{
						return;
					}

					if (resultDialog.Length > 0)
					{
						result = resultDialog[0] as string;
					
						if ("OK".Equals(result))
						{
							traceData.Comments = resultDialog[1] as string;
						}
					}

				}

			}
		}
		#region ITraceView Members

		public event EventHandler<EventArgs> ShowHelpEvent = delegate { };

		#endregion

		#region IMenuController Members

        /// <summary>
        /// Launch Menu Help
        /// </summary>
        private void btnHelp_Click(object sender, EventArgs e)
        {
            ShowHelpEvent(sender, e);
        }

		#endregion


		/// <summary>
		/// The base handler, and with it the SizeChanged event, is posted to run later on the UI
		/// thread instead of during the resize itself. Before the handle exists it is not run at
		/// all.
		/// </summary>
		protected override void OnSizeChanged(EventArgs e)
		{
			MethodInvoker method = null;

			if (this.IsHandleCreated)
			{
				if (method == null)
				{
					method = delegate
					{
						base.OnSizeChanged(e);
					};
				}
				
				this.BeginInvoke(method);
			}
		}

		#region Windows Form Designer generated code

		/// <summary>
		/// Clean up any resources being used.
		/// </summary>
		protected override void Dispose(bool disposing)
		{
			if (disposing && components != null)
			{
				components.Dispose();
			}

			base.Dispose(disposing);
		}
        
		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			System.ComponentModel.ComponentResourceManager resources = new System.ComponentModel.ComponentResourceManager(typeof(TraceWidget));
			this.pnlTraceToolbar = new Syncfusion.Windows.Forms.Tools.GradientPanel();
			this.btnHelp = new System.Windows.Forms.Button();
			this.pbRemainingTime = new ScopePanel.CommonControls.PSProgressBar();
			this.btnKeepTrace = new ScopePanel.CommonControls.ToggleButton();
			this.lblRecordingStatus = new System.Windows.Forms.Label();
			this.btnFullScreen = new ScopePanel.CommonControls.ToggleButton();
			this.btnShowGrid = new ScopePanel.CommonControls.ToggleButton();
			this.btnMultiView = new ScopePanel.CommonControls.ToggleButton();
			this.btnForceTrigger = new System.Windows.Forms.Button();
			this.btnStopTrace = new System.Windows.Forms.Button();
			this.btnStartTrace = new System.Windows.Forms.Button();
			this.pnlChart = new System.Windows.Forms.Panel();
			this.scopeControl = new Oscilloscope.Graph.Components.ScopeControl();
			((System.ComponentModel.ISupportInitialize)(this.pnlTraceToolbar)).BeginInit();
			this.pnlTraceToolbar.SuspendLayout();
			this.pnlChart.SuspendLayout();
			this.SuspendLayout();
			// 
			// pnlTraceToolbar
			// 
			this.pnlTraceToolbar.BackgroundColor = new Syncfusion.Drawing.BrushInfo(Syncfusion.Drawing.GradientStyle.BackwardDiagonal, System.Drawing.Color.LightGray, System.Drawing.Color.Silver);
			this.pnlTraceToolbar.Border3DStyle = System.Windows.Forms.Border3DStyle.Flat;
			this.pnlTraceToolbar.BorderColor = System.Drawing.Color.Black;
			this.pnlTraceToolbar.BorderStyle = System.Windows.Forms.BorderStyle.None;
			this.pnlTraceToolbar.Controls.Add(this.btnHelp);
			this.pnlTraceToolbar.Controls.Add(this.pbRemainingTime);
			this.pnlTraceToolbar.Controls.Add(this.btnKeepTrace);
			this.pnlTraceToolbar.Controls.Add(this.lblRecordingStatus);
			this.pnlTraceToolbar.Controls.Add(this.btnFullScreen);
			this.pnlTraceToolbar.Controls.Add(this.btnShowGrid);
			this.pnlTraceToolbar.Controls.Add(this.btnMultiView);
			this.pnlTraceToolbar.Controls.Add(this.btnForceTrigger);
			this.pnlTraceToolbar.Controls.Add(this.btnStopTrace);
			this.pnlTraceToolbar.Controls.Add(this.btnStartTrace);
			resources.ApplyResources(this.pnlTraceToolbar, "pnlTraceToolbar");
			this.pnlTraceToolbar.Name = "pnlTraceToolbar";
			// 
			// btnHelp
			// 
			resources.ApplyResources(this.btnHelp, "btnHelp");
			this.btnHelp.Image = global::ScopePanel.Properties.Resources.help;
			this.btnHelp.Name = "btnHelp";
			this.btnHelp.Tag = "HHID=DTMHelp::IDH_SCOPE_DISPLAY;";
			this.btnHelp.UseVisualStyleBackColor = true;
			this.btnHelp.Click += new System.EventHandler(this.btnHelp_Click);
			// 
			// pbRemainingTime
			// 
			resources.ApplyResources(this.pbRemainingTime, "pbRemainingTime");
			this.pbRemainingTime.MarqueeAnimationSpeed = 100;
			this.pbRemainingTime.Maximum = 100;
			this.pbRemainingTime.Minimum = 0;
			this.pbRemainingTime.Name = "pbRemainingTime";
			this.pbRemainingTime.Step = 10;
			this.pbRemainingTime.Style = System.Windows.Forms.ProgressBarStyle.Blocks;
			this.pbRemainingTime.Value = 0;
			// 
			// btnKeepTrace
			// 
			resources.ApplyResources(this.btnKeepTrace, "btnKeepTrace");
			this.btnKeepTrace.Image = global::ScopePanel.Properties.Resources.keep_trace;
			this.btnKeepTrace.Name = "btnKeepTrace";
			this.btnKeepTrace.UseVisualStyleBackColor = true;
			this.btnKeepTrace.Click += new System.EventHandler(this.btnKeepTrace_Click);
			// 
			// lblRecordingStatus
			// 
			this.lblRecordingStatus.BackColor = System.Drawing.Color.Transparent;
			this.lblRecordingStatus.BorderStyle = System.Windows.Forms.BorderStyle.Fixed3D;
			resources.ApplyResources(this.lblRecordingStatus, "lblRecordingStatus");
			this.lblRecordingStatus.ForeColor = System.Drawing.Color.Black;
			this.lblRecordingStatus.Name = "lblRecordingStatus";
			// 
			// btnFullScreen
			// 
			resources.ApplyResources(this.btnFullScreen, "btnFullScreen");
			this.btnFullScreen.Image = global::ScopePanel.Properties.Resources.fullscreen;
			this.btnFullScreen.Name = "btnFullScreen";
			this.btnFullScreen.UseVisualStyleBackColor = true;
			this.btnFullScreen.Click += new System.EventHandler(this.btnFullScreen_Click);
			// 
			// btnShowGrid
			// 
			resources.ApplyResources(this.btnShowGrid, "btnShowGrid");
			this.btnShowGrid.Checked = true;
			this.btnShowGrid.CheckState = System.Windows.Forms.CheckState.Checked;
			this.btnShowGrid.Image = global::ScopePanel.Properties.Resources.show_grid;
			this.btnShowGrid.Name = "btnShowGrid";
			this.btnShowGrid.UseVisualStyleBackColor = true;
			this.btnShowGrid.Click += new System.EventHandler(this.btnShowGrid_Click);
			// 
			// btnMultiView
			// 
			resources.ApplyResources(this.btnMultiView, "btnMultiView");
			this.btnMultiView.Image = global::ScopePanel.Properties.Resources.multiview;
			this.btnMultiView.Name = "btnMultiView";
			this.btnMultiView.UseVisualStyleBackColor = true;
			this.btnMultiView.Click += new System.EventHandler(this.btnMultiView_Click);
			// 
			// btnForceTrigger
			// 
			resources.ApplyResources(this.btnForceTrigger, "btnForceTrigger");
			this.btnForceTrigger.Image = global::ScopePanel.Properties.Resources.force_trigger;
			this.btnForceTrigger.Name = "btnForceTrigger";
			this.btnForceTrigger.UseVisualStyleBackColor = true;
			this.btnForceTrigger.Click += new System.EventHandler(this.btnForceTrigger_Click);
			// 
			// btnStopTrace
			// 
			resources.ApplyResources(this.btnStopTrace, "btnStopTrace");
			this.btnStopTrace.Image = global::ScopePanel.Properties.Resources.stop_trace;
			this.btnStopTrace.Name = "btnStopTrace";
			this.btnStopTrace.UseVisualStyleBackColor = true;
			this.btnStopTrace.Click += new System.EventHandler(this.btnStopTrace_Click);
			// 
			// btnStartTrace
			// 
			this.btnStartTrace.Image = global::ScopePanel.Properties.Resources.start_trace;
			resources.ApplyResources(this.btnStartTrace, "btnStartTrace");
			this.btnStartTrace.Name = "btnStartTrace";
			this.btnStartTrace.UseVisualStyleBackColor = true;
			this.btnStartTrace.Click += new System.EventHandler(this.btnStartTrace_Click);
			// 
			// pnlChart
			// 
			this.pnlChart.Controls.Add(this.scopeControl);
			resources.ApplyResources(this.pnlChart, "pnlChart");
			this.pnlChart.Name = "pnlChart";
			// 
			// scopeControl
			// 
			this.scopeControl.AllowMultiview = false;
			resources.ApplyResources(this.scopeControl, "scopeControl");
			this.scopeControl.BackColor = System.Drawing.SystemColors.ControlDark;
			this.scopeControl.DisplayType = ScopeGUI.TraceDisplayType.Time;
			this.scopeControl.FifthTraceReached = false;
			this.scopeControl.IsTracePresent = false;
			this.scopeControl.LegendsVisible = false;
			this.scopeControl.Name = "scopeControl";
			this.scopeControl.PanChecked = false;
			this.scopeControl.ScopesStatusManagement = ScopeGUI.ScopeStates.Stand_By;
			this.scopeControl.ShowGridlines = false;
			this.scopeControl.ShowLegendChecked = false;
			this.scopeControl.ZoomAreaChecked = false;
			// 
			// TraceWidget
			// 
			resources.ApplyResources(this, "$this");
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.Control;
			this.Controls.Add(this.pnlChart);
			this.Controls.Add(this.pnlTraceToolbar);
			this.Name = "TraceWidget";
			((System.ComponentModel.ISupportInitialize)(this.pnlTraceToolbar)).EndInit();
			this.pnlTraceToolbar.ResumeLayout(false);
			this.pnlTraceToolbar.PerformLayout();
			this.pnlChart.ResumeLayout(false);
			this.ResumeLayout(false);

		}
		#endregion
	}
}
