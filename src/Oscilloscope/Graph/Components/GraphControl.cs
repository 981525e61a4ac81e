using Oscilloscope.Graph.Data;
using Syncfusion.Windows.Forms.Chart;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Windows.Forms;
using Oscilloscope.Graph.Properties;
using ScopeGUI;
using Syncfusion.Drawing;
using Syncfusion.Windows.Forms;

namespace Oscilloscope.Graph.Components
{
    /// <summary>
    /// Represents the GraphControl compound user control.
    /// </summary>
    /// <remarks>
    /// This control represents a graph view of the data 
    /// received from the measurement device. 
    /// </remarks>
    [ToolboxItem(false)]
    public class GraphControl : ChartControl
    {
        /// <summary>
        /// Sentinel for "no trace under the last click"; the context menu opening and both menu
        /// handlers test against this value.
        /// </summary>
        private const int INVALID_REGION_INDEX = -1;

        /// <summary>
        /// Last mouse position seen by MouseMove, so a move event with an unchanged position does
        /// not restart the hover-tip delay.
        /// </summary>
        private Point m_lastMousePoint = Point.Empty;

        // True if we allow the graph to show a grid view.
        private bool allowGridView;

        // Index to the series region that a mouse click event happened.
        private int clickedSeriesIndex = INVALID_REGION_INDEX;

        // The unit count corresponding to each axes.
        private readonly Dictionary<string, int> axesCount = new Dictionary<string, int>();

        // Axes list to display the channels and display yaxes.
        private readonly Dictionary<string, ChartAxis> axisList = new Dictionary<string, ChartAxis>();

        // Designer components.
        private IContainer components;
        private ContextMenuStrip graphContextMenu;
        private ToolStripMenuItem toolStripDeleteTrace;
        private ToolStripMenuItem toolStripAddTraceComment;

        #region Events

        /// <summary>
        /// This event is raised when the user has requested a trace of the channel
        /// to be removed.
        /// </summary>
        [Category("Scope Graph Component"),
        Browsable(true)]
        public event EventHandler<TraceEventArgs> TraceRemove;

        /// <summary>
        /// This event is raised when the user has request a comment to be added to a
        /// specific trace of the channel.
        /// </summary>
        [Browsable(true),
        Category("Scope Graph Component")]
        public event EventHandler<TraceEventArgs> TraceCommentAdd;

        /// <summary>
        /// This event is raised when the user has selected a trace and opted for
        /// detail view.
        /// </summary>
        [Category("Scope Graph Component"),
        Browsable(true)]
        public event EventHandler<TraceEventArgs> TraceSelected;

        #endregion

        #region Properties

        [Browsable(true),
        Category("Scope Graph Component")]
        public bool AllowGridView
        {
            get { return allowGridView; }
            set
            {
                allowGridView = value;
                PrimaryXAxis.DrawGrid = allowGridView;
            }
        }

        [Category("Scope Graph Component"),
        Browsable(true)]
        public DashStyle DashStyle
        {
            get { return PrimaryYAxis.GridLineType.DashStyle; }
            set 
            {
                PrimaryYAxis.GridLineType.DashStyle = value;
                PrimaryXAxis.GridLineType.DashStyle = value;
            }
        }

        [Browsable(true),
        Category("Scope Graph Component")]
        public Color GraphBackgroundColor
        {
            get { return ChartInterior.BackColor; }
            set { ChartInterior = new BrushInfo(value); }
        }

        [Category("Scope Graph Component"),
        Browsable(true)]
        public double YAxisMaxValue { get; set; }

        private Color xAxisColor;
        [Browsable(true),
        Category("Scope Graph Component")]
        public Color XAxisColor
        {
            get
            {
                return xAxisColor;
            }

            set
            {
                if (xAxisColor != value)
                {
                    xAxisColor = value;
                    PrimaryXAxis.LineType.ForeColor = xAxisColor;
                }
            }
        }

        /// <summary>
        /// Obtains the axes which are displayed on the chart.
        /// </summary>
        public Dictionary<string, ChartAxis> AxisList
        {
            get { return axisList; }
        }

        #endregion

        // Default gridline color.
        readonly Color _GridColor = Color.FromArgb(192, 192, 255);

