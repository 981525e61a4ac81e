// Stands in for Syncfusion's GridTableCellType: what part of a grouping table a cell belongs to.
namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public enum GridTableCellType
    {
        EmptyCell,
        CaptionCell,
        ColumnHeaderCell,
        RecordCell,
        RecordFieldCell,
        AlternateRecordFieldCell
    }
}
