// Stands in for Syncfusion's GridTable: a grouping table whose records and record rows are grid records.
using System;
using System.Collections.Generic;
using System.Data;
using Syncfusion.Grouping;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public class GridTable : Table
    {
        protected internal GridTable(Engine engine, TableDescriptor descriptor, Func<IEnumerable<DataRowView>> rows)
            : base(engine, descriptor, rows)
        {
        }

        protected internal override Record CreateRecord(DataRowView row)
        {
            return new GridRecord(this, row);
        }

        protected internal override Element CreateRecordRow(Record record)
        {
            return new GridRecordRow(this, record);
        }
    }
}
