// Stands in for Syncfusion's GridEngine: the grouping engine of a GridGroupingControl, making grid descriptors, tables and records.
using System;
using System.Collections.Generic;
using System.Data;
using Syncfusion.Grouping;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public class GridEngine : Engine
    {
        /// <summary>The grid descriptor of the list of that name (the DataTable name, or its name in SourceListSet).</summary>
        public new GridTableDescriptor GetTableDescriptor(string name)
        {
            return (GridTableDescriptor)base.GetTableDescriptor(name);
        }

        protected override TableDescriptor CreateTableDescriptor(string name)
        {
            return new GridTableDescriptor(this, name);
        }

        protected override Table CreateTable(TableDescriptor descriptor, Func<IEnumerable<DataRowView>> rows)
        {
            return new GridTable(this, descriptor, rows);
        }
    }
}
