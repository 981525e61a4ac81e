// Stands in for Syncfusion's ChartControl: draws its series against their axes with GDI+ (grid, labels, legend, cursors), zooms, hit-tests and saves images.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Drawing.Imaging;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Chart
{
    public class ChartControl : Control
    {
        private const int Gap = 8, TickLength = 4;
        private int updateDepth;
        private Point? dragStart;
        private Rectangle selection;
        private ChartInteractiveCursor draggedCursor;
        private bool dragged;

        public event ChartRegionMouseEventHandler ChartRegionClick;
        public event ChartFormatAxisLabelEventHandler ChartFormatAxisLabel;

        public ChartControl() : this(true)
        {
        }

        /// <summary>The flag is kept for the callers; the stand-in never adds sample series.</summary>
        public ChartControl(bool addRandomSeries)
        {
            SetStyle(ControlStyles.AllPaintingInWmPaint | ControlStyles.OptimizedDoubleBuffer | ControlStyles.ResizeRedraw | ControlStyles.UserPaint, true);
            AddRandomSeries = addRandomSeries;
            Series = new ChartSeriesCollection(this);
            Model = new ChartModel(Series);
            Axes = new ChartAxisCollection(this);
            ChartArea = new ChartArea(this);
            ChartRegions = new ChartRegionCollection(this);
            PrimaryXAxis = new ChartAxis(ChartOrientation.Horizontal);
            PrimaryYAxis = new ChartAxis(ChartOrientation.Vertical);
            Axes.Add(PrimaryXAxis);
            Axes.Add(PrimaryYAxis);
        }

        public ChartAxis PrimaryXAxis { get; }

        public ChartAxis PrimaryYAxis { get; }

        public ChartAxisCollection Axes { get; }

        public ChartSeriesCollection Series { get; }

        public ChartModel Model { get; }

        public ChartArea ChartArea { get; }

        public ChartRegionCollection ChartRegions { get; }

        public ChartLegend Legend { get; } = new ChartLegend();

        public ChartTitle Title { get; } = new ChartTitle();

        /// <summary>Fill of the plot area.</summary>
        public BrushInfo ChartInterior { get; set; } = new BrushInfo(Color.White);

        /// <summary>Fill of the whole chart.</summary>
        public BrushInfo BackInterior { get; set; } = new BrushInfo(SystemColors.Control);

        public BrushInfo ShadowColor { get; set; } = new BrushInfo();

        /// <summary>
        /// Only stored: nothing in this stub reads it, so no tooltips appear, whereas Syncfusion's
        /// chart shows point tooltips when it is set.
        /// </summary>
        public bool ShowToolTips { get; set; }

        public bool ImprovePerformance { get; set; }

        public bool NeedPerformance { get; set; }

        /// <summary>When set, a series with more points than the plot has pixels is drawn through the lowest and highest point of each pixel column.</summary>
        public bool DropSeriesPoints { get; set; }

        public bool EnableXZooming { get; set; }

        public bool EnableYZooming { get; set; }

        public double MinZoomFactorX { get; set; } = 1e-6;

        public int ScrollPrecision { get; set; } = 100;

        /// <summary>True while the chart itself changes the zoom (selection or command).</summary>
        public bool InZoomTransaction { get; private set; }

        public bool AddRandomSeries { get; set; }

        /// <summary>
        /// Both menu flags are only stored; this stub opens no context menu, whereas Syncfusion's
        /// chart shows its own menus when they are set.
        /// </summary>
        public bool DisplayChartContextMenu { get; set; }

        public bool DisplaySeriesContextMenu { get; set; }

        public int ElementsSpacing { get; set; }

        /// <summary>When false, ChartRegions.HitTest finds nothing.</summary>
        public bool CalcRegions { get; set; } = true;

        public void BeginUpdate()
        {
            updateDepth++;
        }

        public void EndUpdate()
        {
            if (updateDepth > 0 && --updateDepth == 0)
                Invalidate();
        }

        internal void OnContentChanged(object sender, EventArgs e)
        {
            // The series change on the scope's threads too: the chart repaints on its own thread.
            if (updateDepth == 0 && IsHandleCreated && InvokeRequired)
                BeginInvoke(new Action(Invalidate));
            else if (updateDepth == 0)
                Invalidate();
        }

        public Bitmap SaveImage()
        {
            Bitmap bitmap = new Bitmap(Math.Max(1, Width), Math.Max(1, Height));
            using (Graphics g = Graphics.FromImage(bitmap))
                Render(g, new Rectangle(0, 0, bitmap.Width, bitmap.Height));
            return bitmap;
        }

        /// <summary>Writes the chart to the file, in the image format its extension names (PNG otherwise).</summary>
        public void SaveImage(string fileName)
        {
            using (Bitmap bitmap = SaveImage())
            {
                switch (Path.GetExtension(fileName).ToLowerInvariant())
                {
                    case ".bmp": bitmap.Save(fileName, ImageFormat.Bmp); break;
                    case ".jpg":
                    case ".jpeg": bitmap.Save(fileName, ImageFormat.Jpeg); break;
                    case ".gif": bitmap.Save(fileName, ImageFormat.Gif); break;
                    case ".emf": bitmap.Save(fileName, ImageFormat.Emf); break;
                    default: bitmap.Save(fileName, ImageFormat.Png); break;
                }
            }
        }

        #region Zoom

        /// <summary>Multiplies the zoom factor of the axes whose zooming is enabled, keeping their centre; infinity resets the zoom.</summary>
        internal void ZoomBy(double factor)
        {
            InZoomTransaction = true;
            try
            {
                foreach (ChartAxis axis in ZoomableAxes())
                {
                    if (double.IsInfinity(factor))
                    {
                        axis.ZoomFactor = 1;
                        axis.ZoomPosition = 0;
                        continue;
                    }
                    double centre = axis.ZoomPosition + axis.ZoomFactor / 2;
                    double zf = Math.Min(1, axis.ZoomFactor * factor);
                    if (axis.Orientation == ChartOrientation.Horizontal)
                        zf = Math.Max(zf, MinZoomFactorX);
                    axis.ZoomFactor = zf;
                    axis.ZoomPosition = centre - zf / 2;
                }
            }
            finally
            {
                InZoomTransaction = false;
            }
        }

        private IEnumerable<ChartAxis> ZoomableAxes()
        {
            return Axes.Where(a => a.Orientation == ChartOrientation.Horizontal ? EnableXZooming : EnableYZooming).ToList();
        }

        private void ZoomTo(Rectangle r)
        {
            Rectangle plot = ChartArea.RenderBounds;
            InZoomTransaction = true;
            try
            {
                foreach (ChartAxis axis in ZoomableAxes())
                {
                    bool horizontal = axis.Orientation == ChartOrientation.Horizontal;
                    double a = axis.PixelToValue(horizontal ? r.Left : r.Bottom, plot);
                    double b = axis.PixelToValue(horizontal ? r.Right : r.Top, plot);
                    double delta = axis.Range.Delta;
                    if (delta <= 0)
                        continue;
                    double zf = Math.Min(1, (b - a) / delta);
                    if (horizontal)
                        zf = Math.Max(zf, MinZoomFactorX);
                    axis.ZoomFactor = zf;
                    axis.ZoomPosition = (a - axis.Range.Min) / delta;
                }
            }
            finally
            {
                InZoomTransaction = false;
            }
        }

        #endregion

        #region Mouse

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            dragged = false;
            if (e.Button != MouseButtons.Left || !ChartArea.RenderBounds.Contains(e.Location))
                return;
            draggedCursor = ChartArea.InteractiveCursors.FirstOrDefault(c => c.MovesHorizontally && CursorPixel(c).HasValue
                && Math.Abs(CursorPixel(c).Value.X - e.X) <= 3);
            if (draggedCursor == null && (EnableXZooming || EnableYZooming))
                dragStart = e.Location;
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            base.OnMouseMove(e);
            if (draggedCursor != null)
            {
                dragged = true;
                double x = draggedCursor.Series.XAxis.PixelToValue(e.X, ChartArea.RenderBounds);
                draggedCursor.PointIndex = NearestPoint(draggedCursor.Series, x);
                Invalidate();
            }
            else if (dragStart.HasValue)
            {
                Point s = dragStart.Value;
                Rectangle plot = ChartArea.RenderBounds;
                int left = Math.Min(s.X, e.X), right = Math.Max(s.X, e.X), top = Math.Min(s.Y, e.Y), bottom = Math.Max(s.Y, e.Y);
                if (!EnableXZooming)
                {
                    left = plot.Left;
                    right = plot.Right;
                }
                if (!EnableYZooming)
                {
                    top = plot.Top;
                    bottom = plot.Bottom;
                }
                selection = Rectangle.Intersect(Rectangle.FromLTRB(left, top, right, bottom), plot);
                dragged |= Math.Abs(e.X - s.X) > 2 || Math.Abs(e.Y - s.Y) > 2;
                Invalidate();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            if (dragStart.HasValue && dragged && selection.Width > 2 && selection.Height > 2)
                ZoomTo(selection);
            dragStart = null;
            draggedCursor = null;
            selection = Rectangle.Empty;
            Invalidate();
        }

        protected override void OnMouseClick(MouseEventArgs e)
        {
            base.OnMouseClick(e);
            if (dragged)
                return;
            ChartRegion region = ChartRegions.HitTest(e.Location);
            if (region != null)
                ChartRegionClick?.Invoke(this, new ChartRegionMouseEventArgs(region, e.Location));
        }

        #endregion

        #region Drawing

        protected override void OnPaint(PaintEventArgs e)
        {
            base.OnPaint(e);
            Render(e.Graphics, ClientRectangle);
        }

        private void Render(Graphics g, Rectangle bounds)
        {
            BackInterior.Fill(g, bounds);
            foreach (ChartAxis axis in Axes)
                axis.UpdateAutoRange(Series);

            Rectangle plot = LayoutPlot(g, bounds);
            ChartArea.RenderBounds = plot;
            if (plot.Width <= 0 || plot.Height <= 0)
                return;

            ChartInterior.Fill(g, plot);
            foreach (ChartAxis axis in Axes.Where(a => a.IsVisible && a.DrawGrid))
                DrawGrid(g, axis, plot);

            GraphicsState state = g.Save();
            g.SetClip(plot);
            g.SmoothingMode = SmoothingMode.AntiAlias;
            foreach (ChartSeries series in Series.Where(s => s.Visible))
                DrawSeries(g, series, plot);
            foreach (ChartInteractiveCursor cursor in ChartArea.InteractiveCursors)
                DrawCursor(g, cursor, plot);
            g.Restore(state);

            foreach (ChartAxis axis in Axes.Where(a => a.IsVisible))
                DrawAxis(g, axis, plot);
            if (!string.IsNullOrEmpty(Title.Text))
                TextRenderer.DrawText(g, Title.Text, Title.Font, new Rectangle(bounds.Left, bounds.Top + 2, bounds.Width, Title.Font.Height), ForeColor,
                    TextFormatFlags.HorizontalCenter);
            if (Legend.Visible)
                DrawLegend(g, plot);
            if (!selection.IsEmpty)
            {
                using (Brush b = new SolidBrush(Color.FromArgb(50, SystemColors.Highlight)))
                    g.FillRectangle(b, selection);
                g.DrawRectangle(SystemPens.Highlight, selection);
            }
        }

        /// <summary>Leaves room for the title, for the horizontal axes below and for the vertical axes at the left; records each axis' band.</summary>
        private Rectangle LayoutPlot(Graphics g, Rectangle bounds)
        {
            int top = bounds.Top + Gap + (string.IsNullOrEmpty(Title.Text) ? 0 : Title.Font.Height + 2);
            List<ChartAxis> vertical = Axes.Where(a => a.IsVisible && a.Orientation == ChartOrientation.Vertical).ToList();
            List<ChartAxis> horizontal = Axes.Where(a => a.IsVisible && a.Orientation == ChartOrientation.Horizontal).ToList();
            int[] widths = vertical.Select(a => AxisThickness(g, a)).ToArray();
            int[] heights = horizontal.Select(a => AxisThickness(g, a)).ToArray();
            int left = bounds.Left + Gap + widths.Sum();
            foreach (ChartAxis a in Axes)
                left = Math.Max(left, (int)a.MinimumOrigin.X);
            int bottom = bounds.Bottom - Gap - heights.Sum();
            Rectangle plot = Rectangle.FromLTRB(left, top, Math.Max(left, bounds.Right - Gap * 3), Math.Max(top, bottom));

            int x = plot.Left;
            for (int i = 0; i < vertical.Count; i++)
            {
                x -= widths[i];
                vertical[i].SetLayout(new RectangleF(x, plot.Top, widths[i], plot.Height));
            }
            int y = plot.Bottom;
            for (int i = 0; i < horizontal.Count; i++)
            {
                horizontal[i].SetLayout(new RectangleF(plot.Left, y, plot.Width, heights[i]));
                y += heights[i];
            }
            return plot;
        }

        private int AxisThickness(Graphics g, ChartAxis axis)
        {
            return Math.Max((int)axis.MinimumDimension, ComputedThickness(g, axis));
        }

        private int ComputedThickness(Graphics g, ChartAxis axis)
        {
            int title = string.IsNullOrEmpty(axis.Title) ? 0 : Font.Height + 2;
            IEnumerable<string> labels = Ticks(axis).Select(v => Label(axis, v));
            int widest = labels.Select(l => TextRenderer.MeasureText(g, l, Font).Width).DefaultIfEmpty(0).Max();
            if (axis.Orientation == ChartOrientation.Vertical)
                return TickLength + 2 + widest + title + 2;
            int labelHeight = axis.LabelRotateAngle == 0 ? Font.Height
                : (int)(Math.Abs(Math.Sin(axis.LabelRotateAngle * Math.PI / 180)) * widest) + Font.Height;
            return TickLength + 2 + labelHeight + title + 2;
        }

        private static IEnumerable<double> Ticks(ChartAxis axis)
        {
            MinMaxInfo v = axis.ZoomedRange;
            double interval = v.Interval > 0 ? v.Interval : ChartMath.NiceInterval(v.Delta, axis.DesiredIntervals);
            if (v.Delta <= 0 || v.Delta / interval > 200)
                yield break;
            double first = ChartMath.Round(v.Min, interval, true);
            for (double t = first; t <= v.Max + interval * 1e-9; t += interval)
                yield return Math.Abs(t) < interval * 1e-9 ? 0 : t;
        }

        private string Label(ChartAxis axis, double value)
        {
            ChartFormatAxisLabelEventArgs e = new ChartFormatAxisLabelEventArgs(axis, value,
                Math.Round(value, Math.Max(0, Math.Min(15, axis.RoundingPlaces))).ToString());
            ChartFormatAxisLabel?.Invoke(this, e);
            // The label a handler sets is used whether or not it marks the event handled, whereas
            // Syncfusion applies it only after Handled is set to true.
            return e.Label ?? string.Empty;
        }

        private static void DrawGrid(Graphics g, ChartAxis axis, Rectangle plot)
        {
            using (Pen pen = axis.GridLineType.CreatePen())
            {
                foreach (double t in Ticks(axis))
                {
                    float p = axis.ValueToPixel(t, plot);
                    if (axis.Orientation == ChartOrientation.Horizontal)
                        g.DrawLine(pen, p, plot.Top, p, plot.Bottom);
                    else
                        g.DrawLine(pen, plot.Left, p, plot.Right, p);
                }
            }
        }

        private void DrawAxis(Graphics g, ChartAxis axis, Rectangle plot)
        {
            RectangleF band = axis.Rect;
            bool horizontal = axis.Orientation == ChartOrientation.Horizontal;
            using (Pen pen = axis.LineType.CreatePen())
            {
                if (horizontal)
                    g.DrawLine(pen, plot.Left, band.Top, plot.Right, band.Top);
                else
                    g.DrawLine(pen, band.Right, plot.Top, band.Right, plot.Bottom);
            }
            RectangleF previous = RectangleF.Empty;
            using (Brush text = new SolidBrush(axis.ForeColor))
            using (Pen tick = new Pen(axis.LineType.ForeColor))
            {
                foreach (double t in Ticks(axis))
                {
                    float p = axis.ValueToPixel(t, plot);
                    string label = Label(axis, t);
                    SizeF size = g.MeasureString(label, Font);
                    bool nearEdge = horizontal ? (p - size.Width / 2 < plot.Left - 1 || p + size.Width / 2 > plot.Right + 1)
                        : (p - size.Height / 2 < plot.Top - 1 || p + size.Height / 2 > plot.Bottom + 1);
                    if (horizontal)
                        g.DrawLine(tick, p, band.Top, p, band.Top + TickLength);
                    else
                        g.DrawLine(tick, band.Right - TickLength, p, band.Right, p);
                    if (nearEdge && axis.EdgeLabelsDrawingMode == ChartAxisEdgeLabelsDrawingMode.HideCloseToEdge)
                        continue;
                    RectangleF r = horizontal
                        ? new RectangleF(p - size.Width / 2, band.Top + TickLength + 2, size.Width, size.Height)
                        : new RectangleF(band.Right - TickLength - 2 - size.Width, p - size.Height / 2, size.Width, size.Height);
                    if (axis.LabelIntersectAction == ChartLabelIntersectAction.Hide && !previous.IsEmpty && r.IntersectsWith(previous))
                        continue;
                    previous = r;
                    if (horizontal && axis.LabelRotateAngle != 0)
                    {
                        GraphicsState s = g.Save();
                        g.TranslateTransform(p, band.Top + TickLength + 2);
                        g.RotateTransform(axis.LabelRotateAngle);
                        g.DrawString(label, Font, text, 0, 0);
                        g.Restore(s);
                    }
                    else
                        g.DrawString(label, Font, text, r.Location);
                }
            }
            if (string.IsNullOrEmpty(axis.Title))
                return;
            using (Brush title = new SolidBrush(axis.TitleColor))
            {
                SizeF size = g.MeasureString(axis.Title, Font);
                if (horizontal)
                    g.DrawString(axis.Title, Font, title, plot.Left + (plot.Width - size.Width) / 2, band.Bottom - size.Height - 1);
                else
                {
                    GraphicsState s = g.Save();
                    g.TranslateTransform(band.Left + 1, plot.Top + (plot.Height + size.Width) / 2);
                    g.RotateTransform(-90);
                    g.DrawString(axis.Title, Font, title, 0, 0);
                    g.Restore(s);
                }
            }
        }

        /// <summary>The pixels of the series' points; with DropSeriesPoints, thinned to the lowest and highest point of each pixel column.</summary>
        internal PointF[] ToPixels(ChartSeries series, Rectangle plot)
        {
            ChartAxis xAxis = series.XAxis ?? PrimaryXAxis, yAxis = series.YAxis ?? PrimaryYAxis;
            List<PointF> pixels = new List<PointF>(series.Points.Count);
            foreach (ChartPoint p in series.Points)
                pixels.Add(new PointF(xAxis.ValueToPixel(p.X, plot), yAxis.ValueToPixel(p.YValues[0], plot)));
            if (!DropSeriesPoints || pixels.Count <= 2 * Math.Max(1, plot.Width))
                return pixels.ToArray();
            List<PointF> thinned = new List<PointF>();
            int i = 0;
            while (i < pixels.Count)
            {
                int column = (int)pixels[i].X, start = i;
                PointF low = pixels[i], high = pixels[i];
                while (i < pixels.Count && (int)pixels[i].X == column)
                {
                    if (pixels[i].Y < high.Y) high = pixels[i];
                    if (pixels[i].Y > low.Y) low = pixels[i];
                    i++;
                }
                thinned.Add(pixels[start]);
                thinned.Add(high);
                thinned.Add(low);
                thinned.Add(pixels[i - 1]);
            }
            return thinned.ToArray();
        }

        private void DrawSeries(Graphics g, ChartSeries series, Rectangle plot)
        {
            PointF[] pts = ToPixels(series, plot);
            if (pts.Length == 0)
                return;
            Color color = series.Style.Interior.BackColor;
            using (Pen pen = new Pen(color, Math.Max(1f, series.Style.Border.Width)))
            using (Brush brush = new SolidBrush(color))
            {
                if (series.Type == ChartSeriesType.Scatter || pts.Length == 1)
                    foreach (PointF p in pts)
                        g.FillEllipse(brush, p.X - 2, p.Y - 2, 4, 4);
                else
                    g.DrawLines(pen, pts);
            }
        }

        private PointF? CursorPixel(ChartInteractiveCursor cursor)
        {
            ChartSeries s = cursor.Series;
            if (s.Points.Count == 0)
                return null;
            Rectangle plot = ChartArea.RenderBounds;
            if (cursor.PointIndex < 0 || cursor.PointIndex >= s.Points.Count)
            {
                // A new cursor stands at a third (the second one of a series at two thirds) of the visible range.
                int order = ChartArea.InteractiveCursors.Where(c => c.Series == s).ToList().IndexOf(cursor);
                MinMaxInfo v = (s.XAxis ?? PrimaryXAxis).ZoomedRange;
                cursor.PointIndex = NearestPoint(s, v.Min + v.Delta * (order + 1) / 3);
            }
            ChartPoint p = s.Points[cursor.PointIndex];
            return new PointF((s.XAxis ?? PrimaryXAxis).ValueToPixel(p.X, plot), (s.YAxis ?? PrimaryYAxis).ValueToPixel(p.YValues[0], plot));
        }

        private static int NearestPoint(ChartSeries series, double x)
        {
            int best = 0;
            double distance = double.MaxValue;
            for (int i = 0; i < series.Points.Count; i++)
            {
                double d = Math.Abs(series.Points[i].X - x);
                if (d < distance)
                {
                    distance = d;
                    best = i;
                }
            }
            return best;
        }

        private void DrawCursor(Graphics g, ChartInteractiveCursor cursor, Rectangle plot)
        {
            PointF? at = CursorPixel(cursor);
            if (!at.HasValue)
                return;
            using (Pen pen = new Pen(cursor.Color) { DashStyle = DashStyle.Dash })
            {
                g.DrawLine(pen, at.Value.X, plot.Top, at.Value.X, plot.Bottom);
                g.DrawLine(pen, plot.Left, at.Value.Y, plot.Right, at.Value.Y);
            }
        }

        private void DrawLegend(Graphics g, Rectangle plot)
        {
            List<ChartSeries> shown = Series.Where(s => s.Visible).ToList();
            if (shown.Count == 0)
                return;
            Font font = Legend.Font ?? Font;
            Size item = Legend.ItemsSize;
            int rowHeight = Math.Max(item.Height, font.Height);
            int width = shown.Max(s => TextRenderer.MeasureText(g, s.Text ?? string.Empty, font).Width) + item.Width + 3 * Legend.Spacing;
            int height = shown.Count * (rowHeight + Legend.Spacing) + Legend.Spacing;
            Point origin = Legend.Location.IsEmpty ? new Point(plot.Right - width - 4, plot.Top + 4) : Legend.Location;
            Rectangle box = new Rectangle(origin, new Size(width, height));
            Legend.BackInterior.Fill(g, box);
            g.DrawRectangle(SystemPens.ControlDark, box);
            int y = box.Top + Legend.Spacing;
            foreach (ChartSeries s in shown)
            {
                using (Brush b = new SolidBrush(s.Style.Interior.BackColor))
                    g.FillRectangle(b, box.Left + Legend.Spacing, y + (rowHeight - item.Height) / 2, item.Width, item.Height);
                TextRenderer.DrawText(g, s.Text ?? string.Empty, font, new Point(box.Left + 2 * Legend.Spacing + item.Width, y), ForeColor);
                y += rowHeight + Legend.Spacing;
            }
        }

        #endregion
    }
}
