/*
 * Declares a serializable numeric up-down cell model for the grouping grid; its only change from
 * the base is that CreateRenderer returns a NumericUpDownCellRenderer bound to this model.
 */
using System;
using Syncfusion.Windows.Forms.Grid;
using System.Runtime.Serialization;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    [Serializable]
    internal sealed class NumericUpDownCellModel : GridNumericUpDownCellModel
    {
        public NumericUpDownCellModel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {

        }

        public NumericUpDownCellModel(GridModel grid)
            : base(grid)
        {

        }

        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new NumericUpDownCellRenderer(control, this);
        }
    }
}
