namespace Oscilloscope.Graph.Data
{
	using System.Collections.Generic;
	using System.Drawing;
	using ScopeGUI;
	using Syncfusion.Windows.Forms.Chart;

	/// <summary>
	/// One trace of a channel on the chart: its series of points, its age among the kept traces
	/// and its selection and cursor state.
	/// </summary>
	public class TraceGraphInfo
	{
		/// <summary>
		/// How much each age step pales the channel colour towards white.
		/// </summary>
		private const int AGE_FADE_PERCENT = 20;

		private readonly ChartSeries series;
		private TraceAge age;
		private Color color = Color.Blue;

		public TraceGraphInfo(string id, string parentChannelId, TraceAge age, TraceType type)
		{
			Id = id;
			ParentChannelId = parentChannelId;
			Type = type;
			series = new ChartSeries(id, ChartSeriesType.Line);
			Age = age;
		}

		public string Id { get; private set; }

		public string ParentChannelId { get; private set; }

		public TraceType Type { get; private set; }

		public ChartSeries Series
		{
			get { return series; }
		}

		public ChartSeries DataSeries
		{
			get { return series; }
		}

		/// <summary>
		/// The older the trace, the paler its line.
		/// </summary>
		public TraceAge Age
		{
			get { return age; }
			set
			{
				age = value;
				ApplyColor();
			}
		}

		public Color Color
		{
			get { return color; }
			set
			{
				color = value;
				ApplyColor();
			}
		}

		public bool Visible
		{
			get { return series.Visible; }
			set { series.Visible = value; }
		}

		public string DisplayText
		{
			get { return series.Text; }
			set { series.Text = value; }
		}

		public bool ShowCursors { get; set; }

		/// <summary>
		/// Cursors need points to move along.
		/// </summary>
		public bool CanConfigureCursor
		{
			get { return !IsEmpty; }
		}

		public bool IsSelected { get; set; }

		/// <summary>
		/// The number of traces that the channel holds beside this one.
		/// </summary>
		public int RangeTrace { get; set; }

		public bool IsEmpty
		{
			get { return series.Points.Count == 0; }
		}

		public double XMin
		{
			get
			{
				double min = double.MaxValue;
				foreach (ChartPoint point in series.Points)
				{
					if (point.X < min)
					{
						min = point.X;
					}
				}
				return min;
			}
		}

		public double XMax
		{
			get
			{
				double max = double.MinValue;
				foreach (ChartPoint point in series.Points)
				{
					if (point.X > max)
					{
						max = point.X;
					}
				}
				return max;
			}
		}

		/// <summary>
		/// Appends the points in the order of their X values.
		/// </summary>
		public void AddTracePoints(Dictionary<double, double> data)
		{
			if (data == null)
			{
				return;
			}
			List<double> xValues = new List<double>(data.Keys);
			xValues.Sort();
			foreach (double x in xValues)
			{
				series.Points.Add(x, data[x]);
			}
		}

		/// <summary>
		/// Drops the oldest points, at most the given count.
		/// </summary>
		public void RemoveTracePoint(int count)
		{
			for (int i = 0; i < count && series.Points.Count > 0; i++)
			{
				series.Points.RemoveAt(0);
			}
		}

		/// <summary>
		/// Drops every point and the selection.
		/// </summary>
		public void Reset()
		{
			series.Points.Clear();
			IsSelected = false;
			ShowCursors = false;
		}

		private void ApplyColor()
		{
			int fade = (int)age * AGE_FADE_PERCENT;
			Color faded = Color.FromArgb(
				color.R + (255 - color.R) * fade / 100,
				color.G + (255 - color.G) * fade / 100,
				color.B + (255 - color.B) * fade / 100);
			series.Style.Interior = new Syncfusion.Drawing.BrushInfo(faded);
		}
	}
}
