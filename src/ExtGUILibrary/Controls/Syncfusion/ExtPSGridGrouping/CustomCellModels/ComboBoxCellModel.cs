/*
 * Provides a combo box cell type for the grouping grid: the serializable model creates the
 * renderer, and the renderer fills the drop-down from a cell's ICellConversion Tag and then seeds
 * the edit text from it. OnInitialize stores that Tag object in a field that OnBeginEdit reads
 * later, so initialization has to come before editing.
 */
using System;
using Syncfusion.Windows.Forms.Grid;
using System.Runtime.Serialization;
using System.Windows.Forms;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    [Serializable]
    internal sealed class ComboBoxCellModel : GridComboBoxCellModel
    {

        public ComboBoxCellModel(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public ComboBoxCellModel(GridModel grid)
            : base(grid)
        {
        }

        public override GridCellRendererBase CreateRenderer(GridControlBase control)
        {
            return new ComboBoxCellRenderer(control, this);
        }
    }

    internal sealed class ComboBoxCellRenderer : GridComboBoxCellRenderer
    {
        private ICellConversion m_cell;

        public ComboBoxCellRenderer(GridControlBase grid, GridCellModelBase cellModel)
            : base(grid, cellModel)
        {
        }

        protected override void OnInitialize(int rowIndex, int colIndex)
        {
            var cb = this.Control;

            // Only cells tagged with an ICellConversion get the converted choice list and
            // multiline drop-down style; other cells go straight to the base initialization.
            if (this.Grid.Model[rowIndex, colIndex].Tag is ICellConversion)
            {
                this.m_cell = (ICellConversion)this.Grid.Model[rowIndex, colIndex].Tag;
                this.CurrentStyle.ChoiceList = this.m_cell.GetPossibleValuesOfEditionAttribute();
                this.CurrentStyle.DropDownStyle = GridDropDownStyle.AllowMultiline;
            }
            base.OnInitialize(rowIndex, colIndex);
            
            cb = this.Control;
        }

        public override bool ProcessMouseWheel(MouseEventArgs e)
        {
            base.ProcessMouseWheel(e);
            // Reports the wheel event as handled, whatever the base returned.
            return true;
        }

        protected override void OnBeginEdit()
        {
            base.OnBeginEdit();
            // Appending a space and then cutting off the last character leaves the text equal to
            // the returned value; a null value ends up as an empty string, since null plus " "
            // gives " ".
            ControlText = m_cell.GetEditModeValueOfEditionAttribute() + " ";
            ControlText = ControlText.Substring(0, ControlText.Length - 1);
        }
    }
}