        /// <summary>
        /// Initializes a new instance of the GraphControl class.
        /// </summary>
        public GraphControl()
            : base(false)
        {
            // Runs first because it creates the components container, which the Disposer
            // registration further down adds to.
            InitializeComponent();

            ImprovePerformance = true;
            NeedPerformance = true;
            DropSeriesPoints = true;

            this.ChartRegionClick += new ChartRegionMouseEventHandler(GraphControl_ChartRegionClick);
            this.MouseMove += new MouseEventHandler(GraphControl_MouseMove);
            this.MouseDown += new MouseEventHandler(GraphControl_MouseDown);
            this.MouseLeave += new EventHandler(GraphControl_MouseLeave);


            PrimaryXAxis.DimensionsChanged += PrimaryXAxis_DimensionsChanged;

            // The built-in chart tooltips stay off; hover tips come from the ToolTipAdv and its
            // two timers below.
            ShowToolTips = false;

            xAxisColor = Color.Black;
            m_toolTip = new ToolTipAdv(this);
            m_toolTip.BackgroundColor = new BrushInfo(SystemColors.Info);
            m_toolTip.ForeColor = SystemColors.InfoText;
            m_toolTip.BorderStyle = BorderStyle.FixedSingle;
            m_toolTipTimer = new Timer();
            // Hover delay: the tip shows only after the pointer has rested for 1000 ms with no
            // button pressed.
            m_toolTipTimer.Interval = Constants.TOOLTIP_INTERVAL;

            m_toolTipTimer.Tick += new EventHandler(ToolTipTick);
            m_toolTipTimer_Stop = new Timer();
            // Auto-hide: a tip that is showing is closed after 5000 ms.
            m_toolTipTimer_Stop.Interval = Constants.TOOLTIP_INTERVAL_CLOSE;
            m_toolTipTimer_Stop.Tick += new EventHandler(ToolTipTick1);

            // Note:
            // The chart control does not implement IDisposable explicitly for
            // its axes, so the axes were not getting destroyed together with
            // the control. This is a work around to explicitly dispose the
            // axis related resources while disposing the scope gui.
            if (components == null)
            {
                components = new Container();
            }
            // Dispose walks the components container, so OnDispose runs when this control is
            // disposed, before base.Dispose.
            components.Add(new Disposer(OnDispose));

            // The primary Y axis stays hidden; each unit gets its own vertical axis in SeriesAdd
            // instead.
            PrimaryYAxis.IsVisible = false;
            PrimaryXAxis.GridLineType.ForeColor = _GridColor;
        }

        /// <summary>
        /// This method is invoked when the primary X axis dimension changes.
        /// This is required because in zoomed mode, as the tooltip distance
        /// is fixed from the tick label, therfore the tooltip is required to
        /// be hidden before it impacts on the other axes.
        /// </summary>        
        /// <param name="sender">Object of event generator.</param>
        /// <param name="e">Event arguments.</param>
        void PrimaryXAxis_DimensionsChanged(object sender, EventArgs e)
        {
            // If a tool tip is already being displayed, hide and disable the timer.
            if (m_toolTip_Visible)
            {
                // m_toolTip_Visible stays true here, so the next tick or mouse event calls
                // HidePopup again on a tip that is already hidden.
                m_toolTip.HidePopup(PopupCloseType.Accept);
                m_toolTipTimer_Stop.Enabled = false;
            }
        }

        /// <summary>
        /// Dispose method while closing the Scope GUI.
        /// </summary>
        /// <param name="disposing">Whether any unmanaged resource is to be freed.</param>
        void OnDispose(bool disposing)
        {
            this.ChartRegionClick -= new ChartRegionMouseEventHandler(GraphControl_ChartRegionClick);
            this.MouseMove -= new MouseEventHandler(GraphControl_MouseMove);
            this.MouseDown -= new MouseEventHandler(GraphControl_MouseDown);
            this.MouseLeave -= new EventHandler(GraphControl_MouseLeave);

            if (PrimaryXAxis != null)
                PrimaryXAxis.DimensionsChanged -= PrimaryXAxis_DimensionsChanged;

            // Dropping subscribers means no Trace event is raised to a host during or after
            // teardown.
            TraceRemove = null;
            TraceCommentAdd = null;
            TraceSelected = null;

            if (m_toolTipTimer != null)
            {
                m_toolTipTimer.Tick -= new EventHandler(ToolTipTick);
                m_toolTipTimer.Dispose();
                m_toolTipTimer = null;
            }

            if (m_toolTipTimer_Stop != null)
            {
                m_toolTipTimer_Stop.Tick -= new EventHandler(ToolTipTick1);
                m_toolTipTimer_Stop.Dispose();
                m_toolTipTimer_Stop = null;
            }

            if (m_toolTip != null)
            {
                m_toolTip.Dispose();
                m_toolTip = null;
            }
        }

