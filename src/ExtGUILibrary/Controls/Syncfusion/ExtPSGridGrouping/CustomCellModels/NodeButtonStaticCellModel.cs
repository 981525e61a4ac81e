/*
 * Grid cell model for a static cell that shows a node button; the grid calls CreateRenderer to get
 * a NodeButtonStaticCellRenderer, which lays out and draws the cell.
 */
using System;
using System.Drawing;
using System.Runtime.Serialization;
using System.Windows.Forms;

using Syncfusion.Windows.Forms.Grid;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    [Serializable]
    internal sealed class NodeButtonStaticCellModel : GridStaticCellModel
    {
        private NodeButtonStaticCellModel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            // Only the deserialization path sets a 20 by 20 button bar.
            ButtonBarSize = new Size(20, 20);
        }

        public NodeButtonStaticCellModel(GridModel grid)
            : base(grid)
        {
        }

        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new NodeButtonStaticCellRenderer(control, this);
        }
    }
}
