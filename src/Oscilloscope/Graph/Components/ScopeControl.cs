/*
 * Hosts one or more Syncfusion charts that show oscilloscope channels and their traces. In single
 * view all channels share one default graph; in multiview each channel gets its own stacked graph
 * inside graphHolder. The channels dictionary is the model every operation reads, while
 * graphControlsList maps channel ids to per-channel containers and is filled only in multiview.
 * Public calls add or remove channels and traces, feed points, set the time window and zoom, and
 * after batched changes call RefreshScopeControl, which the refresh flag gates. Toolbar state is
 * not held here: tool names and their enabled or checked state are raised through ToolEnabledEvent
 * and ToolCheckedEvent for the host to apply.
 */
namespace Oscilloscope.Graph.Components
{
	using System;
	using System.Collections.Generic;
	using System.ComponentModel;
	using System.Drawing;
	using System.Drawing.Imaging;
	using System.Globalization;
	using System.IO;
	using System.Windows.Forms;
	using GUILibraryInterfaces.Architecture;
	using Oscilloscope.Graph.Data;
	using Oscilloscope.Graph.Properties;
	using Syncfusion.Drawing;
	using Syncfusion.Windows.Forms.Chart;
	using Syncfusion.Windows.Forms.Chart.Scrolling;
	using ScopeGUI;

	/// <summary>
	/// Experimental user control for chart.
	/// </summary>
	public class ScopeControl : UserControl, IUICulture
	{
		// string constants
		private const string GRAPHCONTROL_TAG = "defaultGraph";
		/// <summary>
		/// Parameter passed to every chart command this control executes: zoom in, zoom out and
		/// reset zooming.
		/// </summary>
		private const string COMMAND_PARAMETER = "chart";
		#region Constants
		/// <summary>
		/// Initial height of each per-channel container in multiview; RefreshScopeControl later
		/// recomputes the heights from the panel size.
		/// </summary>
		private const int CONTROL_HEIGHT = 150;
		//minimum zoom factor of 1 to ensure whole trace is displayed.
		private const double MinimumZoomfactor = 1d;//because of multiview we took 1
		/// <summary>
		/// Largest number of stacked graphs that share the panel height; with more visible graphs
		/// each keeps a quarter of the height and the panel scrolls.
		/// </summary>
		private const int MULTI_VISIBLE_VIEWS = 4;
		private const int NUMBER_ZERO = 0;
		private const int VISIBLE_GRID = 10;
		/// <summary>
		/// Trace slots per channel used by the age logic: an old active trace of 4 followed by a
		/// new one of 1 marks the wrap-around in UpdateTraceAge.
		/// </summary>
		private const int NUMBER_OF_TRACES_MAX = 4;

		#endregion Constants
		#region Private fields

		/// <summary>
		/// Model of all channels keyed by channel id; each ChannelGraphInfo owns its traces keyed
		/// by trace id, and every public operation looks channels and traces up here first.
		/// </summary>
		private readonly Dictionary<string, ChannelGraphInfo> channels = new Dictionary<string, ChannelGraphInfo>();
		/// <summary>
		/// Per-channel graph containers keyed by channel id, used only in multiview;
		/// ClearAdditionalGraphs empties it when switching to single view.
		/// </summary>
		private readonly Dictionary<string, GraphControlContainer> graphControlsList = new Dictionary<string, GraphControlContainer>();
		private bool allowMultiView = false;
		private EventHandler<TraceEventArgs> traceRemoved;
		private EventHandler<TraceEventArgs> traceSelected;
		private EventHandler<TraceEventArgs> traceCommentAdd;

		/// <summary>
		/// Gate for RefreshScopeControl: batched operations set it false, make their changes, then
		/// set it true and refresh once, and a size change of graphHolder in between is ignored.
		/// </summary>
		private bool refresh = false;
		private bool showGridLines = true;
		private readonly BrushInfo backInterior = new BrushInfo(Color.White);
		private EventHandler<ToolEnabledEventArgs> toolEnabledEvent;
		private double xMax = 100d;
		/// <summary>
		/// Target number of intervals for SetNiceRange; a span is divided by this value before
		/// being rounded to a nice step.
		/// </summary>
		private double m_desiredIntervals = 10d;
		/// <summary>
		/// Read only by TweakToZero: when set, a range is always widened to include zero and
		/// m_preferZero is not consulted.
		/// </summary>
		private bool m_forceZero = true;
		private bool m_preferZero = true;
		private EventHandler<ToolCheckedEventArgs> toolCheckedEvent;

		private bool showLegends = true;
		/// <summary>
		/// Width of the scrolling time window, never more than duration; UpdateTrace shifts the X
		/// axis by half of it and derives from it how many points to drop.
		/// </summary>
		private double windowSize;
		private double duration;
		/// <summary>
		/// True after SetTraceSamplingWindow and false after SetTraceSampling; UpdateTrace stops
		/// the X axis at duration only while it is true.
		/// </summary>
		private bool sampligWindowSet = false;
		/// <summary>
		/// Channel of the last selected trace; SwitchToSingleView uses it to restore the selection,
		/// and UpdateGridLines rewrites it.
		/// </summary>
		private string selectedChannelId;
		/// <summary>
		/// Read by the axis label handler: the FFT type switches horizontal labels from time to Hz.
		/// </summary>
		private ScopeGUI.TraceDisplayType _displayType;
		/// <summary>
		/// Scope state; most tools are enabled only while it is Ready.
		/// </summary>
		private ScopeGUI.ScopeStates _scopesStatusManagement;

		private System.ComponentModel.IContainer components;
		private System.Windows.Forms.Panel graphHolder;
		private GraphControlContainer defaultGraph;
		private ChartHScrollBarEx horizontalScroll;
		private System.Windows.Forms.Panel panel;
		/// <summary>
		/// Pan drag state: the press sets mouseDown and the release clears it, while the click
		/// point holds the data coordinates under the pointer at the press.
		/// </summary>
		private bool mouseDown;
		private double panClickPointX;
		private double panClickPointY;
		#endregion

		/// <summary>
		/// xMin and xMax are scratch values overwritten by each X range calculation; XAxisMin and
		/// XAxisMax hold the configured delay and window.
		/// </summary>
		private double xMin;
		private bool _ZoomAreaChecked = false;
		/// <summary>
		/// Set by ActivateZoomButton when either axis is zoomed in; UpdateButtonStatus enables
		/// ZoomOut only while it is true.
		/// </summary>
		private bool zoomed;
		#region Constructor

		/// <summary>
		/// XAxisMax starts at 100 so X range calculations have a span before any sampling call;
		/// InitializeDefaultGraph needs the controls built by InitializeComponent, so these two
		/// calls must stay in this order.
		/// </summary>
		public ScopeControl()
		{
			XAxisMax = 100;
			InitializeComponent();
			InitializeDefaultGraph();
		}
		#endregion

		#region Events

		/// <summary>
		/// Raised when a graph asks for a trace to be removed; the handler receives this control as
		/// sender and must do the removal itself, for example through RemoveTrace.
		/// </summary>
		public event EventHandler<TraceEventArgs> TraceRemoved
		{
			add
			{
				traceRemoved += value;
			}
			remove
			{
				traceRemoved -= value;
			}
		}

		/// <summary>
		/// Raised with channel and trace id when the user selects a trace in a graph, and with an
		/// empty trace id when a channel is selected automatically.
		/// </summary>
		public event EventHandler<TraceEventArgs> TraceSelected
		{
			add
			{
				traceSelected += value;
			}

			remove
			{
				traceSelected -= value;
			}
		}

		public event EventHandler<TraceEventArgs> TraceCommentAdd
		{
			add
			{
				traceCommentAdd += value;
			}

			remove
			{
				traceCommentAdd -= value;
			}
		}
		#endregion

		#region Public methods

		/// <summary>
		/// Adds a trace to an existing channel and draws it on that channel's graph. A null trace,
		/// an empty or unknown channel id and a trace id already in the channel are ignored. The
		/// trace takes over the channel's colour, visibility and display text before it is stored,
		/// and IsTracePresent is set so that SetTraceSampling later derives the X range from data.
		/// </summary>
		public void AddTrace(TraceGraphInfo traceInfo, string channelId)
		{
			//sanity checks
			if (traceInfo == null) { return; }
			if (string.IsNullOrEmpty(channelId)) { return; }
			ChannelGraphInfo channelInfo;
			if (!channels.TryGetValue(channelId, out channelInfo)) { return; }
			if (channelInfo.Traces.ContainsKey(traceInfo.Id)) { return; }

			GraphControl currGraph = GetGraphControlByChannelId(channelId);
			currGraph.BeginUpdate();

			//should try to update channel colour?
			traceInfo.Color = channelInfo.Color;
			traceInfo.Visible = channelInfo.Visible;
			traceInfo.DisplayText = channelInfo.DisplayText;
			channelInfo.Traces.Add(traceInfo.Id, traceInfo);
			// Region calculation is switched off while the series is added and back on afterwards,
			// so regions are computed once the series exists.
			currGraph.CalcRegions = false;
			currGraph.SeriesAdd(channelInfo, traceInfo);
			currGraph.CalcRegions = true;
			currGraph.EndUpdate();
			IsTracePresent = true;
		}

		/// <summary>
		/// Registers a channel; null or duplicate ids are ignored. In multiview a new container
		/// with no series is stacked in graphHolder, and traces reach it through AddTrace. In
		/// single view the channel's current traces go onto the default graph at once. Refresh is
		/// held off during the change and run once at the end.
		/// </summary>
		public void AddChannel(ChannelGraphInfo channelInfo)
		{
			if (channelInfo == null)
			{ return; }

			if (channels.ContainsKey(channelInfo.Id))
			{ return; }

			channels.Add(channelInfo.Id, channelInfo);
			refresh = false;

			if (AllowMultiview)
			{
				//Create new Graph Control
				GraphControlContainer graph = new GraphControlContainer();
				graph.GraphControl.BeginUpdate();
				graph.Dock = DockStyle.Top;
				graph.Height = ScopeControl.CONTROL_HEIGHT;

				SetGraphControlProperties(graph.GraphControl);

				graphControlsList.Add(channelInfo.Id, graph);
				graphHolder.Controls.Add(graph);

				//selects and enables channel delete buttn
				channelInfo.Selected = true;
				graph.GraphControl.EndUpdate();
			}
			else
			{
				//bind graph info with control.
				defaultGraph.GraphControl.BeginUpdate();

				foreach (KeyValuePair<string, TraceGraphInfo> trace in channelInfo.Traces)
				{
					defaultGraph.GraphControl.SeriesAdd(channelInfo, trace.Value);
				}

				defaultGraph.GraphControl.EndUpdate();
			}

			refresh = true;
			RefreshScopeControl();
		}

		/// <summary>
		/// Produces an in-memory copy of the chart as SaveTraceImage writes it. The loaded image is
		/// copied into a new Bitmap before it is disposed, because Image.FromFile keeps the file
		/// open; this lets the finally block delete the temporary file.
		/// </summary>
		public Image ExportImage(ImageFormat imageFormat)
		{
			// The chart is saved as it is shown (stacked in multiview) and read back in memory.
			string fileName = Path.GetTempFileName();
			try
			{
				SaveTraceImage(fileName, imageFormat);
				using (Image saved = Image.FromFile(fileName))
				{
					return new Bitmap(saved);
				}
			}
			finally
			{
				File.Delete(fileName);
			}
		}

		/// <summary>
		/// Removes a channel with its series and cursors; empty or unknown ids are ignored. Cursors
		/// are taken off each trace before its series is removed, and ShowCursors is cleared. In
		/// multiview the channel's container is detached, unsubscribed and disposed. Afterwards, in
		/// single view, the first remaining channel is selected if it was not; the X axis is then
		/// rescaled and the view refreshed.
		/// </summary>
		public void RemoveChannel(string channelId)
		{
			if (string.IsNullOrEmpty(channelId))
			{ return; }

			if (!channels.ContainsKey(channelId))
			{ return; }

			refresh = false;

			if (AllowMultiview)
			{
				foreach (KeyValuePair<string, TraceGraphInfo> t in channels[channelId].Traces)
				{
					if (graphControlsList.ContainsKey(channelId))
					{
						if (t.Value.ShowCursors)
						{
							ConfigureCursors(graphControlsList[channelId].GraphControl, t.Value.Series, false);
							t.Value.ShowCursors = false;
						}

						graphControlsList[channelId].GraphControl.SeriesRemove(channels[channelId], t.Value);
					}
				}

				//remove graph control..
				GraphControlContainer control = graphControlsList[channelId];
				graphHolder.Controls.Remove(control);
				UnRegisterGraphControlEvents(control.GraphControl);
				graphControlsList.Remove(channelId);
				control.Dispose();
			}
			else
			{
				foreach (KeyValuePair<string, TraceGraphInfo> t in channels[channelId].Traces)
				{
					if (t.Value.ShowCursors)
					{
						ConfigureCursors(defaultGraph.GraphControl, t.Value.Series, false);
						t.Value.ShowCursors = false;
					}
					defaultGraph.GraphControl.SeriesRemove(channels[channelId], t.Value);
				}
			}

			channels.Remove(channelId);

			if (!AllowMultiview)
			{
				// Only the first channel in enumeration order is checked: if it is already
				// selected nothing changes, otherwise it is selected and announced with an empty
				// trace id.
				foreach (KeyValuePair<string, ChannelGraphInfo> p in channels)
				{
					if (p.Value.Selected)
					{
						break;
					}

					p.Value.Selected = true;
					if (traceSelected != null)
					{
						traceSelected(this, new TraceEventArgs(p.Value.Id, string.Empty));
					}
					break;
				}
			}

			AutoScale();
			refresh = true;
			RefreshScopeControl();
		}

