// Stands in for Syncfusion.Grouping's SortColumnDescriptor: one field a table is sorted on, its direction and optional comparer.
using System;
using System.Collections;
using System.ComponentModel;

namespace Syncfusion.Grouping
{
    public class SortColumnDescriptor
    {
        private ListSortDirection sortDirection;
        private IComparer comparer;

        /// <summary>
        /// Both constructors are internal in this stub, so other code can get a descriptor only
        /// through SortedColumns.Add. In Syncfusion, code can also create a SortColumnDescriptor
        /// directly.
        /// </summary>
        internal SortColumnDescriptor(string name)
            : this(name, ListSortDirection.Ascending)
        {
        }

        internal SortColumnDescriptor(string name, ListSortDirection sortDirection)
        {
            Name = name;
            this.sortDirection = sortDirection;
        }

        internal event EventHandler Changed;

        public string Name { get; }

        public ListSortDirection SortDirection
        {
            get { return sortDirection; }
            set { sortDirection = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        /// <summary>Compares two field values; when null the values compare by their own order, else as text.</summary>
        public IComparer Comparer
        {
            get { return comparer; }
            set { comparer = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        internal int Compare(object x, object y)
        {
            if (x == DBNull.Value) x = null;
            if (y == DBNull.Value) y = null;
            int result;
            if (comparer != null)
                result = comparer.Compare(x, y);
            else if (x == null || y == null)
                result = x == null ? (y == null ? 0 : -1) : 1;
            else if (x.GetType() == y.GetType() && x is IComparable)
                result = ((IComparable)x).CompareTo(y);
            else
                result = string.Compare(x.ToString(), y.ToString(), StringComparison.CurrentCulture);
            return sortDirection == ListSortDirection.Descending ? -result : result;
        }
    }
}
