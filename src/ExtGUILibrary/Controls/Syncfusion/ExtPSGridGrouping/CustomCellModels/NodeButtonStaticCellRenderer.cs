/*
 * Lays out a static grid cell that holds one node button beside its text. The constructor
 * registers a single button, so OnLayout fills only buttonsBounds[0]. The layout data comes from a
 * NodeButtonStaticInfo placed in the cell style's Tag.
 */
using System.Drawing;
using System.Windows.Forms;

using Syncfusion.Windows.Forms.Grid;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    internal sealed class NodeButtonStaticCellRenderer : GridStaticCellRenderer
    {
        public NodeButtonStaticCellRenderer(GridControlBase grid, GridStaticCellModel cellModel)
            : base(grid, cellModel)
        {
            AddButton(new NodeButtonStaticCellButton(this));
        }

        protected override Rectangle OnLayout(int rowIndex, int colIndex, GridStyleInfo style, Rectangle innerBounds, Rectangle[] buttonsBounds)
        {
            // Cells whose Tag is not a NodeButtonStaticInfo fall back to the default info.
            NodeButtonStaticInfo nodeButtonInfo = NodeButtonStaticInfo._Default();
            if (style.Tag is NodeButtonStaticInfo)
            {
                nodeButtonInfo = style.Tag as NodeButtonStaticInfo;
            }

            bool rightToLeft = false;

            // Indent is counted in cell heights: Indent 2 on an 18 px high cell gives a 36 px
            // indent.
            int indentWidth = nodeButtonInfo.Indent * innerBounds.Height;
            if (Grid.RightToLeft == RightToLeft.Inherit && Grid.IsRightToLeft() || style.RightToLeft == RightToLeft.Yes)
            {
                rightToLeft = true;
            }

            // XOR mirrors the side in right-to-left: IsLeft with left-to-right, or not IsLeft with
            // right-to-left, puts the button on the left.
            if (nodeButtonInfo.IsLeft ^ rightToLeft)
            {
                Rectangle vertArea = Rectangle.FromLTRB(innerBounds.Left, innerBounds.Top, innerBounds.Left + nodeButtonInfo.Width, innerBounds.Bottom);
                vertArea.Offset(indentWidth, 0);

                buttonsBounds[0] = GridUtil.CenterInRect(vertArea, new Size(nodeButtonInfo.Width, 20));

                // The text area loses the button and indent widths and starts after them: Width 16
                // with a 36 px indent moves the left edge by 52.
                innerBounds.Width -= (nodeButtonInfo.Width + indentWidth);
                innerBounds.Offset(nodeButtonInfo.Width + indentWidth, 0);
            }
            else
            {
                // Place the buttons on the right side of innerBounds instead of on the left side
                Rectangle rect = Rectangle.FromLTRB(innerBounds.Right - nodeButtonInfo.Width, innerBounds.Top, innerBounds.Right, innerBounds.Bottom);
                // Here the indent is taken from the right edge and only the width shrinks, so the
                // text keeps its left edge.
                rect.Offset(-indentWidth, 0);

                buttonsBounds[0] = GridUtil.CenterInRect(rect, new Size(nodeButtonInfo.Width, 20));

                innerBounds.Width -= (nodeButtonInfo.Width + indentWidth);
            }

            return innerBounds;
        }
    }
}