		/// <summary>
		/// Removes one trace by id; an id that names a channel removes the whole channel. Otherwise
		/// every channel holding the trace loses that series and its cursors. In multiview a
		/// channel left with no traces also loses its container and is dropped from the model,
		/// while in single view an emptied channel stays. No refresh or rescale runs here.
		/// </summary>
		public void RemoveTrace(string traceId)
		{
			if (string.IsNullOrEmpty(traceId)) { return; }

			if (channels.ContainsKey(traceId))
			{
				RemoveChannel(traceId);
				return;
			}

			List<ChannelGraphInfo> removeChannelsList = new List<ChannelGraphInfo>();

			foreach (KeyValuePair<string, ChannelGraphInfo> p in channels)
			{
				string channelId = p.Value.Id;
				foreach (KeyValuePair<string, TraceGraphInfo> t in p.Value.Traces)
				{
					if (t.Value.Id.Equals(traceId))
					{
						if (AllowMultiview)
						{
							if (!graphControlsList.ContainsKey(channelId))
							{
								continue;
							}

							//remove cursors
							if (t.Value.ShowCursors)
							{
								ConfigureCursors(graphControlsList[channelId].GraphControl, t.Value.Series, false);
								t.Value.ShowCursors = false;
							}

							graphControlsList[channelId].GraphControl.SeriesRemove(p.Value, t.Value);
							p.Value.Traces.Remove(traceId);

							//check to see channels have traces
							//if none do then remove control..
							if (p.Value.Traces.Count == 0)
							{
								removeChannelsList.Add(channels[channelId]);

								//remove graph control..
								GraphControlContainer control = graphControlsList[channelId];
								graphHolder.Controls.Remove(control);
								UnRegisterGraphControlEvents(control.GraphControl);
								graphControlsList.Remove(channelId);
								control.Dispose();
							}
						}
						else
						{
							//remove cursors
							if (t.Value.ShowCursors)
							{
								ConfigureCursors(defaultGraph.GraphControl, t.Value.Series, false);
								t.Value.ShowCursors = false;
							}

							defaultGraph.GraphControl.SeriesRemove(p.Value, t.Value);
							p.Value.Traces.Remove(traceId);

						}
						// Breaking right after removing from Traces ends the enumeration before
						// the changed dictionary is read again.
						break;
					}
				}
			}

			// Channels are removed only after the outer loop, because removing from channels while
			// it is enumerated would throw.
			foreach (ChannelGraphInfo c in removeChannelsList)
			{
				channels.Remove(c.Id);
			}
		}

		/// <summary>
		/// Stores the new colour on the channel and recolours the interactive cursors of its traces
		/// that show cursors, matching cursors to traces by series. It then recolours the series
		/// through UpdateColor and repaints. Unknown ids are ignored; in multiview a channel
		/// without a container only gets the stored colour.
		/// </summary>
		public void SetChannelColor(string channelId, Color channelColor)
		{
			if (string.IsNullOrEmpty(channelId)) { return; }
			if (channels.ContainsKey(channelId))
			{
				channels[channelId].Color = channelColor;

				//update cursor colour
				if (channels[channelId].ShowCursors)
				{
					ChartAreaCursorCollection previous = null;
					if (AllowMultiview)
					{
						if (graphControlsList.ContainsKey(channelId))
						{
							previous = graphControlsList[channelId].GraphControl.ChartArea.InteractiveCursors;
						}
					}
					else
					{
						previous = defaultGraph.GraphControl.ChartArea.InteractiveCursors;
					}

					if (previous != null)
					{
						Dictionary<string, TraceGraphInfo> traces = channels[channelId].Traces;

						foreach (KeyValuePair<string, TraceGraphInfo> trace in traces)
						{
							if (trace.Value.ShowCursors)
							{
								foreach (ChartInteractiveCursor cursor in previous)
								{
									if (cursor.Series == trace.Value.Series)
									{
										cursor.Color = channelColor;
									}
								}
							}
						}
					}
				}

				if (AllowMultiview)
				{
					if (graphControlsList.ContainsKey(channelId))
					{
						graphControlsList[channelId].GraphControl.UpdateColor(channels[channelId]);
						graphControlsList[channelId].Refresh();
					}
				}
				else
				{
					defaultGraph.GraphControl.UpdateColor(channels[channelId]);
					defaultGraph.Refresh();
				}
			}
		}

		/// <summary>
		/// In multiview the channel's whole container is shown or hidden. In single view each
		/// series of the channel is toggled by trace id, and cursors of traces that show them are
		/// added when showing and removed when hiding. Unknown ids are ignored.
		/// </summary>
		public void SetChannelVisibility(string channelId, bool isVisible)
		{
			if (!channels.ContainsKey(channelId)) { return; }

			refresh = false;

			channels[channelId].Visible = isVisible;
			if (AllowMultiview)
			{
				graphControlsList[channelId].Visible = isVisible;
			}
			else
			{
				foreach (KeyValuePair<string, TraceGraphInfo> kvp in channels[channelId].Traces)
				{
					if (kvp.Value.ShowCursors)
					{
						ConfigureCursors(defaultGraph.GraphControl, kvp.Value.Series, isVisible);
					}
					defaultGraph.GraphControl.Series[kvp.Value.Id].Visible = isVisible;
				}
			}
			refresh = true;
			RefreshScopeControl();
		}

		/// <summary>
		/// Returns false for an unknown channel. In multiview it reports the container's
		/// visibility; in single view it is true if any of the channel's series is visible, so a
		/// channel without traces reads as hidden.
		/// </summary>
		public bool GetChannelVisibility(string channelId)
		{
			bool isVisible = false;
			if (channels.ContainsKey(channelId))
			{
				if (AllowMultiview)
				{
					isVisible = graphControlsList[channelId].Visible;
				}
				else
				{
					foreach (KeyValuePair<string, TraceGraphInfo> kvp in channels[channelId].Traces)
					{
						isVisible |= defaultGraph.GraphControl.Series[kvp.Value.Id].Visible;
					}
				}
			}
			return isVisible;
		}

		/// <summary>
		/// Selects the channel by selecting its traces whose age is Age4, passing false so no
		/// TraceSelected echo is raised; each selection first unselects all traces, so with several
		/// such traces the last one enumerated stays selected.
		/// </summary>
		public void SelectChannel(string channelId)
		{
			if (!channels.ContainsKey(channelId)) { return; }
			foreach (KeyValuePair<string, TraceGraphInfo> t in channels[channelId].Traces)
			{
				if (t.Value.Age == TraceAge.Age4)
				{
					SelectTrace(t.Value.Id, false);
				}
			}
		}
		#region Missing methods

		/// <summary>
		/// Appends points to a trace and scrolls the X axis when the trace reaches the right edge,
		/// moving both ends forward by half the window. Example: window 10000, range 0 to 10000 and
		/// a new trace end of 10000 give 5000 to 15000 with a step of 1000. If a sampling window is
		/// set and the shifted end passes duration, the end is clamped to duration and the start
		/// stays, so duration 12000 gives 0 to 12000.
		/// </summary>
		public void UpdateTrace(string traceId, Dictionary<double, double> data1)
		{
			if (!(AllowMultiview))
			{
				defaultGraph.GraphControl.BeginUpdate();
				// A local flag, separate from the refresh field: while true, RemoveTracePoint
				// drops (int)windowSize / 1000 / 2 points, for example 5 for a window of 10000.
				// Once set it stays set for every trace enumerated after the match until another
				// match resets it.
				bool refresh = false;
				foreach (KeyValuePair<string, ChannelGraphInfo> p in channels)
				{
					foreach (KeyValuePair<string, TraceGraphInfo> t in p.Value.Traces)
					{
						if (t.Value.Id.Equals(traceId))
						{
							t.Value.AddTracePoints(data1);
							double newXMax = p.Value.Traces[traceId].XMax;

							//range is only set when trace events are received
							if (newXMax >= defaultGraph.GraphControl.PrimaryXAxis.Range.Max)
							{
								double max = newXMax + (windowSize / 2d);

								double min = defaultGraph.GraphControl.PrimaryXAxis.Range.Min + (windowSize / 2d);
								if (max > duration && sampligWindowSet)
								{
									refresh = false;
									max = duration;
									min = defaultGraph.GraphControl.PrimaryXAxis.Range.Min;
								}
								else
								{
									refresh = true;
								}
								double delta = (max - min) / 10d;
								MinMaxInfo range = new MinMaxInfo(min, max, delta);
								defaultGraph.GraphControl.PrimaryXAxis.Range = range;
							}
						}
						if (refresh)
						{
							t.Value.RemoveTracePoint((int)windowSize / 1000 / 2);
						}
					}
				}
				defaultGraph.GraphControl.EndUpdate();
			}
			else
			{
				bool refresh = false;
				foreach (KeyValuePair<string, ChannelGraphInfo> p in channels)
				{
					foreach (KeyValuePair<string, TraceGraphInfo> t in p.Value.Traces)
					{
						// In multiview the target graph is found through the trace's
						// ParentChannelId in graphControlsList.
						if (t.Value.Id.Equals(traceId) && graphControlsList[p.Value.Traces[traceId].ParentChannelId] != null)
						{
							GraphControl graphControl = graphControlsList[p.Value.Traces[traceId].ParentChannelId].GraphControl;

							t.Value.AddTracePoints(data1);
							double newXMax = p.Value.Traces[traceId].XMax;

							//range is only set when trace events are received
							if (newXMax > graphControl.PrimaryXAxis.Range.Max)
							{
								double max = newXMax + (windowSize / 2d);

								double min = graphControl.PrimaryXAxis.Range.Min + (windowSize / 2d);
								if (max > duration && sampligWindowSet)
								{
									refresh = false;
									max = duration;
									min = graphControl.PrimaryXAxis.Range.Min;
								}
								else
								{
									refresh = true;
								}
								double delta = (max - min) / 10d;
								MinMaxInfo range = new MinMaxInfo(min, max, delta);
								graphControl.PrimaryXAxis.Range = range;
							}
						}
						if (refresh)
						{
							t.Value.RemoveTracePoint((int)windowSize / 1000 / 2);
						}
					}
				}
			}
		}

		/// <summary>
		/// Appends points to every trace with this id without moving the axis or dropping points,
		/// wrapping each append in BeginUpdate and EndUpdate on the graph that shows it.
		/// </summary>
		public void UpdateTraceData(string traceId, Dictionary<double, double> data)
		{
			if (!(AllowMultiview))
			{
				foreach (KeyValuePair<string, ChannelGraphInfo> p in channels)
				{
					foreach (KeyValuePair<string, TraceGraphInfo> t in p.Value.Traces)
					{
						if (t.Value.Id.Equals(traceId))
						{
							defaultGraph.GraphControl.BeginUpdate();

							t.Value.AddTracePoints(data);

							defaultGraph.GraphControl.EndUpdate();
						}
					}
				}
			}
			else
			{
				foreach (KeyValuePair<string, ChannelGraphInfo> p in channels)
				{
					foreach (KeyValuePair<string, TraceGraphInfo> t in p.Value.Traces)
					{
						if (t.Value.Id.Equals(traceId) && graphControlsList[p.Value.Traces[traceId].ParentChannelId] != null)
						{
							GraphControl graphControl = graphControlsList[p.Value.Traces[traceId].ParentChannelId].GraphControl;
							graphControl.BeginUpdate();

							t.Value.AddTracePoints(data);
							graphControl.EndUpdate();
						}
					}
				}
			}
		}

		/// <summary>
		/// Set by UpdateTraceAge when the active slot wraps from 4 to 1; nothing in this control
		/// clears it, so from then on ages rotate instead of being assigned from slot positions.
		/// </summary>
		public bool FifthTraceReached { get; set; }

