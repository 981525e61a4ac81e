// Stands in for Syncfusion's GridTableCellStyleInfo and GridTableCellStyleInfoIdentity: a grouping grid cell's style and which table, row, column and element it is.
using Syncfusion.Grouping;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public class GridTableCellStyleInfo : GridStyleInfo
    {
        internal GridTableCellStyleInfo(GridTableCellStyleInfoIdentity identity)
        {
            TableCellIdentity = identity;
        }

        public GridTableCellStyleInfoIdentity TableCellIdentity { get; }
    }

    public class GridTableCellStyleInfoIdentity
    {
        internal GridTableCellStyleInfoIdentity(GridTableControl tableControl, Element displayElement, GridColumnDescriptor column, GridTableCellType tableCellType, int rowIndex, int colIndex)
        {
            TableControl = tableControl;
            DisplayElement = displayElement;
            Column = column;
            TableCellType = tableCellType;
            RowIndex = rowIndex;
            ColIndex = colIndex;
        }

        public GridTableControl TableControl { get; }

        /// <summary>The displayed row the cell is on (record row, caption or column header).</summary>
        public Element DisplayElement { get; }

        /// <summary>The column of the cell, or null outside the shown columns.</summary>
        public GridColumnDescriptor Column { get; }

        public GridTableCellType TableCellType { get; }

        public int RowIndex { get; }

        public int ColIndex { get; }
    }
}
