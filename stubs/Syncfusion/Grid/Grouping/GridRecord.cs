// Stands in for Syncfusion's GridRecord: a record of a grid table.
using System.Data;
using Syncfusion.Grouping;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public class GridRecord : Record
    {
        protected internal GridRecord(Table parentTable, DataRowView data)
            : base(parentTable, data)
        {
        }
    }
}