		/// <summary>
		/// Recomputes a channel's trace ages after the active slot changes; every visited trace
		/// gets the channel's trace count as RangeTrace. Before the wrap, the trace at position i
		/// (0 to 3, in enumeration order) gets the age numbered the absolute value of
		/// newActiveTrace - 1 - i, and the loop stops after newActiveTrace traces. Example:
		/// newActiveTrace 3 gives ages 2, 1 and 0 to the first three traces.
		/// </summary>
		public void UpdateTraceAge(string channelId, int oldActiveTrace, int newActiveTrace)
		{
			if (channels.ContainsKey(channelId))
			{
				int index = NUMBER_ZERO;
				if (oldActiveTrace == NUMBER_OF_TRACES_MAX && newActiveTrace == 1)
				{
					FifthTraceReached = true;
				}

				foreach (KeyValuePair<string, TraceGraphInfo> kvp in channels[channelId].Traces)
				{
					kvp.Value.RangeTrace = channels[channelId].Traces.Count;

					//if newly added trace
					if (!FifthTraceReached)
					{
						switch (index)
						{
							case 0:
								kvp.Value.Age = (TraceAge)(Math.Abs(newActiveTrace - 1));
								break;

							case 1:
								kvp.Value.Age = (TraceAge)(Math.Abs(newActiveTrace - 2));
								break;

							case 2:
								kvp.Value.Age = (TraceAge)(Math.Abs(newActiveTrace - 3));
								break;

							case 3:
								kvp.Value.Age = (TraceAge)(Math.Abs(newActiveTrace - 4));
								break;
						}
						index++;
						if (index >= newActiveTrace)
						{
							break;
						}
					}
					else
					{
					// newly overrided trace
						if (FifthTraceReached)
					{
						// After the wrap each age number rotates: 0 becomes 1, 1 becomes 2, 2
						// becomes 3 and 3 becomes 0. Only positions 0 to 3 receive the new value,
						// and the loop ends after five traces.
						int converted = (int)kvp.Value.Age;
						if (converted > 2)
						{
							converted = (3 - converted);
						}
						else
						{
							converted = converted + 1;
						}
						switch (index)
						{
							case 0:
								kvp.Value.Age = (TraceAge)(converted);
								break;

							case 1:
								kvp.Value.Age = (TraceAge)(converted);
								break;

							case 2:
								kvp.Value.Age = (TraceAge)(converted);
								break;

							case 3:
								kvp.Value.Age = (TraceAge)(converted);
								break;
						}
						index++;
						if (index > NUMBER_OF_TRACES_MAX)
						{
							break;
						}
					}
					}
				}
			}
		}

		/// <summary>
		/// Sets one trace's age directly; an unknown channel or trace is ignored.
		/// </summary>
		public void UpdateTraceAge(string channelId, string traceId, TraceAge age)
		{
			if (channels.ContainsKey(channelId) && channels[channelId].Traces.ContainsKey(traceId))
			{
				channels[channelId].Traces[traceId].Age = age;
			}
		}

		/// <summary>
		/// Gives the first four traces in enumeration order the ages Age4, Age1, Age2 and Age3, and
		/// later traces keep their age. The channel must exist, since it is read with the indexer.
		/// </summary>
		private void ResetTraceAge(string channelId)
		{
			int index = NUMBER_ZERO;

			foreach (KeyValuePair<string, TraceGraphInfo> kvp in channels[channelId].Traces)
			{
				switch (index)
				{
					case 0:
						kvp.Value.Age = TraceAge.Age4;
						break;

					case 1:
						kvp.Value.Age = TraceAge.Age1;
						break;

					case 2:
						kvp.Value.Age = TraceAge.Age2;
						break;

					case 3:
						kvp.Value.Age = TraceAge.Age3;
						break;
				}
				index++;
				if (index > NUMBER_OF_TRACES_MAX)
				{
					break;
				}
			}
		}

		/// <summary>
		/// Removes every channel. The ids are copied first because RemoveChannel changes the
		/// dictionary being enumerated, and each removal refreshes and rescales on its own.
		/// </summary>
		public void ClearTraceHMI()
		{
			//remove traces
			List<string> removeChannelIds = new List<string>();
			foreach (KeyValuePair<string, ChannelGraphInfo> p in channels)
			{
				removeChannelIds.Add(p.Value.Id);
			}

			foreach (string channelId in removeChannelIds)
			{
				RemoveChannel(channelId);
			}
		}

		/// <summary>
		/// Empties the points of every trace but keeps channels, traces and series. Any cursors on
		/// a trace are removed first, and the Cursor tool state is recomputed for each such trace.
		/// </summary>
		public void ClearDataPoints()
		{
			foreach (KeyValuePair<string, ChannelGraphInfo> p in channels)
			{
				foreach (KeyValuePair<string, TraceGraphInfo> t in p.Value.Traces)
				{
					//remove cursors
					if (t.Value.ShowCursors)
					{
						if (AllowMultiview)
						{
							ConfigureCursors(graphControlsList[p.Key].GraphControl, t.Value.Series, false);
						}
						else
						{
							ConfigureCursors(defaultGraph.GraphControl, t.Value.Series, false);
						}

						t.Value.ShowCursors = false;
						ManageChartCursors();
					}
					t.Value.Reset();
				}
			}
		}

		/// <summary>
		/// Same as the parameterless overload, but only for the trace with this id, in every
		/// channel that holds it.
		/// </summary>
		public void ClearDataPoints(string traceId)
		{
			foreach (KeyValuePair<string, ChannelGraphInfo> p in channels)
			{
				if (p.Value.Traces.ContainsKey(traceId))
				{
					//remove cursors
					if (p.Value.Traces[traceId].ShowCursors)
					{
						if (AllowMultiview)
						{
							ConfigureCursors(graphControlsList[p.Key].GraphControl, p.Value.Traces[traceId].Series, false);
						}
						else
						{
							ConfigureCursors(defaultGraph.GraphControl, p.Value.Traces[traceId].Series, false);
						}

						p.Value.Traces[traceId].ShowCursors = false;
						ManageChartCursors();
					}
					p.Value.Traces[traceId].Reset();
				}
			}
		}
		#endregion
		#endregion

		#region Public properties

		/// <summary>
		/// Switching view rebuilds the graphs. Setting the same value does nothing; otherwise
		/// layout and refresh are held off while the series move to the new layout, then one
		/// refresh and an autoscale follow.
		/// </summary>
		public bool AllowMultiview
		{
			get
			{
				return allowMultiView;
			}
			set
			{
				if (allowMultiView == value)
				{ return; }

				allowMultiView = value;

				refresh = false;
				this.SuspendLayout();

				if (allowMultiView)
				{
					SwitchToMultiView();
				}
				else
				{
					SwitchToSingleView();
				}

				refresh = true;
				RefreshScopeControl();
				AutoScale();
				this.ResumeLayout(false);
			}

		}

		public event EventHandler<ToolEnabledEventArgs> ToolEnabledEvent
		{
			add { toolEnabledEvent += value; }
			remove { toolEnabledEvent -= value; }
		}

		public event EventHandler<ToolCheckedEventArgs> ToolCheckedEvent
		{
			add { toolCheckedEvent += value; }
			remove { toolCheckedEvent -= value; }
		}

		/// <summary>
		/// Tells the host to enable or disable the toolbar tool with this name; the names used here
		/// are Pan, ZoomArea, Cursor, Legend, DeleteAllTrace, SwitchFft, CopyTrace, ZoomIn, ZoomOut
		/// and AutoScale.
		/// </summary>
		void Enable(string name, bool enable)
		{
			if (toolEnabledEvent != null)
			{
				toolEnabledEvent(this, new ToolEnabledEventArgs(name, enable));
			}
		}

		/// <summary>
		/// Tells the host to show the named tool as checked or unchecked; it is used for Pan,
		/// ZoomArea, Cursor and Legend.
		/// </summary>
		void Checked(string name, bool checking)
		{
			if (toolCheckedEvent != null)
			{
				toolCheckedEvent(this, new ToolCheckedEventArgs(name, checking));
			}
		}

		#region Missing methods

		/// <summary>
		/// Moves all traces back onto the default graph: its series are cleared, every trace is
		/// re-added with its X axis rebound, and cursors are recreated for traces that show them
		/// and can configure them. The channel in selectedChannelId is selected and the others are
		/// not; if none matches, the first channel is selected and announced. The per-channel
		/// containers are then removed. Pan and ZoomArea are only enabled here, because the pan
		/// mouse handlers are attached by Pan(true).
		/// </summary>
		private void SwitchToSingleView()
		{
			defaultGraph.GraphControl.BeginUpdate();
			Enable("Pan", true);
			Enable("ZoomArea", true);

			defaultGraph.Visible = true;
			defaultGraph.Dock = DockStyle.Fill;

			defaultGraph.GraphControl.SeriesClear();
			defaultGraph.GraphControl.Legend.Visible = showLegends;
			defaultGraph.GraphControl.AllowGridView = showGridLines;

			bool selected = false;

			//bind graph info
			foreach (KeyValuePair<string, ChannelGraphInfo> p in channels)
			{
				foreach (KeyValuePair<string, TraceGraphInfo> t in p.Value.Traces)
				{
					defaultGraph.GraphControl.SeriesAdd(p.Value, t.Value);
					t.Value.DataSeries.XAxis = defaultGraph.GraphControl.PrimaryXAxis;

					if (t.Value.ShowCursors && t.Value.CanConfigureCursor)
					{
						ConfigureCursors(defaultGraph.GraphControl, t.Value.Series, true);
					}
				}

				if (!string.IsNullOrEmpty(selectedChannelId) && selectedChannelId.Equals(p.Value.Id))
				{
					selected = true;
					p.Value.Selected = true;
				}
				else
				{
					p.Value.Selected = false;
				}
			}

			if (!selected && channels.Count > 0)
			{
				foreach (KeyValuePair<string, ChannelGraphInfo> p in channels)
				{
					p.Value.Selected = true;
					if (traceSelected != null)
					{
						traceSelected(this, new TraceEventArgs(p.Value.Id, string.Empty));
					}
					break;
				}
			}

			ClearAdditionalGraphs();

			defaultGraph.GraphControl.EndUpdate();
			horizontalScroll.Visible = false;
		}

		/// <summary>
		/// Pan and area zoom are disabled and unchecked, the pan mouse handlers detached, and all
		/// cursors on the default graph removed, copied to a list first so the collection is not
		/// changed while enumerated. With no channels the default graph stays as the only view.
		/// Otherwise it is hidden and each channel gets its own selected container, whose
		/// visibility follows the channel.
		/// </summary>
		private void SwitchToMultiView()
		{
			defaultGraph.GraphControl.BeginUpdate();

			Enable("Pan", false);
			Enable("ZoomArea", false);

			Checked("Pan", false);
			Checked("ZoomArea", false);

			defaultGraph.GraphControl.MouseDown -= new MouseEventHandler(defaultGraph_MouseDown);
			defaultGraph.GraphControl.MouseUp -= new MouseEventHandler(defaultGraph_MouseUp);
			defaultGraph.GraphControl.MouseMove -= new MouseEventHandler(defaultGraph_MouseMove);

			List<ChartInteractiveCursor> removeCursors = new List<ChartInteractiveCursor>();

			foreach (ChartInteractiveCursor cursor in defaultGraph.GraphControl.ChartArea.InteractiveCursors)
			{
				removeCursors.Add(cursor);
			}

			foreach (ChartInteractiveCursor cursor in removeCursors)
			{
				defaultGraph.GraphControl.ChartArea.InteractiveCursors.Remove(cursor);
			}

			removeCursors.Clear();

			defaultGraph.GraphControl.EndUpdate();

			//if count is zero then..create a default graph
			if (channels.Count == 0)
			{
				defaultGraph.Visible = true;

				defaultGraph.Dock = DockStyle.Fill;
				return;
			}
			else
			{
				defaultGraph.Visible = false;

				string[] keys = new string[channels.Count];
				ChannelGraphInfo[] values = new ChannelGraphInfo[channels.Count];

				channels.Keys.CopyTo(keys, 0);
				channels.Values.CopyTo(values, 0);

				// Containers are created from the last channel to the first. Since each docks to
				// the top, the order of adding sets their stacking order, and graphControlsList
				// receives them in this reversed order.
				for (int index = values.Length - 1; index >= 0; index--)
				{
					GraphControlContainer graph = new GraphControlContainer();
					graph.GraphControl.BeginUpdate();
					graph.Dock = DockStyle.Top;
					graph.Height = ScopeControl.CONTROL_HEIGHT;
					SetGraphControlProperties(graph.GraphControl);
					graph.Visible = values[index].Visible;
					graphControlsList.Add(values[index].Id, graph);
					graphHolder.Controls.Add(graph);
					BindChannelInfoToGraph(graph.GraphControl, values[index]);
					values[index].Selected = true;
					graph.GraphControl.EndUpdate();
				}

				horizontalScroll.Visible = false;
			}
		}

		#endregion
		/// <summary>
		/// Returns the live dictionary, not a copy, so changes made through it bypass the graph
		/// updates done by the methods of this control.
		/// </summary>
		public Dictionary<string, ChannelGraphInfo> Channels
		{
			get { return channels; }
		}

		/// <summary>
		/// Set by AddTrace; while true, SetTraceSampling takes the X range from the data instead of
		/// the sampling duration.
		/// </summary>
		public bool IsTracePresent { get; set; }

		// Scope control properties

		/// <summary>
		/// Gets or sets a value indicating whether this <see cref="ScopeControl"/> will show the grid lines.
		/// </summary>
		/// <value><c>true</c> if grid lines are visible; otherwise, <c>false</c>.</value>
		public bool ShowGridlines
		{
			get
			{
				return showGridLines;
			}
			set
			{
				// Only a real change is applied: grid view is set on every per-channel graph and
				// on the default graph, then the axis grids are recomputed.
				if (showGridLines != value)
				{
					showGridLines = value;
					foreach (KeyValuePair<string, GraphControlContainer> graph in graphControlsList)
					{
						graph.Value.GraphControl.AllowGridView = showGridLines;
					}

					defaultGraph.GraphControl.AllowGridView = showGridLines;
					UpdateGridLines();
				}
			}
		}

