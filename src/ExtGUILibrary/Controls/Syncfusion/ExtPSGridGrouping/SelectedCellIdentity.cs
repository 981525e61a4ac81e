/*
 * Records which grid cell is selected: its CellElement and, when it is built from a table control,
 * that control's current cell object, row and column. Refresh either repaints that grid cell or
 * asks the CellElement to report a changed edit value. The shorter constructors leave the table
 * control null and the indices at -1, so Refresh always takes the CellElement path for them.
 */
using Syncfusion.Windows.Forms.Grid;
using Syncfusion.Windows.Forms.Grid.Grouping;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    /// <summary>
    /// Identity of selected cell
    /// </summary>
    internal sealed class SelectedCellIdentity
    {
        #region Fields
        private object m_owner;
        private CellElement m_cellElement;
        /// <summary>
        /// A value of -1 marks an identity built without a grid position.
        /// </summary>
        private int m_rowIndex = -1;
        private int m_colIndex = -1;
        public GridTableControl m_tableControl;
        #endregion

        #region Ctor
        public SelectedCellIdentity()
        {
        }

        public SelectedCellIdentity(CellElement cellElement)
        {
            m_cellElement = cellElement;
        }

        public SelectedCellIdentity(GridTableControl tableControl, int rowIndex, int colIndex,
            CellElement cellElement)
        {
            // The current cell object is captured here and compared in Refresh to decide whether
            // the same owner is still active.
            m_owner = tableControl.CurrentCell;
            m_rowIndex = rowIndex;
            m_colIndex = colIndex;
            m_cellElement = cellElement;
            m_tableControl = tableControl;
        }
        #endregion

        #region Public properties
        public int RowIndex
        {
            get
            {
                return m_rowIndex;
            }
        }

        public int ColIndex
        {
            get
            {
                return m_colIndex;
            }
        }

        public CellElement CellElement
        {
            get
            {
                return m_cellElement;
            }
        }

        public object Owner
        {
            get
            {
                return m_owner;
            }
        }

        public GridTableControl TableControl
        {
            get
            {
                return m_tableControl;
            }
        }

        #endregion

        #region Public Methods
        public void Refresh()
        {
            // Passing itself makes the owner test always pass, so only a missing table control
            // sends this call to the CellElement.
            Refresh(this);
        }

        // Controller's purpose is refresh cell control when nav values are computed
        public void Refresh(SelectedCellIdentity current)
        {
            if (m_tableControl != null && m_owner == current.m_owner)
            {
                // Only this single cell range is invalidated, so the grid repaints just that cell.
                m_tableControl.InvalidateRange(GridRangeInfo.Cell(m_rowIndex, m_colIndex));
            }
            else
            {
                m_cellElement.NotifyEditValueChanged();
            }
        }
        #endregion
    }
}