        // Tool tip stuff start
        private ToolTipAdv m_toolTip;
        private bool m_toolTip_Visible;
        private Timer m_toolTipTimer;
        private Timer m_toolTipTimer_Stop; 

        /// <summary>
        /// Method that handles the tool tip timer tick event.
        /// Handles showing the mouse over tool tip when need be.
        /// </summary>
        /// <param name="sender">Object of event sender.</param>
        /// <param name="e">Event Arguments.</param>
        private void ToolTipTick(Object sender, EventArgs e)
        {
            // With no series there is nothing to hit-test, and Series[...] below would have no
            // valid index.
            if (Series.Count == 0)
            {
                return;
            }

            // The tip shows only when the pointer rests on a series line with no button pressed;
            // any other region hides a tip that is open.
            ChartRegion mouseHoverRegion = ChartRegions.HitTest(PointToClient(Control.MousePosition));

            // determine if a new pt is at the mouse location is A NOT
            if (mouseHoverRegion != null
                && Control.MouseButtons == MouseButtons.None
                && mouseHoverRegion.Type == ChartRegionType.SeriesLine)
            {
                // The x,y raw values are taken from the mouse position
                ChartPoint ptValue = ChartArea.GetValueByPoint(PointToClient(Control.MousePosition));
                // calculate the exact point from x value, making exact snap to line
                Point pt = ChartArea.GetPointByValue(ptValue);

                // Obtain the series which corresponds to the data that has been clicked.
                ChartSeries series = Series[mouseHoverRegion.SeriesIndex];
                // Y comes from the snapped pixel point, converted through that series' own Y axis,
                // since each unit has its own scale.
                double yValue = series.YAxis.GetRealValue(pt);
                string yAxisLabel = series.YAxisLabel;
                string xAxisLabel = series.XAxisLabel;
                string seriesLabel = series.Text;

                string text = string.Empty;
                // Rounding follows the axis, and axis_VisibleRangeChanged keeps that value matched
                // to the current zoom.
                int yRoundPlaces = Series[mouseHoverRegion.SeriesIndex].YAxis.RoundingPlaces;
                int xRoundPlaces = Series[mouseHoverRegion.SeriesIndex].XAxis.RoundingPlaces;
               
                // A millisecond X axis is shown in readable time units; any other X unit prints
                // the raw rounded value with its label.
                if("ms".Equals(xAxisLabel))
                {
                    text = string.Format(Resources.TOOLTIP_FORMAT,
                        seriesLabel,
                        GetFormatedLabel(ptValue.X),
                        Math.Round(yValue,yRoundPlaces) + " " + yAxisLabel);
                }
                else
                {
                    text = string.Format(Resources.TOOLTIP_FORMAT,
                        seriesLabel,
                        Math.Round(ptValue.X, xRoundPlaces) + " " + xAxisLabel,
                        Math.Round(yValue, yRoundPlaces) + " " + yAxisLabel);
                }

                Point loc = Control.MousePosition;
                // Offset 10 px right and down so the popup does not sit under the cursor.
                loc.Offset(Constants.TOOLTIP_OFFSET_X, Constants.TOOLTIP_OFFSET_Y);
                m_toolTip.Text = text;
                m_toolTip.ShowPopup(loc);
                m_toolTip_Visible = true;
                m_toolTipTimer_Stop.Enabled = true;
                // The hover timer stops so the tip is not rebuilt each second; the next real mouse
                // move re-arms it.
                m_toolTipTimer.Enabled = false;
            }
                // this can happen if the user rolls off the graph or is on the graph but not over a valid point
            else if (m_toolTip_Visible)
            {
                m_toolTip.HidePopup(PopupCloseType.Accept);
                m_toolTip_Visible = false;
                m_toolTipTimer_Stop.Enabled = false;
            }
        }

