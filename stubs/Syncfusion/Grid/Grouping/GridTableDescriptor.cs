// Stands in for Syncfusion's GridTableDescriptor: a table descriptor with the list's columns and the ones shown, in order.
using System.Data;
using Syncfusion.Grouping;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public class GridTableDescriptor : TableDescriptor
    {
        protected internal GridTableDescriptor(Engine engine, string name)
            : base(engine, name)
        {
            Columns = new GridColumnDescriptorCollection();
            VisibleColumns = new GridVisibleColumnDescriptorCollection();
            Columns.Changed += (s, e) => engine.InvalidateDisplay();
            VisibleColumns.Changed += (s, e) => engine.InvalidateDisplay();
        }

        /// <summary>Every column of the list, taken from the bound DataTable.</summary>
        public GridColumnDescriptorCollection Columns { get; }

        /// <summary>The columns shown, in order; all columns until it is changed.</summary>
        public GridVisibleColumnDescriptorCollection VisibleColumns { get; }

        protected internal override void OnListBound(DataTable table)
        {
            foreach (DataColumn column in table.Columns)
            {
                if (!Columns.Contains(column.ColumnName))
                    Columns.Add(column.ColumnName);
            }
            if (!VisibleColumns.ChangedByCaller)
                VisibleColumns.Reset(Columns);
        }

        /// <summary>The column shown at that 1-based grid column, or null.</summary>
        internal GridColumnDescriptor ColumnAt(int colIndex)
        {
            if (colIndex < 1 || colIndex > VisibleColumns.Count)
                return null;
            string name = VisibleColumns[colIndex - 1].Name;
            return Columns[name] ?? Columns.Add(name);
        }
    }
}