		/// <summary>
		/// With no channels only the default graph's Y axis grid follows the flag. In multiview
		/// every channel is marked selected and draws its own grid. In single view the primary Y
		/// axis grid is switched off first, and the first selected channel, or the first channel if
		/// none is selected, supplies the unit. Among the default graph's axes, keyed by unit, only
		/// the axis with that unit draws a grid.
		/// </summary>
		private void UpdateGridLines()
		{
			if (channels.Count == 0)
			{
				defaultGraph.GraphControl.PrimaryYAxis.DrawGrid = showGridLines;
				return;
			}

			if (AllowMultiview)
			{
				foreach (KeyValuePair<string, ChannelGraphInfo> channel in channels)
				{
					channel.Value.Selected = true;
					channel.Value.ShowGridLines = showGridLines;
					channel.Value.DrawGrid();
				}
			}
			else if (!AllowMultiview)
			{
				bool selected = false;
				bool foundSelected = false;
				string unitSelected = string.Empty;
				defaultGraph.GraphControl.PrimaryYAxis.DrawGrid = false;

				foreach (KeyValuePair<string, ChannelGraphInfo> channel in channels)
				{
					if (!foundSelected)
					{
						foundSelected = channel.Value.Selected;
						if (foundSelected)
						{
							selectedChannelId = channel.Value.Id;
							unitSelected = channel.Value.Unit;
						}
					}
					selected |= channel.Value.Selected;
					channel.Value.ShowGridLines = showGridLines;
				}

				if (!selected)
				{
					foreach (KeyValuePair<string, ChannelGraphInfo> channel in channels)
					{
						channel.Value.Selected = true;
						selectedChannelId = channel.Value.Id;
						unitSelected = channel.Value.Unit;
						break;
					}
				}

				//first valid axis is found, rest are ignored.
				if (!string.IsNullOrEmpty(unitSelected))
				{
					foreach (KeyValuePair<string, ChartAxis> axis in defaultGraph.GraphControl.AxisList)
					{
						if (unitSelected.Equals(axis.Key))
						{
							axis.Value.DrawGrid = showGridLines;
						}
						else
						{
							axis.Value.DrawGrid = false;
						}
					}
				}
			}
		}

		/// <summary>
		/// Sets the X range for a sampling run and leaves window mode. Without traces the duration
		/// becomes the maximum; with traces the range spanned by the data replaces both ends. The
		/// nice range of the stored ends is applied to every graph, and in single view only if the
		/// default graph already has series.
		/// </summary>
		public void SetTraceSampling(double samplingDuration)
		{
			sampligWindowSet = false;
			if (!(IsTracePresent))
			{
				XAxisMax = samplingDuration;
			}
			else
			{
				MinMaxInfo range = GetXAxisRange();
				XAxisMax = range.Max;
				XAxisMin = range.Min;
			}

			if (AllowMultiview)
			{
				foreach (KeyValuePair<string, GraphControlContainer> graphControl in graphControlsList)
				{
					graphControl.Value.GraphControl.PrimaryXAxis.Range = GetXAxisRangeDelayDuration();
				}
			}
			else
			{
				if (defaultGraph.GraphControl.Series.Count > 0)
				{
					defaultGraph.GraphControl.PrimaryXAxis.Range = GetXAxisRangeDelayDuration();
				}
			}
			Enable("AutoScale", true);
		}

		//set and display sampling window for graph
		public void SetTraceSamplingWindow(double windowSize, double duration)
		{
			// Enters window mode. The window cannot exceed the duration, so a window of 20000 with
			// a duration of 5000 is stored as 5000, and the X axis then shows from XAxisMin to the
			// window size, rounded to a nice range.
			sampligWindowSet = true;
			this.duration = duration;
			if (windowSize > duration)
			{
				this.windowSize = duration;
			}
			else
			{
				this.windowSize = windowSize;
			}

			XAxisMax = this.windowSize;
			if (AllowMultiview)
			{
				foreach (KeyValuePair<string, GraphControlContainer> graphControl in graphControlsList)
				{
					graphControl.Value.GraphControl.PrimaryXAxis.Range = GetXAxisRangeDelayDuration();
				}
			}
			else
			{
				if (defaultGraph.GraphControl.Series.Count > 0)
				{
					defaultGraph.GraphControl.PrimaryXAxis.Range = GetXAxisRangeDelayDuration();
				}
			}
			Enable("AutoScale", true);
		}

		/// <summary>
		/// The delay becomes the X axis start while the end is kept, and the nice range of the pair
		/// is applied to the graphs.
		/// </summary>
		public void SetTraceDelay(double timeDelay)
		{
			XAxisMin = timeDelay;

			if (AllowMultiview)
			{
				foreach (KeyValuePair<string, GraphControlContainer> graphControl in graphControlsList)
				{
					graphControl.Value.GraphControl.PrimaryXAxis.Range = GetXAxisRangeDelayDuration();
				}
			}
			else
			{
				if (defaultGraph.GraphControl.Series.Count > 0)
				{
					defaultGraph.GraphControl.PrimaryXAxis.Range = GetXAxisRangeDelayDuration();
				}
			}
			Enable("AutoScale", true);
		}

		#endregion

		#region Private methods

		/// <summary>
		/// The tag marks the default container so that ClearAdditionalGraphs, which removes only
		/// containers without a tag, leaves it in place. Both axes start hidden, and
		/// RefreshScopeControl shows the X axis once channels exist.
		/// </summary>
		private void InitializeDefaultGraph()
		{
			defaultGraph.Tag = ScopeControl.GRAPHCONTROL_TAG;
			defaultGraph.GraphControl.BackInterior = backInterior;
			defaultGraph.GraphControl.PrimaryXAxis.IsVisible = false;
			defaultGraph.GraphControl.PrimaryYAxis.IsVisible = false;

			defaultGraph.GraphControl.Legend.Visible = showLegends;
			RegisterGraphControlEvents(defaultGraph.GraphControl);
			graphHolder.SizeChanged += new EventHandler(graphHolder_SizeChanged);
			horizontalScroll.ZoomButtonClicked += new ChartScrollBarZoomButtonClickedEventHandler(horizontalScroll_ZoomButtonClicked);
			horizontalScroll.ValueChanged += new ChartScrollBarValueChangedEventHandler(horizontalScroll_ValueChanged);
		}

		/// <summary>
		/// Refreshes the view when size changes.
		/// </summary>
		private void graphHolder_SizeChanged(object sender, EventArgs e)
		{
			RefreshScopeControl();
		}

		/// <summary>
		/// The X axis Zoomed event gets two handlers: one updates the zoom-related tools and one
		/// syncs the horizontal scrollbar. UnRegisterGraphControlEvents must remove the same set
		/// before a graph is disposed.
		/// </summary>
		private void RegisterGraphControlEvents(GraphControl control)
		{
			control.TraceCommentAdd += new EventHandler<TraceEventArgs>(Graph_TraceCommentAdd);
			control.TraceRemove += new EventHandler<TraceEventArgs>(Graph_TraceRemove);
			control.TraceSelected += new EventHandler<TraceEventArgs>(Graph_TraceSelected);
			control.PrimaryXAxis.Zoomed += new EventHandler(PrimaryAxis_Zoomed);
			control.PrimaryXAxis.Zoomed += new EventHandler(PrimaryXAxis_Zoomed);
			control.PrimaryYAxis.Zoomed += new EventHandler(PrimaryAxis_Zoomed);
			control.ChartFormatAxisLabel += new ChartFormatAxisLabelEventHandler(control_ChartFormatAxisLabel);
			control.PrimaryYAxis.DimensionsChanged += new EventHandler(PrimaryYAxis_DimensionsChanged);
			control.PrimaryXAxis.DimensionsChanged += new EventHandler(PrimaryXAxis_DimensionsChanged);
		}

		private void PrimaryXAxis_DimensionsChanged(object sender, EventArgs e)
		{
			DimentionChange(sender, e);
		}

		private void PrimaryYAxis_DimensionsChanged(object sender, EventArgs e)
		{
			DimentionChange(sender, e);
		}

		/// <summary>
		/// Aligns the stacked graphs: every per-channel graph has its X and Y axes moved to the
		/// largest Y axis X position among them, so the plot areas start at the same horizontal
		/// offset. The default graph is not adjusted.
		/// </summary>
		private void DimentionChange(object sender, EventArgs e)
		{
			float maxYAxisWidth = 0;
			foreach (KeyValuePair<string, GraphControlContainer> gc in graphControlsList)
			{
				maxYAxisWidth = Math.Max(maxYAxisWidth, gc.Value.GraphControl.PrimaryYAxis.Location.X);
			}

			foreach (KeyValuePair<string, GraphControlContainer> gc in graphControlsList)
			{
				gc.Value.GraphControl.PrimaryYAxis.Location = new PointF(maxYAxisWidth, gc.Value.GraphControl.PrimaryYAxis.Location.Y);
				gc.Value.GraphControl.PrimaryXAxis.Location = new PointF(maxYAxisWidth, gc.Value.GraphControl.PrimaryXAxis.Location.Y);

			}
		}

		/// <summary>
		/// Handles the ChartFormatAxisLabel event of the control.
		/// </summary>
		/// <param name="sender">The source of the event.</param>
		/// <param name="e">The <see cref="Syncfusion.Windows.Forms.Chart.ChartFormatAxisLabelEventArgs"/> instance containing the event data.</param>
		private void control_ChartFormatAxisLabel(object sender, ChartFormatAxisLabelEventArgs e)
		{
			if (e.AxisOrientation != Syncfusion.Windows.Forms.Chart.ChartOrientation.Horizontal)
			{
				return;
			}

			// In FFT display the horizontal value is a frequency and is shown raw with a Hz
			// suffix; otherwise it is read as milliseconds and formatted by GetFormatedLabel.
			if (_displayType == ScopeGUI.TraceDisplayType.FFT)
			{
				e.Label = e.Value + " Hz";
			}
			else
			{
				e.Label = GetFormatedLabel(e.Value);
			}

			e.Handled = true;
		}

		/// <summary>
		/// Formats a millisecond value in the largest fitting unit. The fraction is dropped before
		/// the TimeSpan is built, but the millisecond branch rounds the original value to three
		/// decimals. Examples: 1500 gives 1 second and 500 ms; 90000 gives 90 seconds, since
		/// minutes are folded into seconds below two minutes; 3600000 gives 60 minutes, since hours
		/// are folded into minutes below two hours.
		/// </summary>
		private string GetFormatedLabel(double value)
		{
			string retVal = string.Empty;
			TimeSpan span = new TimeSpan((long)value * TimeSpan.TicksPerMillisecond);

			if (value < 1000 && value > -1000)
			{
					retVal = string.Format(Resources.AxisLabel_0_ms, Math.Round(value, 3));
			}
			else if (value < 120000 && value > -120000)
			{
				int minutes = span.Minutes * 60;
				int seconds = minutes + span.Seconds;
				int milliseconds = span.Milliseconds;
				if (milliseconds == 0)
					retVal = string.Format(Resources.AxisLabel_0_sec, seconds);
				else
					retVal = string.Format(Resources.AxisLabel_0_sec_1_ms, seconds, milliseconds);
			}
			else if (value < 7200000 && value > -7200000)
			{
				int hours = span.Hours * 60;
				int minutes = hours + span.Minutes;
				int seconds = span.Seconds;
				if (seconds == 0)
				{
					retVal = string.Format(Resources.AxisLabel_0_min, minutes);
				}
				else
				{
					retVal = string.Format(Resources.AxisLabel_0_min_1_sec, minutes, seconds);
				}
			}
			else
			{
				// From two hours up, days are folded into hours and the minutes are shown
				// separately; for example 9000000 gives 2 hours and 30 minutes.
				int days = (span.Days * 24);
				int hours = days + span.Hours;
				int seconds = span.Seconds;
				if (seconds == 0)
				{
					retVal = string.Format(Resources.AxisLabel_0_hr_1_min, hours, span.Minutes);
				}
				else
				{
					retVal = string.Format(Resources.AxisLabel_0_hr_1_min_2_sec, hours, span.Minutes, seconds);
				}
			}

			return retVal;
		}

		private void UnRegisterGraphControlEvents(GraphControl control)
		{
			control.TraceSelected -= new EventHandler<TraceEventArgs>(Graph_TraceSelected);
			control.TraceRemove -= new EventHandler<TraceEventArgs>(Graph_TraceRemove);
			control.TraceCommentAdd -= new EventHandler<TraceEventArgs>(Graph_TraceCommentAdd);
			control.PrimaryXAxis.Zoomed -= new EventHandler(PrimaryAxis_Zoomed);
			control.PrimaryXAxis.Zoomed -= new EventHandler(PrimaryXAxis_Zoomed);
			control.PrimaryYAxis.Zoomed -= new EventHandler(PrimaryAxis_Zoomed);
			control.ChartFormatAxisLabel -= new ChartFormatAxisLabelEventHandler(control_ChartFormatAxisLabel);
			control.PrimaryYAxis.DimensionsChanged -= new EventHandler(PrimaryYAxis_DimensionsChanged);
			control.PrimaryXAxis.DimensionsChanged -= new EventHandler(PrimaryXAxis_DimensionsChanged);
		}

