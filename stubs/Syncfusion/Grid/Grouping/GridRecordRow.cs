// Stands in for Syncfusion's GridRecordRow: the displayed row of a grid record's fields.
using Syncfusion.Grouping;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public class GridRecordRow : Element
    {
        internal GridRecordRow(Table parentTable, Record record)
            : base(parentTable, record, DisplayElementKind.RecordRow)
        {
        }
    }
}
