namespace Oscilloscope.Graph.Data
{
	using System.Collections.Generic;
	using System.Drawing;
	using ScopeGUI;

	/// <summary>
	/// One channel of the chart: its label, unit and colour, and the traces it holds.
	/// </summary>
	public class ChannelGraphInfo
	{
		private readonly Dictionary<string, TraceGraphInfo> traces = new Dictionary<string, TraceGraphInfo>();
		private Color color;
		private bool visible;

		public ChannelGraphInfo(string id, string displayText, string labelX, string labelY, Color color)
			: this(id, displayText, labelX, labelY, color, true)
		{
		}

		public ChannelGraphInfo(string id, string displayText, string labelX, string labelY, Color color, bool visible)
		{
			Id = id;
			DisplayText = displayText;
			LabelX = labelX;
			LabelY = labelY;
			this.color = color;
			this.visible = visible;
			ShowGridLines = true;
		}

		public string Id { get; private set; }

		public string DisplayText { get; set; }

		public string LabelX { get; set; }

		/// <summary>
		/// The unit of the channel, shown on its Y axis.
		/// </summary>
		public string LabelY { get; set; }

		/// <summary>
		/// Channels of one unit share one Y axis.
		/// </summary>
		public string Unit
		{
			get { return LabelY ?? string.Empty; }
		}

		public string DeviceName { get; set; }

		public string ParameterPath { get; set; }

		public Dictionary<string, TraceGraphInfo> Traces
		{
			get { return traces; }
		}

		/// <summary>
		/// The traces take the channel's colour.
		/// </summary>
		public Color Color
		{
			get { return color; }
			set
			{
				color = value;
				foreach (TraceGraphInfo trace in traces.Values)
				{
					trace.Color = color;
				}
			}
		}

		public bool Visible
		{
			get { return visible; }
			set
			{
				visible = value;
				foreach (TraceGraphInfo trace in traces.Values)
				{
					trace.Visible = visible;
				}
			}
		}

		public bool Selected { get; set; }

		public bool ShowGridLines { get; set; }

		public TraceDisplayType DisplayType { get; set; }

		/// <summary>
		/// True when any of its traces shows cursors.
		/// </summary>
		public bool ShowCursors
		{
			get
			{
				foreach (TraceGraphInfo trace in traces.Values)
				{
					if (trace.ShowCursors)
					{
						return true;
					}
				}
				return false;
			}
		}

		public bool IsEmpty
		{
			get
			{
				foreach (TraceGraphInfo trace in traces.Values)
				{
					if (!trace.IsEmpty)
					{
						return false;
					}
				}
				return true;
			}
		}

		/// <summary>
		/// The smallest X of the traces that hold points; double.MaxValue when none does.
		/// </summary>
		public double XMin
		{
			get
			{
				double min = double.MaxValue;
				foreach (TraceGraphInfo trace in traces.Values)
				{
					if (!trace.IsEmpty && trace.XMin < min)
					{
						min = trace.XMin;
					}
				}
				return min;
			}
		}

		/// <summary>
		/// The largest X of the traces that hold points; double.MinValue when none does.
		/// </summary>
		public double XMax
		{
			get
			{
				double max = double.MinValue;
				foreach (TraceGraphInfo trace in traces.Values)
				{
					if (!trace.IsEmpty && trace.XMax > max)
					{
						max = trace.XMax;
					}
				}
				return max;
			}
		}

		/// <summary>
		/// Shows or hides the grid of the Y axis that the channel's traces are drawn against.
		/// </summary>
		public void DrawGrid()
		{
			foreach (TraceGraphInfo trace in traces.Values)
			{
				if (trace.DataSeries.YAxis != null)
				{
					trace.DataSeries.YAxis.DrawGrid = ShowGridLines;
				}
			}
		}

		/// <summary>
		/// The legend names each trace after its channel.
		/// </summary>
		public void UpdateLegends()
		{
			foreach (TraceGraphInfo trace in traces.Values)
			{
				trace.DisplayText = DisplayText;
			}
		}
	}
}