        /// <summary>
        /// Method that handles the timer tick event.
        /// Used to stop the tool tip once visible for more than 5 seconds.
        /// </summary>
        /// <param name="sender">Object of event sender.</param>
        /// <param name="e">Event arguments</param>
        private void ToolTipTick1(object sender, EventArgs e)
        {
            if (m_toolTip_Visible)
            {
                m_toolTip.HidePopup(PopupCloseType.Accept);
                m_toolTip_Visible = false;
                m_toolTipTimer_Stop.Enabled = false;
            }
        }

        /// <summary>
        /// Get formatted x axis label.
        /// </summary>
        /// <param name="value">Value to be formatted.</param>
        /// <returns>The formatted label text.</returns>
        private string GetFormatedLabel(double value)
        {
            string labelText = string.Empty;
            // The cast applies to value before the multiplication, so the fraction of a
            // millisecond is dropped: 1500.7 becomes 1500 ms.
            TimeSpan ts = new TimeSpan((long)value * TimeSpan.TicksPerMillisecond);
            // Under one second the label is in ms with 3 decimals, e.g. 12.3456 gives 12.346.
            if (value < 1000 && value > -1000)
            {
                labelText = string.Format(Resources.AxisLabel_0_ms,Math.Round(value,3));
            }
            else if (value < 120000 && value > -120000)
            {
                // Under two minutes the label is in whole seconds; e.g. 65250 ms gives 60 + 5 = 65
                // s and 250 ms.
                int minutes = ts.Minutes * 60;
                int seconds = minutes + ts.Seconds;
                int milliseconds = ts.Milliseconds;
                if (milliseconds == 0)
                {
                    labelText = string.Format(Resources.AxisLabel_0_sec,seconds);
                }
                else
                {
                    labelText = string.Format(Resources.AxisLabel_0_sec_1_ms, seconds, milliseconds);
                }
            }
            else if (value < 7200000 && value > -7200000)
            {
                // Under two hours the label is in minutes and seconds, and leftover milliseconds
                // are not shown.
                int minutes = ts.Hours * 60;
                int minutes_ = minutes + ts.Minutes;
                int seconds = ts.Seconds;
                if (seconds == 0)
                {
                    labelText = string.Format(Resources.AxisLabel_0_min, minutes_);
                }
                else
                {
                    labelText = string.Format(Resources.AxisLabel_0_min_1_sec, minutes_, seconds);
                }
            }
            else
            {
                // From two hours up, days fold into hours, e.g. 26 h 5 min; the seconds part shows
                // only when it is non-zero.
                int hours = ts.Days * 24;
                int hours_ = hours + ts.Hours;
                int seconds = ts.Seconds;
                if (seconds == 0)
                {
                    labelText = string.Format(Resources.AxisLabel_0_hr_1_min, hours_, ts.Minutes);
                }
                else
                {
                    labelText = string.Format(Resources.AxisLabel_0_hr_1_min_2_sec, hours_, ts.Minutes, seconds);
                }
            }
            return labelText;
        }

        /// <summary>
        /// Handles the mouse leave event of the graph control instance.
        /// </summary>
        /// <param name="sender">Object of event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void GraphControl_MouseLeave(object sender, EventArgs e)
        {
            if (Series.Count == 0)
            {
                return;
            }
            m_toolTipTimer.Enabled = false;
            m_toolTipTimer_Stop.Enabled = false;
            if (m_toolTip_Visible)
            {
                m_toolTip.HidePopup(PopupCloseType.Accept);
                m_toolTip_Visible = false;
            }
        }

        /// <summary>
        /// Handles hiding the tool tip when the need be.
        /// </summary>
        /// <param name="sender">Sender caller calling this event.</param>
        /// <param name="e">The arguments associated with the event.</param>
        private void GraphControl_MouseDown(object sender, MouseEventArgs e)
        {
            if (Series.Count == 0)
            {
                return;
            }
            // If a tool tip is already being displayed, hide it then.
            if (m_toolTip_Visible)
            {
                m_toolTip.HidePopup(PopupCloseType.Accept);
                m_toolTip_Visible = false;
                m_toolTipTimer_Stop.Enabled = false;
            }
        }

