using Syncfusion.Windows.Forms.Grid;
using System.Windows.Forms;
using Syncfusion.Drawing;
using Syncfusion.Windows.Forms;
using Syncfusion.Windows.Forms.Tools;


namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping.CustomCellModels
{
    internal sealed class TextBoxCellRenderer : GridTextBoxCellRenderer
    {
        #region Fields
        private ICellConversion m_cell;
        #endregion

        #region Constructors
        public TextBoxCellRenderer(GridControlBase grid, GridCellModelBase cellModel)
            : base(grid, cellModel)
        {
        }
        #endregion

        #region OnInitialize
        protected override void OnInitialize(int rowIndex, int colIndex)
        {
            Control control = this.Control;
            base.OnInitialize(rowIndex, colIndex);
            // Only tags that implement ICellConversion are taken. Otherwise the value from the
            // last initialized cell is kept, which OnBeginEdit then uses.
            if (base.Grid.Model[rowIndex, colIndex].Tag is ICellConversion)
            {
                m_cell = (ICellConversion)(base.Grid.Model[rowIndex, colIndex].Tag);
            }
            // reset ControlText in begin edit.
            control = this.Control;
        }
        #endregion

        #region ProcessMouseWheel
        /// <summary>
        /// Returning true marks the wheel as handled, so scrolling does not change the value of the
        /// cell under the pointer.
        /// </summary>
        public override bool ProcessMouseWheel(MouseEventArgs e)
        {
            // disable mouse wheel selection is quite useless when input with mouse wheel
            // more important pitfall is fast mouse wheel changed unselected cell value.
            base.ProcessMouseWheel(e);
            return true;
        }
        #endregion

        /// <summary>
        /// Apply user edit for unit and format in edition mode.
        /// </summary>
        protected override void OnBeginEdit()
        {
            base.OnBeginEdit();
            // Text comes from the cell conversion in edit-mode form, with unit and format applied.
            // The trailing space is appended and then cut off again, so ControlText is assigned
            // twice and ends up as the plain value. Fails if no ICellConversion was ever found.
            ControlText = m_cell.GetEditModeValueOfEditionAttribute() + " ";
            ControlText = ControlText.Substring(0, ControlText.Length - 1);
        }   

    }
}
