// Stands in for Syncfusion's GridBagLayout: lays the controls given to it out in its container's grid of cells, by their constraints and sizes.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing;
using System.Linq;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class GridBagLayout : Component, ISupportInitialize
    {
        private readonly Dictionary<Control, GridBagConstraints> constraints = new Dictionary<Control, GridBagConstraints>();
        private readonly Dictionary<Control, Size> minimumSizes = new Dictionary<Control, Size>();
        private readonly Dictionary<Control, Size> preferredSizes = new Dictionary<Control, Size>();
        private Control container;
        private bool initializing;

        public GridBagLayout()
        {
        }

        public GridBagLayout(IContainer components) : this()
        {
            components?.Add(this);
        }

        public Control ContainerControl
        {
            get { return container; }
            set
            {
                if (container != null)
                    container.Layout -= Container_Layout;
                container = value;
                if (container != null)
                {
                    container.Layout += Container_Layout;
                    container.PerformLayout();
                }
            }
        }

        public void SetConstraints(Control control, GridBagConstraints value)
        {
            constraints[control] = value;
            Relayout();
        }

        public GridBagConstraints GetConstraints(Control control)
        {
            GridBagConstraints c;
            return constraints.TryGetValue(control, out c) ? c : null;
        }

        public void SetMinimumSize(Control control, Size size)
        {
            minimumSizes[control] = size;
            Relayout();
        }

        public void SetPreferredSize(Control control, Size size)
        {
            preferredSizes[control] = size;
            Relayout();
        }

        public void BeginInit()
        {
            initializing = true;
        }

        public void EndInit()
        {
            initializing = false;
            Relayout();
        }

        private void Relayout()
        {
            if (!initializing && container != null)
                container.PerformLayout();
        }

        private void Container_Layout(object sender, LayoutEventArgs e)
        {
            if (!initializing)
                LayoutContainer();
        }

        private bool IsManaged(Control c)
        {
            return c.Visible && (constraints.ContainsKey(c) || minimumSizes.ContainsKey(c) || preferredSizes.ContainsKey(c));
        }

        private Size PreferredOf(Control c)
        {
            Size s;
            if (!preferredSizes.TryGetValue(c, out s) || s.IsEmpty)
                s = c.PreferredSize;
            Size min;
            if (minimumSizes.TryGetValue(c, out min))
                s = new Size(Math.Max(s.Width, min.Width), Math.Max(s.Height, min.Height));
            return s;
        }

        /// <summary>
        /// Gives each column (row) the largest preferred width (height) of the controls in it, spreads the
        /// remaining room by the columns' (rows') weights, then puts each control in its cells, filled or centred.
        /// </summary>
        private void LayoutContainer()
        {
            List<Control> controls = container.Controls.Cast<Control>().Where(IsManaged).ToList();
            if (controls.Count == 0)
                return;

            Dictionary<Control, Rectangle> cells = new Dictionary<Control, Rectangle>();
            Dictionary<int, int> nextColumnOfRow = new Dictionary<int, int>();
            foreach (Control c in controls)
            {
                GridBagConstraints k = GetConstraints(c) ?? new GridBagConstraints();
                int next;
                nextColumnOfRow.TryGetValue(k.GridPosY, out next);
                int x = k.GridPosX >= 0 ? k.GridPosX : next;
                cells[c] = new Rectangle(x, Math.Max(0, k.GridPosY), Math.Max(1, k.CellSpanX), Math.Max(1, k.CellSpanY));
                nextColumnOfRow[k.GridPosY] = Math.Max(next, x + Math.Max(1, k.CellSpanX));
            }
            int columns = cells.Values.Max(r => r.Right);
            int rows = cells.Values.Max(r => r.Bottom);

            int[] widths = new int[columns], heights = new int[rows];
            double[] weightsX = new double[columns], weightsY = new double[rows];
            foreach (Control c in controls)
            {
                GridBagConstraints k = GetConstraints(c) ?? new GridBagConstraints();
                Rectangle cell = cells[c];
                Size pref = PreferredOf(c);
                int w = pref.Width + k.Insets.Horizontal, h = pref.Height + k.Insets.Vertical;
                for (int i = cell.Left; i < cell.Right; i++)
                {
                    widths[i] = Math.Max(widths[i], (w + cell.Width - 1) / cell.Width);
                    weightsX[i] = Math.Max(weightsX[i], k.WeightX / cell.Width);
                }
                for (int j = cell.Top; j < cell.Bottom; j++)
                {
                    heights[j] = Math.Max(heights[j], (h + cell.Height - 1) / cell.Height);
                    weightsY[j] = Math.Max(weightsY[j], k.WeightY / cell.Height);
                }
            }
            Rectangle area = container.DisplayRectangle;
            area = new Rectangle(area.Left + container.Padding.Left, area.Top + container.Padding.Top,
                area.Width - container.Padding.Horizontal, area.Height - container.Padding.Vertical);
            area.Offset(Spread(widths, weightsX, area.Width), Spread(heights, weightsY, area.Height));

            foreach (Control c in controls)
            {
                GridBagConstraints k = GetConstraints(c) ?? new GridBagConstraints();
                Rectangle cell = cells[c];
                int left = area.Left + widths.Take(cell.Left).Sum(), top = area.Top + heights.Take(cell.Top).Sum();
                Rectangle r = new Rectangle(left, top,
                    widths.Skip(cell.Left).Take(cell.Width).Sum(), heights.Skip(cell.Top).Take(cell.Height).Sum());
                r = new Rectangle(r.Left + k.Insets.Left, r.Top + k.Insets.Top,
                    Math.Max(0, r.Width - k.Insets.Horizontal), Math.Max(0, r.Height - k.Insets.Vertical));
                Size pref = PreferredOf(c);
                int w = k.Fill == FillType.Horizontal || k.Fill == FillType.Both ? r.Width : Math.Min(pref.Width, r.Width);
                int h = k.Fill == FillType.Vertical || k.Fill == FillType.Both ? r.Height : Math.Min(pref.Height, r.Height);
                c.Bounds = new Rectangle(r.Left + (r.Width - w) / 2, r.Top + (r.Height - h) / 2, w, h);
            }
        }

        /// <summary>Grows the sizes by the room left, by weight; with no weight the grid keeps its size and the offset that centres it is returned.</summary>
        private static int Spread(int[] sizes, double[] weights, int total)
        {
            int extra = total - sizes.Sum();
            double weightSum = weights.Sum();
            if (extra <= 0 || sizes.Length == 0)
                return 0;
            if (weightSum <= 0)
                return extra / 2;
            int given = 0;
            for (int i = 0; i < sizes.Length; i++)
            {
                int add = (int)(extra * weights[i] / weightSum);
                sizes[i] += add;
                given += add;
            }
            for (int i = sizes.Length - 1; i >= 0; i--)
                if (weights[i] > 0) { sizes[i] += extra - given; break; }
            return 0;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
                ContainerControl = null;
            base.Dispose(disposing);
        }
    }
}