        /// <summary>
        /// Handles the mouse move event of the graph control.
        /// </summary>
        /// <param name="sender">Object of event sender.</param>
        /// <param name="e">Event arguments.</param>
        private void GraphControl_MouseMove(object sender, MouseEventArgs e)
        {
            if (Series.Count == 0)
            {
                return;
            }
            Point loc = new Point(e.X, e.Y);

            // Windows Forms can raise MouseMove with no real motion, so the tip is reset only on
            // an actual position change.
            if (m_lastMousePoint != loc)
            {
                if (m_toolTip_Visible)
                {
                    m_toolTip.HidePopup();
                    m_toolTip_Visible = false;
                }

                // Disabling first restarts the full 1000 ms interval; the timer stays off while a
                // button is held.
                m_toolTipTimer.Enabled = false;
                m_toolTipTimer.Enabled = Control.MouseButtons == MouseButtons.None;
            }
            m_lastMousePoint = new Point(e.X, e.Y);
        }

        void GraphControl_ChartRegionClick(object sender, ChartRegionMouseEventArgs e)
        {
            if (e != null && e.Region != null)
            {
                // Set on every region click, so the context menu and its items work on the most
                // recent click only.
                clickedSeriesIndex = e.Region.SeriesIndex;
                if (clickedSeriesIndex != INVALID_REGION_INDEX)
                {
                    if (e.Region.Type == ChartRegionType.SeriesLine)
                    {
                        ChartSeries series = Model.Series[clickedSeriesIndex];
                        if (series != null && TraceSelected != null)
                        {
                            TraceSelected(this, new TraceEventArgs(null, series.Name));
                        }
                    }
                    else
                    {
                        // Regions that are not a series line do not count as a trace selection.
                        clickedSeriesIndex = INVALID_REGION_INDEX;
                    }
                }
            }
        }
        /// <summary>
        /// Raised when the context menu is getting opened.
        /// </summary>
        /// <param name="sender">Object of menu.</param>
        /// <param name="e">Cancel event instance.</param>
        void graphContextMenu_Opening(object sender, System.ComponentModel.CancelEventArgs e)
        {
            if (clickedSeriesIndex == INVALID_REGION_INDEX)
            {
                // A right-click away from any trace shows no menu, so Delete and Add Comment
                // always have a target.
                e.Cancel = true;
            }
        }
        void toolStripAddTraceComment_Click(object sender, EventArgs e)
        {
            if (clickedSeriesIndex != INVALID_REGION_INDEX)
            {
                ChartSeries series = Model.Series[clickedSeriesIndex];
                if (series != null && TraceCommentAdd != null)
                {
                    TraceCommentAdd(sender, new TraceEventArgs(null, series.Name));
                }
            }
        }
        void toolStripDeleteTrace_Click(object sender, EventArgs e)
        {
            if (clickedSeriesIndex != INVALID_REGION_INDEX)
            {
                ChartSeries series = Model.Series[clickedSeriesIndex];
                if (series != null && TraceRemove != null)
                {
                    TraceRemove(sender, new TraceEventArgs(null, series.Name));
                }
            }
        }

        /// <summary>
        /// Adds the display for received data.
        /// </summary>
        /// <param name="channelGraphInfo">Channel info object.</param>
        /// <param name="traceInfo">Specific trace info object.</param>
        internal void SeriesAdd(ChannelGraphInfo channelGraphInfo, TraceGraphInfo traceInfo)
        {            
            string key = channelGraphInfo.Unit;
            
            // If the axes with same unit exists.
            if (axisList.ContainsKey(key))
            {
                // This unit already has an axis; only the count of series sharing it goes up.
                int axisCnt = axesCount[key];
                axesCount[key]++;
            }
                // Newly added unit of this channel.
            else
            {
                //create axis                
                ChartAxis axis = new ChartAxis(ChartOrientation.Vertical);

                axis.GridLineType.ForeColor = _GridColor;
                axis.DesiredIntervals = 10;
                axis.EdgeLabelsDrawingMode = ChartAxisEdgeLabelsDrawingMode.HideCloseToEdge;
                axis.LabelAlignment = StringAlignment.Near;
                axis.LabelIntersectAction = ChartLabelIntersectAction.Hide;
                axis.MakeBreaks = false;
                // PreferZero off lets the axis fit the data range instead of stretching it to
                // include zero.
                axis.PreferZero = false;

                axis.ForeColor = channelGraphInfo.Color;
                axis.TitleColor = channelGraphInfo.Color;
                axis.LineType.Width = 1.5f;
                axis.LineType.ForeColor = channelGraphInfo.Color;
                axis.Title = channelGraphInfo.LabelY;
                
                Axes.Add(axis);
                axisList.Add(key, axis);
                axesCount.Add(key, 1);
                // Keeps RoundingPlaces on this axis matched to the zoom level, as the hover tips
                // read it.
                axis.VisibleRangeChanged += new EventHandler(axis_VisibleRangeChanged);
            }
            // Now in both cases, set the Y axis.
            traceInfo.DataSeries.YAxis = axisList[key];
            Series.Add(traceInfo.DataSeries);

            //Assigning labels
            Series[traceInfo.Id].XAxisLabel = channelGraphInfo.LabelX;
            Series[traceInfo.Id].YAxisLabel = channelGraphInfo.LabelY;
            Series[traceInfo.Id].Text = channelGraphInfo.DisplayText;
        }

