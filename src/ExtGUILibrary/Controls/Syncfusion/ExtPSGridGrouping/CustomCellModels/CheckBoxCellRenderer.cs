using System.Windows.Forms;
using Syncfusion.Windows.Forms.Grid;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    /// <summary>
    /// Check box of a parameter cell: it is edited by a click on the cell itself, without edit
    /// box, so the grid starts and ends the edition of the cell around the change of value.
    /// </summary>
    internal sealed class CheckBoxCellRenderer : GridCheckBoxCellRenderer
    {
        public CheckBoxCellRenderer(GridControlBase grid, GridCellModelBase cellModel)
            : base(grid, cellModel)
        {
        }

        /// <summary>
        /// True while the renderer is on an editable parameter cell, whose value a click changes
        /// </summary>
        public bool IsInCustomizedEditing { get; private set; }

        protected override void OnInitialize(int rowIndex, int colIndex)
        {
            base.OnInitialize(rowIndex, colIndex);
            GridStyleInfo style = this.Grid.Model[rowIndex, colIndex];
            IsInCustomizedEditing = style.Tag is ICellConversion && !style.ReadOnly;
        }

        public override bool ProcessMouseWheel(MouseEventArgs e)
        {
            base.ProcessMouseWheel(e);
            return true;
        }
    }
}