		/// <summary>
		/// Prepares a new per-channel graph: it subscribes the graph's events and copies the
		/// current background, legend and grid settings, with the Y axis forced to include zero and
		/// its own grid off.
		/// </summary>
		private void SetGraphControlProperties(GraphControl control)
		{
			RegisterGraphControlEvents(control);

			control.PrimaryYAxis.ForceZero = true;
			control.PrimaryYAxis.DrawGrid = false;
			control.BackInterior = backInterior;
			control.Legend.Visible = showLegends;
			control.AllowGridView = showGridLines;
		}

		/// <summary>
		/// Passes the comment request on with the originating graph as sender.
		/// </summary>
		private void Graph_TraceCommentAdd(object sender, TraceEventArgs e)
		{
			if (traceCommentAdd != null)
			{
				traceCommentAdd(sender, e);
			}
		}

		/// <summary>
		/// Re-raises the graph's remove request with this control as sender; nothing is removed
		/// here.
		/// </summary>
		private void Graph_TraceRemove(object sender, TraceEventArgs e)
		{
			if (traceRemoved != null)
			{
				traceRemoved(this, new TraceEventArgs(e.ChannelId, e.TraceId));
			}
		}

		private void Graph_TraceSelected(object sender, TraceEventArgs e)
		{
			SelectTrace(e.TraceId, true);
		}

		/// <summary>
		/// Makes one trace the selected one: all traces are unselected first, then the found trace
		/// and its channel are marked. In single view, channels whose unit differs are unselected,
		/// while channels with the same unit keep their state. The Cursor tool follows the trace,
		/// and TraceSelected is raised only when the selection came from a graph. An unknown id
		/// leaves everything unselected and disables the Cursor tool.
		/// </summary>
		private void SelectTrace(string traceId, bool selectedInTraceView)
		{
			if (string.IsNullOrEmpty(traceId))
			{ return; }

			UnselectAllTraces();

			TraceGraphInfo traceInfo = null;
			ChannelGraphInfo channelInfo = null;

			bool traceFound = GetChannelAndTraceByTraceId(out traceInfo, out channelInfo, traceId);

			if (traceFound)
			{
				traceInfo.IsSelected = true;
				selectedChannelId = channelInfo.Id;
				if (!AllowMultiview)
				{
					channelInfo.Selected = true;

					//unselect all other channels with different units
					foreach (KeyValuePair<string, ChannelGraphInfo> p in channels)
					{
						if (!p.Value.Unit.Equals(channelInfo.Unit))
						{
							p.Value.Selected = false;
						}
					}
				}

				SetChannelAxis(channelInfo);
				Enable("Cursor", traceInfo.CanConfigureCursor);
				Checked("Cursor", traceInfo.ShowCursors);

				if (selectedInTraceView && traceSelected != null)
				{
					traceSelected(this, new TraceEventArgs(channelInfo.Id, traceId));
				}
			}
			else
			{
				Enable("Cursor", false);
			}
			UpdateGridLines();

			System.GC.Collect();
		}

		private void SetChannelAxis(ChannelGraphInfo channelGraphInfo)
		{
			if (channelGraphInfo != null)
			{
				GraphControl currentGraph = GetGraphControlByChannelId(channelGraphInfo.Id);
				currentGraph.UpdateColor(channelGraphInfo);
				currentGraph.Refresh();
			}
		}

		/// <summary>
		/// Removes and disposes every container without a tag, which spares the default graph, then
		/// forgets all per-channel containers. The controls are collected first, so
		/// graphHolder.Controls is not changed while it is enumerated.
		/// </summary>
		private void ClearAdditionalGraphs()
		{
			//clear..remove additional graphs from view
			List<Control> removeControls = new List<Control>();
			foreach (Control control in graphHolder.Controls)
			{
				if (control is GraphControlContainer && control.Tag == null)
				{
					removeControls.Add(control);
				}
			}

			foreach (Control control in removeControls)
			{
				graphHolder.Controls.Remove(control);
				control.Dispose();
			}

			//remove from trace to graph list
			//remove all..outer loop should add existing channels again
			graphControlsList.Clear();
			removeControls.Clear();
		}

		/// <summary>
		/// Adds each trace of a channel to the given graph, points its data series at that graph's
		/// X axis and recreates the cursors of traces that show them.
		/// </summary>
		private void BindChannelInfoToGraph(GraphControl control, ChannelGraphInfo channelGraphInfo)
		{
			foreach (KeyValuePair<string, TraceGraphInfo> t in channelGraphInfo.Traces)
			{
				control.SeriesAdd(channelGraphInfo, t.Value);
				t.Value.DataSeries.XAxis = control.PrimaryXAxis;

				if (t.Value.ShowCursors)
				{
					ConfigureCursors(control, t.Value.Series, true);
				}
			}
		}

		/// <summary>
		/// Refreshes the scope control.
		/// </summary>
		public void RefreshScopeControl()
		{
			// Skipped while a batched change has refresh cleared. Otherwise it lays out the graphs
			// for the current view, then recomputes legends, grids, cursor and tool states.
			if (!refresh)
			{
				return;
			}

			if (AllowMultiview)
			{
				if (graphControlsList.Count > 0)
				{
					defaultGraph.Visible = false;

					//resize graph focusing to one slot
					int graphControlHeight = CalculateMultiviewControlHeight(VisibleGraphControlCount, MULTI_VISIBLE_VIEWS, graphHolder.Height);
					// Every container, visible or not, gets the height computed from the visible
					// count.
					foreach (KeyValuePair<string, GraphControlContainer> graph in graphControlsList)
					{
						graph.Value.Height = graphControlHeight;
					}
				}
				else
				{
					// Multiview without containers falls back to the default graph, cleared of
					// series.
					defaultGraph.GraphControl.SeriesClear();
					defaultGraph.Dock = DockStyle.Fill;

					defaultGraph.GraphControl.PrimaryXAxis.IsVisible = channels.Count > 0;
					defaultGraph.Visible = true;
				}
			}
			else
			{
				//resize default graph to fill all screen..
				defaultGraph.GraphControl.PrimaryXAxis.IsVisible = channels.Count > 0;
				defaultGraph.Dock = DockStyle.Fill;
				defaultGraph.Visible = true;
			}

			// The Legend tool and the legends depend on whether any channel exists; the other tool
			// states are recomputed after them.
			Enable("Legend", channels.Count > 0);
			LegendsVisible = showLegends && Channels.Count > 0;

			UpdateLegends();
			UpdateGridLines();
			ManageChartCursors();
			UpdateButtonStatus();
		}

		/// <summary>
		/// Lets every channel update its legends, and enables DeleteAllTrace only when the scope is
		/// Ready and at least one trace holds data. The inner break stops only the trace scan of
		/// one channel, so all channels still update their legends.
		/// </summary>
		public void UpdateLegends()
		{
			bool traceFound = false;
			foreach (KeyValuePair<string, ChannelGraphInfo> c in channels)
			{
			   c.Value.UpdateLegends();
			  foreach (KeyValuePair<string, TraceGraphInfo> t in c.Value.Traces)
			   {
				   traceFound |= !t.Value.IsEmpty;
				   if (traceFound)
				   {
					   break;
				   }
			   }
			}

			Enable("DeleteAllTrace", (traceFound && ScopesStatusManagement == ScopeGUI.ScopeStates.Ready));
		}

		/// <summary>
		/// Divides the panel among the visible graphs, with at most nbMaxVisibleControl sharing it
		/// at a time. With a panel of 600: 2 graphs get 300 each; 6 graphs get 150 each, so
		/// graphHolder scrolls; 0 graphs leave the full 600.
		/// </summary>
		private int CalculateMultiviewControlHeight(int nbControlToDisplay, int nbMaxVisibleControl, int panelHeight)
		{
			int graphControlHeight = panelHeight;

			if (nbControlToDisplay > 0)
			{
				if (nbControlToDisplay > nbMaxVisibleControl)
				{
					// number of visible graph controls is greater than wanted value--> force to wanted value
					graphControlHeight = panelHeight / nbMaxVisibleControl;
				}
				else
				{
					// number of visible graph controls is less than wanted value--> force to graph controls number:1 control cover all panel size
					graphControlHeight = panelHeight / nbControlToDisplay;
				}
			}

			return graphControlHeight;
		}

		/// <summary>
		/// Sets the Cursor tool from the selected trace: enabled if its cursors can be configured
		/// and checked if they are shown; with no selection the tool is disabled and unchecked.
		/// </summary>
		private void ManageChartCursors()
		{
			TraceGraphInfo traceInfo = null;
			ChannelGraphInfo channelInfo = null;
			if (GetChannelAndTraceSelected(out traceInfo, out channelInfo))
			{
				Enable("Cursor", traceInfo.CanConfigureCursor);
				Checked("Cursor", traceInfo.ShowCursors);
			}
			else
			{
				Enable("Cursor", false);
				Checked("Cursor", false);
			}
		}

		/// <summary>
		/// Gets the X axix range from all channels
		/// </summary>
		private MinMaxInfo GetXAxisRange()
		{
			// Takes the lowest start and highest end over all channels. With no channels, or when
			// every channel is empty, the configured XAxisMin and XAxisMax are used instead. The
			// step is a tenth of the span.
			bool allTracesEmpty = true;
			xMax = double.MinValue;
			xMin = double.MaxValue;
			foreach (KeyValuePair<string, ChannelGraphInfo> p in channels)
			{
				allTracesEmpty &= p.Value.IsEmpty;
				if (xMax < p.Value.XMax)
				{
					xMax = p.Value.XMax;
				}
				if (xMin > p.Value.XMin)
				{
					xMin = p.Value.XMin;
				}
			}

			if (xMax == double.MinValue)
			{
				xMax = this.XAxisMax;
			}

			if (xMin == double.MaxValue)
			{
				xMin = this.XAxisMin;
			}
			if (allTracesEmpty)
			{
				xMax = this.XAxisMax;
				xMin = this.XAxisMin;
			}
			return new MinMaxInfo(xMin, xMax, (xMax - xMin) / 10d);
		}

		/// <summary>
		/// Same range search as GetXAxisRange, but the result is widened to nice steps by
		/// SetNiceRange; AutoScale uses it.
		/// </summary>
		private MinMaxInfo GetXAxisNiceRange()
		{
			bool allTracesEmpty = true;
			xMax = double.MinValue;
			xMin = double.MaxValue;
			foreach (KeyValuePair<string, ChannelGraphInfo> p in channels)
			{
				allTracesEmpty &= p.Value.IsEmpty;
				if (xMax < p.Value.XMax)
				{
					xMax = p.Value.XMax;
				}
				if (xMin > p.Value.XMin)
				{
					xMin = p.Value.XMin;
				}
			}

			if (xMax == double.MinValue)
			{
				xMax = this.XAxisMax;
			}

			if (xMin == double.MaxValue)
			{
				xMin = this.XAxisMin;
			}
			if (allTracesEmpty)
			{
				xMax = this.XAxisMax;
				xMin = this.XAxisMin;
			}
			return SetNiceRange(new DoubleRange(xMin, xMax));

		}

		/// <summary>
		/// A zero-width range is inflated first so that the step is not zero. The span is split
		/// into m_desiredIntervals parts, the step rounded to a nice value and the ends padded to
		/// that step. Example: 3 to 97 gives a raw step of 9.4, which becomes 10.
		/// </summary>
		private MinMaxInfo SetNiceRange(DoubleRange baseRange)
		{
			if (baseRange.Delta == 0)
			{
				baseRange = DoubleRange.Inflate(baseRange, 0.5);
			}
			double interval = baseRange.Delta / m_desiredIntervals;

			interval = CalculateNiceInternal(interval);

			baseRange = CalculatePadding(baseRange, interval);

			return new MinMaxInfo(baseRange.Start, baseRange.End, interval);
		}

		/// <summary>
		/// Calculates the interval.
		/// </summary>
		/// <param name="desiredInterval">The desired interval.</param>
		/// <returns>interval</returns>
		private double CalculateNiceInternal(double desiredInterval)
		{
			// The step is split into a power of ten and a leading value, and the divisor in
			// c_intervalDivs closest to the lead is kept; on a tie the earlier one wins. Example:
			// 37 gives power 10 and lead 3.7; the distances to 1, 2, 5 and 10 are 2.7, 1.7, 1.3
			// and 6.3, so the result is 50.
			double exponent = Math.Floor(Math.Log10(desiredInterval));
			double powerOfTen = Math.Pow(10, exponent);
			double lead = desiredInterval / powerOfTen;
			double currentDelta = Double.MaxValue;

			foreach (var div in c_intervalDivs)
			{
				double nice = div;
				double delta = Math.Abs(nice - lead);
				if (delta < currentDelta)
				{
					currentDelta = delta;
					desiredInterval = nice * powerOfTen;
				}
			}
			return desiredInterval;
		}

		/// <summary>
		/// Calculates the padding for NiceAxis.
		/// </summary>
		/// <param name="baseRange">The base range.</param>
		/// <param name="interval">The interval.</param>
		/// <returns>New padded range.</returns>
		private DoubleRange CalculatePadding(DoubleRange baseRange, double interval)
		{
			double basement = ChartMath.Round(baseRange.Start, interval, false);
			double ceiling = ChartMath.Round(baseRange.End, interval, true);

			return new DoubleRange(basement, ceiling);
		}