        /// <summary>
        /// Handles rounding operation for the y axis.
        /// </summary>
        /// <param name="sender">Object of event sender.</param>
        /// <param name="e">Event arguments.</param>
        void axis_VisibleRangeChanged(object sender, EventArgs e)
        {            
            ChartAxis currentAxis = sender as ChartAxis;
            if(currentAxis == null)
            {
                return;
            }

            // Smaller tick intervals give more decimals: an interval of 0.00005 gives 5 places,
            // 0.005 gives 3. Anything coarser also stays at 3.
            if (currentAxis.Range.Interval >= -0.000001 && currentAxis.Range.Interval <= 0.000001)
            {
                currentAxis.RoundingPlaces = 7;
            }
            else if (currentAxis.Range.Interval >= -0.00001 && currentAxis.Range.Interval <= 0.00001)
            {
                currentAxis.RoundingPlaces = 6;
            }
            else if (currentAxis.Range.Interval >= -0.0001 && currentAxis.Range.Interval <= 0.0001)
            {
                currentAxis.RoundingPlaces = 5;
            }
            else if (currentAxis.Range.Interval >= -0.001 && currentAxis.Range.Interval <= 0.001)
            {
                currentAxis.RoundingPlaces = 4;
            }
            else if (currentAxis.Range.Interval >= -0.01 && currentAxis.Range.Interval <= 0.01)
            {
                currentAxis.RoundingPlaces = 3;
            }
            else
            {
                currentAxis.RoundingPlaces = 3;
            }
        }

        /// <summary>
        /// Only the per-unit axes and their counts are cleared here; the series themselves stay in
        /// Series.
        /// </summary>
        internal void SeriesClear()
        {            
            foreach (KeyValuePair<string, ChartAxis> keyValPair in axisList)
            {
                Axes.Remove(keyValPair.Value);
            }
            axisList.Clear();
            axesCount.Clear();            
        }

        internal void UpdateColor(ChannelGraphInfo channelGraphInfo)
        {
            // Colours are per unit, so every series sharing this axis shows the new colour.
            if (axisList.ContainsKey(channelGraphInfo.Unit))
            {       
                ChartAxis axis = axisList[channelGraphInfo.Unit];     
                axis.LineType.ForeColor = channelGraphInfo.Color;
                axis.ForeColor = channelGraphInfo.Color;
                axis.TitleColor = channelGraphInfo.Color;
            }            
        }


        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                {
                    components.Dispose();
                }                
            }

