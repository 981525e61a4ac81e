// Stands in for Syncfusion.Grouping's RecordFilterDescriptorCollection: the record filters of a table; a record is shown when it passes all of them.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Syncfusion.Grouping
{
    public class RecordFilterDescriptorCollection : IEnumerable<RecordFilterDescriptor>
    {
        private readonly List<RecordFilterDescriptor> items = new List<RecordFilterDescriptor>();

        internal event EventHandler Changed;

        public int Count
        {
            get { return items.Count; }
        }

        public RecordFilterDescriptor this[int index]
        {
            get { return items[index]; }
        }

        /// <summary>The first filter on that field, or null.</summary>
        public RecordFilterDescriptor this[string name]
        {
            get { return items.Find(f => f.Name == name); }
        }

        public RecordFilterDescriptor Add(string name, FilterCompareOperator compareOperator, object compareValue)
        {
            return Add(new RecordFilterDescriptor(name, compareOperator, compareValue));
        }

        public RecordFilterDescriptor Add(RecordFilterDescriptor filter)
        {
            items.Add(filter);
            OnChanged();
            return filter;
        }

        public bool Contains(string name)
        {
            return items.Exists(f => f.Name == name);
        }

        public bool Remove(RecordFilterDescriptor filter)
        {
            bool removed = items.Remove(filter);
            if (removed)
                OnChanged();
            return removed;
        }

        /// <summary>Removes the first filter on that field.</summary>
        public bool Remove(string name)
        {
            return Remove(this[name]);
        }

        public void Clear()
        {
            items.Clear();
            OnChanged();
        }

        internal bool Passes(DataRowView row)
        {
            // A record must pass every filter, as with And. This stub has no LogicalOperator to
            // join filters with Or, as Syncfusion's collection can.
            return items.TrueForAll(f => f.Passes(row));
        }

        private void OnChanged()
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerator<RecordFilterDescriptor> GetEnumerator()
        {
            return items.ToList().GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