		/// <summary>
		/// Adjusts the range to include zero.  Depends on 'ForceZero' and 'PreferZero' flags.
		/// </summary>
		private DoubleRange TweakToZero(DoubleRange range, double interval)
		{
			// With m_forceZero the range is extended to include zero. Otherwise, with
			// m_preferZero, it is extended only when the start lies within half a step above zero
			// or the end within half a step below it.
			if (m_forceZero)
			{
				range = DoubleRange.Union(range, 0);
			}
			else if (m_preferZero)
			{
				DoubleRange closeToZeroUpper = new DoubleRange(0, interval / 2);
				DoubleRange closeToZeroLower = new DoubleRange(0, -interval / 2);
				if (closeToZeroUpper.Inside(range.Start) || closeToZeroLower.Inside(range.End))
				{
					range = DoubleRange.Union(range, 0);
				}
			}
			return range;
		}

		/// <summary>
		/// Builds the nice range of the configured delay and end, ignoring the data; it also
		/// overwrites the scratch xMin and xMax.
		/// </summary>
		private MinMaxInfo GetXAxisRangeDelayDuration()
		{
			xMax = this.XAxisMax;
			xMin = this.XAxisMin;
			return SetNiceRange(new DoubleRange(xMin, xMax));

		}
		#endregion

		#region Properties
		#region XAxisMax

		/// <summary>
		/// Gets or sets the X axis max.
		/// </summary>
		/// <value>The X axis max.</value>
		private double XAxisMax { get; set; }

		/// <summary>
		/// Gets or sets the X axis min.
		/// </summary>
		/// <value>The X axis min.</value>
		private double XAxisMin { get; set; }

		#endregion

		/// <summary>
		/// Counts the containers whose Visible is true, so hidden channels take no share of the
		/// panel height.
		/// </summary>
		private int VisibleGraphControlCount
		{
			get
			{
				int retval = 0;
				foreach (KeyValuePair<string, GraphControlContainer> graph in graphControlsList)
				{
					if (graph.Value.Visible)
					{
						retval++;
					}
				}
				return retval;
			}
		}

		/// <summary>
		/// Gets the channel and trace selected.
		/// </summary>
		/// <param name="selectedTrace">Selected trace.</param>
		/// <param name="selectedChannel">Selected channel.</param>
		/// <returns>True if selected found, false otherwise.</returns>
		public bool GetChannelAndTraceSelected(out TraceGraphInfo selectedTrace, out ChannelGraphInfo selectedChannel)
		{
			// The break leaves only the trace loop, so the search continues through later channels
			// and the last selected trace found wins; SelectTrace keeps at most one trace
			// selected.
			bool found = false;
			selectedTrace = null;
			selectedChannel = null;
			foreach (KeyValuePair<string, ChannelGraphInfo> p in channels)
			{
				foreach (KeyValuePair<string, TraceGraphInfo> t in p.Value.Traces)
				{
					if (t.Value.IsSelected)
					{
						selectedTrace = t.Value;
						selectedChannel = p.Value;
						found = true;
						break;
					}
				}
			}

			return found;
		}

		/// <summary>
		/// Gets the channel and trace by using the trace id.
		/// </summary>
		/// <param name="foundTrace">Found trace.</param>
		/// <param name="foundChannel">Found channel info.</param>
		/// <param name="traceId">Trace identifier.</param>
		/// <returns>True if found, false otherwise.</returns>
		public bool GetChannelAndTraceByTraceId(out TraceGraphInfo foundTrace, out ChannelGraphInfo foundChannel, string traceId)
		{
			// As above, the break ends only the trace loop, so a trace id present in several
			// channels resolves to the last channel enumerated.
			bool found = false;
			foundTrace = null;
			foundChannel = null;
			foreach (KeyValuePair<string, ChannelGraphInfo> p in channels)
			{
				foreach (KeyValuePair<string, TraceGraphInfo> t in p.Value.Traces)
				{
					if (t.Value.Id.Equals(traceId))
					{
						foundTrace = t.Value;
						foundChannel = p.Value;
						found = true;
						break;
					}
				}
			}

			return found;
		}

		/// <summary>
		/// Unselect all traces.
		/// </summary>
		private void UnselectAllTraces()
		{
			// Clears IsSelected on all traces and unchecks the Cursor tool, since no trace owns
			// the cursor state until another is selected.
			foreach (KeyValuePair<string, ChannelGraphInfo> p in channels)
			{
				foreach (KeyValuePair<string, TraceGraphInfo> t in p.Value.Traces)
				{
					t.Value.IsSelected = false;
				}
			}
			Checked("Cursor", false);
		}

		private GraphControl GetGraphControlByChannelId(string channelIdentifier)
		{
			// Returns null in multiview when the id is null or has no container; in single view
			// every id maps to the default graph.
			GraphControl currGraph = null;
			GraphControlContainer container = null;

			if (AllowMultiview)
			{
				if (channelIdentifier != null && graphControlsList.TryGetValue(channelIdentifier, out container))
				{
					currGraph = container.GraphControl;
				}
			}
			else
			{
				currGraph = defaultGraph.GraphControl;
			}

			return currGraph;
		}

		#endregion

		#region Public API

		/// <summary>
		/// Changes the UI culture of this control and its children.
		/// </summary>
		/// <param name="newCulture">The new culture.</param>
		public void ChangeUICulture(CultureInfo newCulture)
		{
			// Applies resources by control name to each direct child, lets children that implement
			// IUICulture localize themselves, and walks their descendants; the control's own
			// resources are applied last.
			ComponentResourceManager resources = new ComponentResourceManager(this.GetType());
			foreach (Control control in this.Controls)
			{
				resources.ApplyResources(control, control.Name, newCulture);

				if (control is IUICulture)
				{
					(control as IUICulture).ChangeUICulture(newCulture);
				}

				ChangeCulture(control, resources, newCulture);
			}

			resources.ApplyResources(this, "$this", newCulture);
		}

		/// <summary>
		/// Recurses through all descendants. A descendant that implements IUICulture is handed the
		/// culture; for the others a failing ApplyResources is ignored, so a control without
		/// resources does not stop the walk. Descendants of IUICulture controls are still visited
		/// here as well.
		/// </summary>
		private void ChangeCulture(Control control1, ComponentResourceManager resources, CultureInfo newCulture)
		{
			foreach (Control ctl in control1.Controls)
			{
				if (ctl is IUICulture)
				{
					(ctl as IUICulture).ChangeUICulture(newCulture);
				}
				else
				{
					try
					{
						resources.ApplyResources(ctl, ctl.Name, newCulture);
					}
					catch
					{
					}
				}
				ChangeCulture(ctl, resources, newCulture);
			}
		}

		/// <summary>
		/// Suspends the UI.
		/// </summary>
		public void SuspendUI()
		{
			this.SuspendLayout();
		}

		/// <summary>
		/// Resumes the UI.
		/// </summary>
		public void ResumeUI()
		{
			this.ResumeLayout();
		}

		/// <summary>
		/// Batching applies only to the default graph; in multiview BeginUpdate and EndUpdate do
		/// nothing.
		/// </summary>
		public void BeginUpdate()
		{
			if (AllowMultiview)
				return;
			defaultGraph.GraphControl.BeginUpdate();
		}

		public void EndUpdate()
		{
			if (AllowMultiview)
				return;
			defaultGraph.GraphControl.EndUpdate();
		}

		/// <summary>
		/// Updates the unit.
		/// </summary>
		/// <param name="deviceName">Name of the device.</param>
		/// <param name="path">The path.</param>
		/// <param name="unit">The unit.</param>
		public void UpdateUnit(string deviceName, string path, string unit)
		{
			// Sets the Y label of every channel whose device name and parameter path both match;
			// Equals is called on both, so each channel is expected to have them set.
			foreach (KeyValuePair<string, ChannelGraphInfo> p in channels)
			{
				ChannelGraphInfo channelInfo = p.Value;
				if (channelInfo.DeviceName.Equals(deviceName) && channelInfo.ParameterPath.Equals(path))
				{
					channelInfo.LabelY = unit;
				}
			}
		}

		#endregion

		protected override void Dispose(bool disposing)
		{
			if (disposing && (components != null))
			{
				components.Dispose();
			}
			base.Dispose(disposing);
		}

		#region Component Designer generated code

		/// <summary>
		/// Required method for Designer support - do not modify
		/// the contents of this method with the code editor.
		/// </summary>
		private void InitializeComponent()
		{
			this.graphHolder = new System.Windows.Forms.Panel();
			this.defaultGraph = new Oscilloscope.Graph.Components.GraphControlContainer();
			this.panel = new System.Windows.Forms.Panel();
			this.horizontalScroll = new ChartHScrollBarEx();
			this.graphHolder.SuspendLayout();
			this.panel.SuspendLayout();
			this.SuspendLayout();
			// 
			// graphHolder
			// 
			this.graphHolder.AutoScroll = true;
			this.graphHolder.AutoSize = true;
			this.graphHolder.BackColor = System.Drawing.Color.White;
			this.graphHolder.Controls.Add(this.defaultGraph);
			this.graphHolder.Dock = System.Windows.Forms.DockStyle.Fill;
			this.graphHolder.Location = new System.Drawing.Point(0, 0);
			this.graphHolder.Name = "graphHolder";
			this.graphHolder.Size = new System.Drawing.Size(951, 386);
			this.graphHolder.TabIndex = 1;
			// 
			// defaultGraph
			// 
			this.defaultGraph.Dock = System.Windows.Forms.DockStyle.Fill;
			this.defaultGraph.Location = new System.Drawing.Point(0, 0);
			this.defaultGraph.Margin = new System.Windows.Forms.Padding(2);
			this.defaultGraph.Name = "defaultGraph";
			this.defaultGraph.Size = new System.Drawing.Size(951, 386);
			this.defaultGraph.TabIndex = 0;
			this.defaultGraph.ZoomAreaChecked = false;
			// 
			// panel
			// 
			this.panel.Controls.Add(this.graphHolder);
			this.panel.Controls.Add(this.horizontalScroll);
			this.panel.Dock = System.Windows.Forms.DockStyle.Fill;
			this.panel.Location = new System.Drawing.Point(0, 0);
			this.panel.Name = "panel";
			this.panel.Size = new System.Drawing.Size(951, 401);
			this.panel.TabIndex = 1;
			// 
			// horizontalScroll
			// 
			this.horizontalScroll.BackColor = System.Drawing.SystemColors.Control;
			this.horizontalScroll.ChartArea = null;
			this.horizontalScroll.ChartAxis = null;
			this.horizontalScroll.Dock = System.Windows.Forms.DockStyle.Bottom;
			this.horizontalScroll.LargeChange = 10;
			this.horizontalScroll.Location = new System.Drawing.Point(0, 386);
			this.horizontalScroll.Maximum = 100;
			this.horizontalScroll.Minimum = 0;
			this.horizontalScroll.Name = "horizontalScroll";
			this.horizontalScroll.Size = new System.Drawing.Size(951, 15);
			this.horizontalScroll.SmallChange = 1;
			this.horizontalScroll.TabIndex = 2;
			this.horizontalScroll.Value = 0;
			this.horizontalScroll.Visible = false;
			// 
			// ScopeControl
			// 
			this.AutoScaleDimensions = new System.Drawing.SizeF(6F, 13F);
			this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Font;
			this.BackColor = System.Drawing.SystemColors.ControlDark;
			this.Controls.Add(this.panel);
			this.Margin = new System.Windows.Forms.Padding(2);
			this.Name = "ScopeControl";
			this.Size = new System.Drawing.Size(951, 441);
			this.graphHolder.ResumeLayout(false);
			this.panel.ResumeLayout(false);
			this.panel.PerformLayout();
			this.ResumeLayout(false);

		}
		#endregion
		/// <summary>
		/// In multiview every container follows the flag, even with no channels; in single view
		/// legends show only when channels exist. The Legend tool is checked only when legends are
		/// on and channels exist.
		/// </summary>
		public bool LegendsVisible
		{
			get
			{
				return showLegends;
			}
			set
			{
				showLegends = value;

				Checked("Legend", showLegends && channels.Count > 0);
				if (AllowMultiview)
				{
					foreach (KeyValuePair<string, GraphControlContainer> graph in graphControlsList)
					{
						graph.Value.GraphControl.Legend.Visible = showLegends;
					}
				}
				else
				{
					defaultGraph.GraphControl.Legend.Visible = showLegends && channels.Count > 0;
				}
			}
		}

		/// <summary>
		/// Gets or sets Display Type property.
		/// </summary>
		public ScopeGUI.TraceDisplayType DisplayType
		{
			get
			{
				return _displayType;
			}
			set
			{
				// Only a real change is propagated: each non-null channel receives the new type,
				// and the X axis dimension is raised by 0.5 to make the chart lay out again; the
				// raise adds up over successive changes.
				if (_displayType == value)
				{
					return;
				}

				_displayType = value;

				foreach (KeyValuePair<string, ChannelGraphInfo> r in channels)
				{
					if (r.Value != null)
					{
						r.Value.DisplayType = _displayType;
					}
				}

				//force refresh
				defaultGraph.GraphControl.PrimaryXAxis.Dimension += 0.5f;
			}
		}

