// Stands in for Syncfusion's cell buttons: the plain button, the up/down buttons and the combo box button a cell renderer draws.
using System.Drawing;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridCellButton
    {
        public GridCellButton(GridCellRendererBase control)
        {
        }

        /// <summary>Where the button is, as laid out by the renderer for the cell last drawn or clicked.</summary>
        public Rectangle Bounds { get; set; }

        public virtual void Draw(Graphics g, int rowIndex, int colIndex, bool bActive, GridStyleInfo style)
        {
            if (Bounds.Width > 0 && Bounds.Height > 0)
                ControlPaint.DrawButton(g, Bounds, style.ReadOnly ? ButtonState.Inactive : ButtonState.Normal);
        }
    }

    public class GridCellUpDownButton : GridCellButton
    {
        private readonly ScrollButton direction;

        public GridCellUpDownButton(GridCellRendererBase control, ScrollButton direction)
            : base(control)
        {
            this.direction = direction;
        }

        public override void Draw(Graphics g, int rowIndex, int colIndex, bool bActive, GridStyleInfo style)
        {
            if (Bounds.Width > 0 && Bounds.Height > 0)
                ControlPaint.DrawScrollButton(g, Bounds, direction, style.ReadOnly ? ButtonState.Inactive : ButtonState.Normal);
        }
    }

    public class GridCellComboBoxButton : GridCellButton
    {
        public GridCellComboBoxButton(GridCellRendererBase control)
            : base(control)
        {
        }

        public override void Draw(Graphics g, int rowIndex, int colIndex, bool bActive, GridStyleInfo style)
        {
            if (Bounds.Width > 0 && Bounds.Height > 0)
                ControlPaint.DrawComboButton(g, Bounds, style.ReadOnly ? ButtonState.Inactive : ButtonState.Normal);
        }
    }
}