            base.Dispose(disposing);
        }

        /// <summary>
        /// Removes the series and adjusts the axes of the chart accordingly.
        /// </summary>
        /// <param name="channelGraphInfo">Channel info object for which axis is required.</param>
        /// <param name="traceGraphInfo">Trace info object.</param>
        internal void SeriesRemove(ChannelGraphInfo channelGraphInfo, TraceGraphInfo traceGraphInfo)
        {
            string key = channelGraphInfo.Unit;
            if (axisList.ContainsKey(key))
            {
                int axisCnt = axesCount[key];
                // The last series on this unit takes its axis and count with it, so SeriesAdd
                // builds a fresh axis for the unit next time.
                if (axisCnt == 1)
                {
                    //REMOVE AN AXIS TYPE also...
                    ChartAxis axis = axisList[key];
                    Axes.Remove(axis);
                    axisList.Remove(key);                    
                    axesCount.Remove(key);
                }
                else
                {                    
                    // Other series still use this unit's axis, so it stays and its count drops by
                    // one.
                    axesCount[key] = --axesCount[key];
                }
            }
            // Runs even when the unit has no axis entry.
            Series.Remove(traceGraphInfo.Series);
        }

        /// <summary>
        /// Builds the context menu and the default chart layout.
        /// </summary>
        private void InitializeComponent()
        {
            components = new Container();
            ComponentResourceManager resources = new ComponentResourceManager(typeof(GraphControl));
            graphContextMenu = new ContextMenuStrip(components);
            toolStripDeleteTrace = new ToolStripMenuItem();
            toolStripAddTraceComment = new ToolStripMenuItem();
            graphContextMenu.SuspendLayout();
            SuspendLayout();

            // graphContextMenu
            resources.ApplyResources(graphContextMenu, "graphContextMenu");
            graphContextMenu.Items.AddRange(new ToolStripItem[] {
                toolStripDeleteTrace,
                toolStripAddTraceComment});
            graphContextMenu.Name = "graphContextMenu";
            graphContextMenu.Opening += new CancelEventHandler(graphContextMenu_Opening);

            // toolStripDeleteTrace
            toolStripDeleteTrace.Image = Resources.delete;
            toolStripDeleteTrace.Name = "toolStripDeleteTrace";
            resources.ApplyResources(toolStripDeleteTrace, "toolStripDeleteTrace");
            toolStripDeleteTrace.Click += new EventHandler(toolStripDeleteTrace_Click);

            // toolStripAddTraceComment
            toolStripAddTraceComment.Image = Resources.addcomment;
            toolStripAddTraceComment.Name = "toolStripAddTraceComment";
            resources.ApplyResources(toolStripAddTraceComment, "toolStripAddTraceComment");
            toolStripAddTraceComment.Click += new EventHandler(toolStripAddTraceComment_Click);

            // GraphControl
            AddRandomSeries = false;
            ContextMenuStrip = graphContextMenu;
            DisplayChartContextMenu = false;
            DisplaySeriesContextMenu = false;
            ElementsSpacing = 0;
            Legend.BackInterior = new BrushInfo(GradientStyle.BackwardDiagonal, Color.FromArgb(192, 255, 192), Color.Transparent);
            Legend.Font = (Font)resources.GetObject("GraphControl.Legend.Font");
            Legend.ItemsSize = new Size(10, 10);
            Legend.Location = (Point)resources.GetObject("GraphControl.Legend.Location");
            Legend.RepresentationType = ChartLegendRepresentationType.Rectangle;
            Legend.Spacing = 10;
            Legend.TabStop = false;
            Legend.Visible = (bool)resources.GetObject("GraphControl.Legend.Visible");
            resources.ApplyResources(this, "$this");
            MinZoomFactorX = 0.002;
            PrimaryXAxis.DesiredIntervals = 10;
            PrimaryXAxis.EdgeLabelsDrawingMode = ChartAxisEdgeLabelsDrawingMode.HideCloseToEdge;
            PrimaryXAxis.ForceZero = true;
            PrimaryXAxis.LabelIntersectAction = ChartLabelIntersectAction.Hide;
            PrimaryXAxis.LabelRotateAngle = 45;
            PrimaryXAxis.Range = new MinMaxInfo(0, 1, 0.2);
            PrimaryXAxis.RangePaddingType = ChartAxisRangePaddingType.None;
            PrimaryXAxis.RangeType = ChartAxisRangeType.Set;
            PrimaryXAxis.RoundingPlaces = 4;
            PrimaryYAxis.DesiredIntervals = 10;
            PrimaryYAxis.EdgeLabelsDrawingMode = ChartAxisEdgeLabelsDrawingMode.HideCloseToEdge;
            PrimaryYAxis.LabelAlignment = StringAlignment.Near;
            PrimaryYAxis.LabelIntersectAction = ChartLabelIntersectAction.Hide;
            PrimaryYAxis.PreferZero = false;
            PrimaryYAxis.RoundingPlaces = 3;
            ShadowColor = new BrushInfo();
            Title.Name = "Default";
            graphContextMenu.ResumeLayout(false);
            ResumeLayout(false);
        }
    }
}
