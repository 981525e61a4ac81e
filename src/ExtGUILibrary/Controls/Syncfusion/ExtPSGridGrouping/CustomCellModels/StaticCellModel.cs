/*
 * Plugs a static cell type into the Syncfusion grid whose renderer keeps mouse wheel events from
 * also scrolling an enclosing grid.
 */
using System;
using Syncfusion.Windows.Forms.Grid;
using System.Runtime.Serialization;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    [Serializable]
    internal sealed class StaticCellModel : GridStaticCellModel
    {
        public StaticCellModel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public StaticCellModel(GridModel grid)
            : base(grid)
        {
        }

        /// <summary>
        /// Each control using this model gets its own StaticCellRenderer, which ties the wheel
        /// handling below to every cell of this type.
        /// </summary>
        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new StaticCellRenderer(control, this);
        }
    }

    internal sealed class StaticCellRenderer : GridStaticCellRenderer
    {
        public StaticCellRenderer(GridControlBase grid, GridCellModelBase cellModel)
            : base (grid, cellModel)
        {
        }

        public override bool ProcessMouseWheel(System.Windows.Forms.MouseEventArgs e)
        {
            // The base handler still runs first, so the inner grid keeps its normal wheel
            // scrolling.
            base.ProcessMouseWheel(e);
            return true; // avoid parent scrolling when mouse wheel is on the inner grid (avoid scroll simultaneously parent and childs grids)
        }
    }
}