		/// <summary>
		/// Gets or sets _scopesStatusManagement property.
		/// </summary>
		public ScopeGUI.ScopeStates ScopesStatusManagement
		{
			get
			{
				return _scopesStatusManagement;
			}

			set
			{
				// Every state change recomputes the tool states that depend on it.
				_scopesStatusManagement = value;
				UpdateButtonStatus();
			}
		}

		/// <summary>
		/// All these tools need the Ready state; in addition CopyTrace needs a channel, ZoomArea
		/// needs single view and ZoomOut needs a zoomed axis.
		/// </summary>
		private void UpdateButtonStatus()
		{
			Enable("SwitchFft", (_scopesStatusManagement == ScopeGUI.ScopeStates.Ready));
			Enable("CopyTrace", (channels.Count > 0 && _scopesStatusManagement == ScopeGUI.ScopeStates.Ready));
			Enable("ZoomArea", (_scopesStatusManagement == ScopeGUI.ScopeStates.Ready && !AllowMultiview));
			Enable("ZoomIn", (_scopesStatusManagement == ScopeGUI.ScopeStates.Ready));
			Enable("ZoomOut", (_scopesStatusManagement == ScopeGUI.ScopeStates.Ready && zoomed));
			Enable("AutoScale", (_scopesStatusManagement == ScopeGUI.ScopeStates.Ready));
		}

		/// <summary>
		/// Attaches or detaches the pan mouse handlers on the default graph; in multiview the Pan
		/// tool is also disabled. ZoomArea is enabled only while PanChecked is false, so the host
		/// sets PanChecked before calling.
		/// </summary>
		public void Pan(bool pan)
		{
			if (AllowMultiview)
			{
				Enable("Pan", false);
			}
			if (defaultGraph != null)
			{
				if (pan)
				{
					defaultGraph.GraphControl.MouseDown += new MouseEventHandler(defaultGraph_MouseDown);
					defaultGraph.GraphControl.MouseUp += new MouseEventHandler(defaultGraph_MouseUp);
					defaultGraph.GraphControl.MouseMove += new MouseEventHandler(defaultGraph_MouseMove);
				}
				else
				{
					defaultGraph.GraphControl.MouseDown -= new MouseEventHandler(defaultGraph_MouseDown);
					defaultGraph.GraphControl.MouseUp -= new MouseEventHandler(defaultGraph_MouseUp);
					defaultGraph.GraphControl.MouseMove -= new MouseEventHandler(defaultGraph_MouseMove);
				}
			}
			Enable("ZoomArea", !PanChecked);
		}

		/// <summary>
		/// Set by the host to reflect the Pan tool; Pan reads it to decide whether ZoomArea is
		/// enabled.
		/// </summary>
		public bool PanChecked { get; set; }

		/// <summary>
		/// While the button is held over the plot area, the drag from the press point becomes
		/// scrollbar moves. The X distance, as a fraction of the visible range, is scaled by
		/// horizontalScroll.Maximum: a 100 ms drag over a 1000 ms range with a maximum of 100 moves
		/// 10 units. An axis scrolls only when its ZoomFactor differs from MinimumZoomfactor, and
		/// never past Maximum minus LargeChange. With the button up only the ready cursor is shown.
		/// </summary>
		private void defaultGraph_MouseMove(object sender, MouseEventArgs e)
		{
			if (mouseDown)
			{
				defaultGraph.SuspendLayout();
				//change mouse icon
				byte[] imgBuff = Resources.Panning;
				MemoryStream ms = new MemoryStream(imgBuff, 0, imgBuff.Length, false, true);
				Cursor img = new Cursor(ms);
				Cursor.Current = img;

				Point value = new Point(e.X, e.Y);
				if (defaultGraph != null)
				{
					double newDataPointX = defaultGraph.GraphControl.ChartArea.GetValueByPoint(value).X;
					double newDataPointY = defaultGraph.GraphControl.ChartArea.GetValueByPoint(value).YValues[0];

					if (defaultGraph.GraphControl.ChartArea.RenderBounds.Contains(value))
					{
						double moveValueX = Math.Abs(panClickPointX - newDataPointX);
						double moveValueY = Math.Abs(panClickPointY - newDataPointY);

						// The pointer now lies left of the press point in data terms, so the
						// scroll value grows; the other branch lowers it and also stops at
						// Minimum.
						if (panClickPointX > newDataPointX)
						{
							double xAxisWheelValue = (((moveValueX) / (defaultGraph.GraphControl.PrimaryXAxis.Range.Max -
								   defaultGraph.GraphControl.PrimaryXAxis.Range.Min)) * System.Convert.ToDouble(horizontalScroll.Maximum));

							if (defaultGraph.GraphControl.PrimaryXAxis.ScrollBar != null &&
								defaultGraph.GraphControl.PrimaryXAxis.ZoomFactor != MinimumZoomfactor)
							{
								int val = ((defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.Value) + (ConverToInt32(xAxisWheelValue)));

								if (((defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.LargeChange) +
									val) > (defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.Maximum))
								{
									val = (defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.Maximum - (defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.LargeChange));
								}

								defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.Value = val;
							}
						}
						else
						{
							double xAxisWheelValue = (((moveValueX) / (defaultGraph.GraphControl.PrimaryXAxis.Range.Max -
								   defaultGraph.GraphControl.PrimaryXAxis.Range.Min)) * System.Convert.ToDouble(horizontalScroll.Maximum));

							if (defaultGraph.GraphControl.PrimaryXAxis.ScrollBar != null &&
								defaultGraph.GraphControl.PrimaryXAxis.ZoomFactor != MinimumZoomfactor)
							{
								int val = Math.Max(defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.Minimum, ((defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.Value) - (ConverToInt32(xAxisWheelValue))));

								if (((defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.LargeChange) +
									val) > (defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.Maximum))
								{
									val = (defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.Maximum - (defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.LargeChange));
								}

								defaultGraph.GraphControl.PrimaryXAxis.ScrollBar.Value = val;
							}
						}

						// The Y axis scales by its own scrollbar maximum; a pointer below the
						// press point in data terms lowers the value, one above raises it.
						if (defaultGraph.GraphControl.PrimaryYAxis.ScrollBar != null)
						{
							if (panClickPointY > newDataPointY)
							{
								double yAxisWheelValue = (((moveValueY) / (defaultGraph.GraphControl.PrimaryYAxis.Range.Max -
								   defaultGraph.GraphControl.PrimaryYAxis.Range.Min)) * System.Convert.ToDouble(defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.Maximum));

								if (defaultGraph.GraphControl.PrimaryYAxis.ScrollBar != null &&
									defaultGraph.GraphControl.PrimaryYAxis.ZoomFactor != MinimumZoomfactor)
								{
									int val = Math.Max(defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.Minimum, ((defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.Value) - (ConverToInt32(yAxisWheelValue))));

									if (((defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.LargeChange) +
										val) > (defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.Maximum))
									{
										val = (defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.Maximum - (defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.LargeChange));
									}

									defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.Value = val;
								}
							}
							else
							{
								double yAxisWheelValue = (((moveValueY) / (defaultGraph.GraphControl.PrimaryYAxis.Range.Max -
								  defaultGraph.GraphControl.PrimaryYAxis.Range.Min)) * System.Convert.ToDouble(defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.Maximum));

								if (defaultGraph.GraphControl.PrimaryYAxis.ScrollBar != null &&
									defaultGraph.GraphControl.PrimaryYAxis.ZoomFactor != MinimumZoomfactor)
								{
									int val = ((defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.Value) + (ConverToInt32(yAxisWheelValue)));

									if (((defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.LargeChange) +
										val) > (defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.Maximum))
									{
										val = (defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.Maximum - (defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.LargeChange));
									}

									defaultGraph.GraphControl.PrimaryYAxis.ScrollBar.Value = val;
								}
							}
						}
					}
					defaultGraph.ResumeLayout();
				}
			}
			else
			{
				byte[] imgBuff = Resources.PanReady;
				MemoryStream ms = new MemoryStream(imgBuff, 0, imgBuff.Length, false, true);
				Cursor img = new Cursor(ms);
				Cursor.Current = img;
			}
		}

		/// <summary>
		/// Saturates at the int limits instead of overflowing; within range, Convert.ToInt32 rounds
		/// halves to even, so 2.5 gives 2. A NaN passes both checks and makes Convert.ToInt32 throw
		/// OverflowException.
		/// </summary>
		private int ConverToInt32(double doubleValue)
		{
			if (doubleValue > int.MaxValue)
			{
				return int.MaxValue;
			}
			else
			{
				if (doubleValue < int.MinValue)
				{
					return int.MinValue;
				}
				else
				{
					return (System.Convert.ToInt32(doubleValue));
				}
			}
		}

		/// <summary>
		/// Candidate leading values for a nice step, so every step is 1, 2, 5 or 10 times a power
		/// of ten.
		/// </summary>
		private static readonly double[] c_intervalDivs = new double[] { 1, 2, 5, 10 };

		private void defaultGraph_MouseUp(object sender, MouseEventArgs e)
		{
			mouseDown = false;
		}

		/// <summary>
		/// Stores the data coordinates under the pointer at the press; later moves measure the drag
		/// from them.
		/// </summary>
		private void defaultGraph_MouseDown(object sender, MouseEventArgs e)
		{
			byte[] imgBuff = Resources.PanReady;
			MemoryStream ms = new MemoryStream(imgBuff, 0, imgBuff.Length, false, true);
			Cursor img = new Cursor(ms);
			Cursor.Current = img;

			mouseDown = true;
			Point value = new Point(e.X, e.Y);
			if (defaultGraph != null)
			{
				panClickPointX = defaultGraph.GraphControl.ChartArea.GetValueByPoint(value).X;
				panClickPointY = defaultGraph.GraphControl.ChartArea.GetValueByPoint(value).YValues[0];
			}
		}

		public void ShowLegend(bool show)
		{
			// Legend visibility is taken from ShowLegendChecked, so the host sets that property
			// before calling.
			LegendsVisible = ShowLegendChecked;
		}

		public bool ShowLegendChecked { get; set; }

		/// <summary>
		/// Shows or hides the cursors of the selected trace, only when a trace is selected and its
		/// cursors can be configured; ShowCursors is stored on the trace so view switches can
		/// recreate them.
		/// </summary>
		public void ShowCursors(bool show)
		{
			ChannelGraphInfo selectedChannelGraph = null;
			TraceGraphInfo selectedTrace = null;
			bool found = GetChannelAndTraceSelected(out selectedTrace, out selectedChannelGraph);

			if (found)
			{
				if (selectedTrace.CanConfigureCursor)
				{
					GraphControl currGraph = null;
					if (AllowMultiview)
					{
						currGraph = graphControlsList[selectedChannelGraph.Id].GraphControl;
					}
					else
					{
						currGraph = defaultGraph.GraphControl;
					}
					selectedTrace.ShowCursors = show;
					ConfigureCursors(currGraph, selectedTrace.Series, show);
				}
			}
		}

		/// <summary>
		/// Adding creates two cursors in the series colour, the second switched with
		/// HorizontalMove(true), so adding twice for one series leaves four. Removing takes every
		/// cursor bound to the series, collected first so the collection is not changed during
		/// enumeration.
		/// </summary>
		private void ConfigureCursors(GraphControl graphControl, ChartSeries chartSeries, bool isAddCursor)
		{
			Color color = chartSeries.Style.Interior.BackColor;
			if (isAddCursor)
			{
				//add cursors
				ChartInteractiveCursor cursor = new ChartInteractiveCursor(chartSeries, color);
				graphControl.ChartArea.InteractiveCursors.Add(cursor);
				ChartInteractiveCursor cursor1 = new ChartInteractiveCursor(chartSeries, color);
				graphControl.ChartArea.InteractiveCursors.Add(cursor1);
				cursor1.HorizontalMove(true);
			}
			else
			{
				List<ChartInteractiveCursor> removeCursors = new List<ChartInteractiveCursor>();
				//remove cursors
				foreach (ChartInteractiveCursor cursor in graphControl.ChartArea.InteractiveCursors)
				{
					if (cursor.Series == chartSeries)
					{
						removeCursors.Add(cursor);
					}
				}

				foreach (ChartInteractiveCursor cursor in removeCursors)
				{
					graphControl.ChartArea.InteractiveCursors.Remove(cursor);
				}

				removeCursors.Clear();
			}
		}

		/// <summary>
		/// Area zoom on the default graph follows ZoomAreaChecked on both axes, and Pan is enabled
		/// only while it is off, keeping the two drag modes apart.
		/// </summary>
		public void ZoomArea()
		{
			Enable("ZoomArea", !AllowMultiview);
			defaultGraph.GraphControl.EnableXZooming = ZoomAreaChecked;
			defaultGraph.GraphControl.EnableYZooming = ZoomAreaChecked;
			Enable("Pan", !ZoomAreaChecked);
		}

