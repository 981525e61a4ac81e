namespace Oscilloscope.Graph.Components
{
	using System.Windows.Forms;

	/// <summary>
	/// Holds one chart, filling the container; the scope control stacks these in multiview.
	/// </summary>
	public class GraphControlContainer : UserControl
	{
		private bool zoomAreaChecked;

		public GraphControlContainer()
		{
			GraphControl = new GraphControl();
			GraphControl.Dock = DockStyle.Fill;
			Controls.Add(GraphControl);
		}

		public GraphControl GraphControl { get; private set; }

		/// <summary>
		/// While checked, dragging on the chart zooms into the dragged area.
		/// </summary>
		public bool ZoomAreaChecked
		{
			get { return zoomAreaChecked; }
			set
			{
				zoomAreaChecked = value;
				GraphControl.EnableXZooming = value;
				GraphControl.EnableYZooming = value;
			}
		}
	}
}
