/*
 * Paints a grid cell button from the NodeButtonStaticInfo in the style's tag, in layers: an
 * optional solid background, a raised frame unless flat, then the centred image and the centred
 * text, each greyed when the button is disabled.
 */
using System.Drawing;
using System.Windows.Forms;

using Syncfusion.Windows.Forms.Grid;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    /// <summary>
    /// Expand/collapse button of a group bar: draws the image, text and colours that the cell's
    /// NodeButtonStaticInfo (the style's tag) gives.
    /// </summary>
    internal sealed class NodeButtonStaticCellButton : GridCellButton
    {
        public NodeButtonStaticCellButton(GridCellRendererBase control)
            : base(control)
        {
        }

        public override void Draw(Graphics g, int rowIndex, int colIndex, bool bActive, GridStyleInfo style)
        {
            Rectangle bounds = Bounds;
            // An empty button area has nothing to paint, so drawing stops before any brush or
            // image call.
            if (bounds.Width <= 0 || bounds.Height <= 0)
            {
                return;
            }

            // A tag that is null or not a NodeButtonStaticInfo falls back to the info given by
            // _Default.
            NodeButtonStaticInfo info = style.Tag as NodeButtonStaticInfo ?? NodeButtonStaticInfo._Default();

            if (info.ForceBackColor)
            {
                using (Brush brush = new SolidBrush(info.BackColor))
                {
                    g.FillRectangle(brush, bounds);
                }
            }
            // Flat style skips the 3D frame, and a disabled button gets the inactive frame.
            if (!info.FlatStyle)
            {
                ControlPaint.DrawButton(g, bounds, info.Enabled ? ButtonState.Normal : ButtonState.Inactive);
            }

            if (info.ButtonImage != null)
            {
                // The image keeps its own size and is placed by GridUtil.CenterInRect from the
                // button bounds.
                Rectangle imageBounds = GridUtil.CenterInRect(bounds, info.ButtonImage.Size);
                if (info.Enabled)
                {
                    g.DrawImage(info.ButtonImage, imageBounds);
                }
                else
                {
                    // A disabled image is drawn greyed at the top-left of the image area, against
                    // the info's back colour.
                    ControlPaint.DrawImageDisabled(g, info.ButtonImage, imageBounds.X, imageBounds.Y, info.BackColor);
                }
            }

            if (!string.IsNullOrEmpty(info.Text))
            {
                // The text stays on one line, centred both ways, and is cut with an ellipsis when
                // wider than the button.
                TextFormatFlags flags = TextFormatFlags.SingleLine | TextFormatFlags.EndEllipsis | TextFormatFlags.HorizontalCenter | TextFormatFlags.VerticalCenter;
                // Disabled text uses the system grey instead of the info's text colour, and the
                // font is the default control font, not the cell style's.
                TextRenderer.DrawText(g, info.Text, Control.DefaultFont, bounds, info.Enabled ? info.TextColor : SystemColors.GrayText, flags);
            }
        }
    }
}
