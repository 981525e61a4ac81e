/*
 * Check box cell model whose renderer is a CheckBoxCellRenderer; the serialization constructor
 * lets the grid rebuild the model from stored data.
 */
using System;
using System.Runtime.Serialization;
using Syncfusion.Windows.Forms.Grid;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    [Serializable]
    internal sealed class CheckBoxCellModel : GridCheckBoxCellModel
    {
        public CheckBoxCellModel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public CheckBoxCellModel(GridModel grid)
            : base(grid)
        {
        }

        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            // Each call builds a new renderer bound to this model.
            return new CheckBoxCellRenderer(control, this);
        }
    }
}