		/// <summary>
		/// In multiview every container zooms out and the shared scrollbar is synced from the last
		/// one enumerated; otherwise only the default graph zooms.
		/// </summary>
		public void ZoomOut()
		{
			if (AllowMultiview && graphControlsList.Count > 0)
			{
				GraphControl currGraph = null;
				foreach (KeyValuePair<string, GraphControlContainer> graphControl in graphControlsList)
				{
					currGraph = graphControl.Value.GraphControl;
					ExcuteChartCommand(graphControl.Value.GraphControl, ChartCommands.ZoomOut);
				}
				ManageHorizantalScroll(currGraph);
			}
			else
			{
				ExcuteChartCommand(defaultGraph.GraphControl, ChartCommands.ZoomOut);
			}
		}

		/// <summary>
		/// Zooms out along X only, by enabling X zoom and disabling Y zoom around the command, then
		/// restoring both to ZoomAreaChecked. It runs when the scrollbar's zoom button is clicked.
		/// </summary>
		private void ZoomOutHorizantal()
		{
			//define behavior,when clicked : left to rigth

			if (AllowMultiview && graphControlsList.Count > 0)
			{
				GraphControl currGraph = null;
				foreach (KeyValuePair<string, GraphControlContainer> graphControl in graphControlsList)
				{
					currGraph = graphControl.Value.GraphControl;

					graphControl.Value.GraphControl.EnableYZooming = false;
					graphControl.Value.GraphControl.EnableXZooming = true;
					ChartCommands.ZoomOut.Execute(graphControl.Value.GraphControl, COMMAND_PARAMETER);
					graphControl.Value.GraphControl.EnableXZooming = ZoomAreaChecked;
					graphControl.Value.GraphControl.EnableYZooming = ZoomAreaChecked;
				}
				ManageHorizantalScroll(currGraph);
			}
			else
			{
				defaultGraph.GraphControl.EnableYZooming = false;
				defaultGraph.GraphControl.EnableXZooming = true;
				ChartCommands.ZoomOut.Execute(defaultGraph.GraphControl, COMMAND_PARAMETER);
				defaultGraph.GraphControl.EnableXZooming = ZoomAreaChecked;
				defaultGraph.GraphControl.EnableYZooming = ZoomAreaChecked;
			}
		}

		/// <summary>
		/// Mirrors ZoomOut with the zoom-in command.
		/// </summary>
		public void ZoomIn()
		{
			if (AllowMultiview && graphControlsList.Count > 0)
			{
				GraphControl currGraph = null;
				foreach (KeyValuePair<string, GraphControlContainer> graphControl in graphControlsList)
				{
					currGraph = graphControl.Value.GraphControl;
					ExcuteChartCommand(graphControl.Value.GraphControl, ChartCommands.ZoomIn);
				}
				ManageHorizantalScroll(currGraph);
			}
			else
			{
				ExcuteChartCommand(defaultGraph.GraphControl, ChartCommands.ZoomIn);
			}
		}

		/// <summary>
		/// Shows the shared scrollbar only while the axis is zoomed in, that is while 1 /
		/// ZoomFactor is above 1 (a ZoomFactor of 0.25 gives 4), and copies the axis scrollbar's
		/// limits, steps and value into it.
		/// </summary>
		private void ManageHorizantalScroll(GraphControl control)
		{
			if (control == null) { return; }

			ChartAxis primaryXAxis = control.PrimaryXAxis;
			double currZoomValue = (1 / primaryXAxis.ZoomFactor);

			if (currZoomValue <= 1)
			{
				horizontalScroll.Visible = false;
			}
			else
			{
				horizontalScroll.Visible = true;
				horizontalScroll.Minimum = 0;
				horizontalScroll.Maximum = primaryXAxis.ScrollBar.Maximum;
				horizontalScroll.LargeChange = primaryXAxis.ScrollBar.LargeChange;
				horizontalScroll.SmallChange = primaryXAxis.ScrollBar.SmallChange;
				horizontalScroll.Value = primaryXAxis.ScrollBar.Value;
			}
		}

		/// <summary>
		/// Manages the axis zooming for zoomin and zoomout
		/// </summary>
		private void ManageAxisZooming(GraphControl graphControl, bool enable)
		{
			// Enabling turns zooming on for both axes; disabling sets both back to ZoomAreaChecked
			// rather than switching them off.
			if (graphControl != null)
			{
				if (enable)
				{
					graphControl.EnableXZooming = enable;
					graphControl.EnableYZooming = enable;
				}
				else
				{
					graphControl.EnableXZooming = enable || ZoomAreaChecked;
					graphControl.EnableYZooming = enable || ZoomAreaChecked;
				}
			}
		}

		public bool ZoomAreaChecked
		{
			get
			{
				return _ZoomAreaChecked;
			}
			set
			{
				// Stored and passed on to the containers of the current view.
				_ZoomAreaChecked = value;
				if (AllowMultiview)
				{
					foreach (KeyValuePair<string, GraphControlContainer> graphControl in graphControlsList)
					{
						graphControl.Value.ZoomAreaChecked = _ZoomAreaChecked;
					}
				}
				else
				{
					defaultGraph.ZoomAreaChecked = _ZoomAreaChecked;
				}
			}
		}

		/// <summary>
		/// Recomputes the zoom tool state after any X or Y zoom. In multiview the first container
		/// in enumeration order is examined, whichever graph raised the event.
		/// </summary>
		private void PrimaryAxis_Zoomed(object sender, EventArgs e)
		{
			if (AllowMultiview)
			{
				if (graphControlsList.Count > 0)
				{
					//get last added control
					foreach (KeyValuePair<string, GraphControlContainer> graphControl in graphControlsList)
					{
						GraphControl control = graphControl.Value.GraphControl;
						if (control != null)
						{
							ActivateZoomButton(control.PrimaryXAxis, control.PrimaryYAxis);
							break;
						}
					}
				}
			}
			else
			{
				if (defaultGraph != null)
				{
					ChartAxis xAxis = defaultGraph.GraphControl.PrimaryXAxis;
					ChartAxis yAxis = defaultGraph.GraphControl.PrimaryYAxis;
					ActivateZoomButton(xAxis, yAxis);
				}
			}
		}

		/// <summary>
		/// Syncs the shared scrollbar with a zoomed X axis in single view. Maximum is precision
		/// times 1 / ZoomFactor times the interval count, and LargeChange is the interval count
		/// times precision, so the thumb covers the visible fraction. Example: precision 100,
		/// ZoomFactor 0.5 and 10 intervals give a maximum of 2000 and a large change of 1000; a
		/// scroll position of 0.25 gives a value of 500.
		/// </summary>
		private void PrimaryXAxis_Zoomed(object sender, EventArgs e)
		{
			ChartAxis xAxis = sender as ChartAxis;
			if (xAxis != null)
			{
				//invoke horizantal scrollbar
				if (!AllowMultiview || graphControlsList.Count <= 0)
				{
					MinMaxInfo zoomedRange = xAxis.ZoomedRange;
					double currZoomValue = (1 / xAxis.ZoomFactor);
					double position = xAxis.GetScrollBarValueFromZoomPosition();

					if (currZoomValue <= 1)
					{
						horizontalScroll.Visible = false;
					}
					else
					{
						horizontalScroll.Visible = true;
						horizontalScroll.Minimum = 0;
						horizontalScroll.Maximum = (int)Math.Round(defaultGraph.GraphControl.ScrollPrecision * currZoomValue * zoomedRange.NumberOfIntervals);
						horizontalScroll.LargeChange = zoomedRange.NumberOfIntervals * defaultGraph.GraphControl.ScrollPrecision;
						horizontalScroll.SmallChange = defaultGraph.GraphControl.ScrollPrecision;

						//move horizantal scroll
						int value = (int)Math.Max(0, Math.Round(horizontalScroll.Maximum * position));
						horizontalScroll.Value = value;
					}
				}
			}
		}

		/// <summary>
		/// Moves each graph's X zoom position to value / Maximum, so 500 of 2000 gives 0.25; graphs
		/// whose InZoomTransaction is true are left alone.
		/// </summary>
		private void horizontalScroll_ValueChanged(object sender, ChartScrollBarValueChangedEventArgs args)
		{
			if (AllowMultiview)
			{
				foreach (KeyValuePair<string, GraphControlContainer> graphControl in graphControlsList)
				{
					if (!graphControl.Value.GraphControl.InZoomTransaction)
					{
						double value1 = ((double)(horizontalScroll).Value / (double)(horizontalScroll.Maximum));
						graphControl.Value.GraphControl.PrimaryXAxis.ZoomPosition = value1;
					}
				}
			}
			else
			{
				if (!defaultGraph.GraphControl.InZoomTransaction)
				{
					double value2 = ((double)(horizontalScroll).Value / (double)(horizontalScroll.Maximum));
					defaultGraph.GraphControl.PrimaryXAxis.ZoomPosition = value2;
				}
			}
		}

		private void horizontalScroll_ZoomButtonClicked(object sender, ChartScrollBarZoomButtonClickedEventArgs args)
		{
			ZoomOutHorizantal();
		}

		/// <summary>
		/// An axis counts as zoomed when its ZoomFactor is below 1; AutoScale and ZoomOut are
		/// enabled only while either axis is zoomed, and the zoomed flag also feeds
		/// UpdateButtonStatus.
		/// </summary>
		private void ActivateZoomButton(ChartAxis xAxis, ChartAxis yAxis)
		{
			zoomed = xAxis.ZoomFactor < 1 || yAxis.ZoomFactor < 1;
			Enable("AutoScale", zoomed);
			Enable("ZoomOut", zoomed);
		}

		/// <summary>
		/// Zooming is turned on for both axes while the command runs and then set back to
		/// ZoomAreaChecked, so the command works even with area zoom off and the user's choice is
		/// kept.
		/// </summary>
		private void ExcuteChartCommand(GraphControl control, ChartCommand command)
		{
			ManageAxisZooming(control, true);
			if (command != null && control != null)
			{
				command.Execute(control, COMMAND_PARAMETER);
			}

			ManageAxisZooming(control, false);
		}

		/// <summary>
		/// In single view the default graph saves itself. In multiview each container's snapshot is
		/// taken in graphControlsList order, the list is reversed, and the bitmaps are drawn one
		/// below another at the left edge; the canvas height is the sum of their heights.
		/// </summary>
		public void SaveTraceImage(string fileName, ImageFormat imgFormat)
		{
			if (AllowMultiview)
			{
				List<Bitmap> bitmaps = new List<Bitmap>();
				foreach (KeyValuePair<string, GraphControlContainer> graphControl in graphControlsList)
				{
					bitmaps.Add(graphControl.Value.GraphControl.SaveImage());
				}

				Bitmap[] baseBitmaps = bitmaps.ToArray();
				// SwitchToMultiView fills graphControlsList from the last channel to the first, so
				// reversing puts those containers back in channel order.
				Array.Reverse(baseBitmaps);
				bitmaps = new List<Bitmap>(baseBitmaps);

				int totalHeight = 0;
				int maxWidth = 0;

				foreach (Bitmap bitmap in bitmaps)
				{
					maxWidth = bitmap.Width;
					totalHeight += bitmap.Height;
				}

				using (Bitmap finalBitmap = new Bitmap(maxWidth, totalHeight))
				{
					using (var g = Graphics.FromImage(finalBitmap))
					{
						g.InterpolationMode = System.Drawing.Drawing2D.InterpolationMode.HighQualityBicubic;
						int currHeight = 0;

						foreach (Bitmap bitmap in bitmaps)
						{
							g.DrawImage(bitmap, new Rectangle(0, currHeight, bitmap.Width, bitmap.Height), new Rectangle(0, 0, bitmap.Width, bitmap.Height), GraphicsUnit.Pixel);
							currHeight += bitmap.Height;
						}
						g.Save();
					}

					finalBitmap.Save(fileName, imgFormat);
				}
			}
			else
			{
				defaultGraph.GraphControl.SaveImage(fileName);
			}
		}

		/// <summary>
		/// Resets zooming and sets the X axis to the nice range of all data; in multiview every
		/// container gets the same range and the scrollbar is synced from the last one. AutoScale
		/// stays enabled only in the Ready state.
		/// </summary>
		public void AutoScale()
		{
			if (AllowMultiview && graphControlsList.Count > 0)
			{
				GraphControl currGraph = null;
				foreach (KeyValuePair<string, GraphControlContainer> graphControl in graphControlsList)
				{

					ExcuteChartCommand(graphControl.Value.GraphControl, ChartCommands.ResetZooming);
					graphControl.Value.GraphControl.PrimaryXAxis.Range = GetXAxisNiceRange();
					currGraph = graphControl.Value.GraphControl;
				}
				ManageHorizantalScroll(currGraph);
			}
			else
			{
				ExcuteChartCommand(defaultGraph.GraphControl, ChartCommands.ResetZooming);
				defaultGraph.GraphControl.PrimaryXAxis.Range = GetXAxisNiceRange();
			}
			Enable("AutoScale", (ScopesStatusManagement == ScopeGUI.ScopeStates.Ready));
		}

		/// <summary>
		/// Disables DeleteAllTrace until UpdateLegends enables it again.
		/// </summary>
		public void DisableDeleteAllTrace()
		{
			Enable("DeleteAllTrace", false);
		}
	}
}
