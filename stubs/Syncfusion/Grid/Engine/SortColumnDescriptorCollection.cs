// Stands in for Syncfusion.Grouping's SortColumnDescriptorCollection: the fields a table is sorted on, first one first.
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;

namespace Syncfusion.Grouping
{
    /// <summary>
    /// In this stub the collection raises Changed when a column is added, removed or cleared, and
    /// when a column it holds raises its own Changed. Sort compares records column by column,
    /// skipping a column the first record's table lacks. Ties fall back to the original positions,
    /// so equal records keep their order.
    /// </summary>
    public class SortColumnDescriptorCollection : IEnumerable<SortColumnDescriptor>
    {
        private readonly List<SortColumnDescriptor> items = new List<SortColumnDescriptor>();

        internal event EventHandler Changed;

        public int Count
        {
            get { return items.Count; }
        }

        public SortColumnDescriptor this[int index]
        {
            get { return items[index]; }
        }

        public SortColumnDescriptor this[string name]
        {
            get { return items.Find(c => c.Name == name); }
        }

        public SortColumnDescriptor Add(string name)
        {
            return Add(new SortColumnDescriptor(name));
        }

        public SortColumnDescriptor Add(SortColumnDescriptor column)
        {
            items.Add(column);
            column.Changed += OnChanged;
            OnChanged(this, EventArgs.Empty);
            return column;
        }

        public bool Contains(string name)
        {
            return items.Exists(c => c.Name == name);
        }

        public int IndexOf(string name)
        {
            return items.FindIndex(c => c.Name == name);
        }

        public bool Remove(string name)
        {
            SortColumnDescriptor column = this[name];
            if (column == null)
                return false;
            items.Remove(column);
            column.Changed -= OnChanged;
            OnChanged(this, EventArgs.Empty);
            return true;
        }

        public void Clear()
        {
            foreach (SortColumnDescriptor column in items)
                column.Changed -= OnChanged;
            items.Clear();
            OnChanged(this, EventArgs.Empty);
        }

        /// <summary>A stable sort of the records on these fields (fields a row lacks are skipped).</summary>
        internal List<Record> Sort(List<Record> records)
        {
            if (items.Count == 0)
                return records;
            List<KeyValuePair<int, Record>> indexed = new List<KeyValuePair<int, Record>>();
            for (int i = 0; i < records.Count; i++)
                indexed.Add(new KeyValuePair<int, Record>(i, records[i]));
            indexed.Sort((a, b) =>
            {
                foreach (SortColumnDescriptor column in items)
                {
                    if (!a.Value.Row.Row.Table.Columns.Contains(column.Name))
                        continue;
                    int result = column.Compare(a.Value.Row[column.Name], b.Value.Row[column.Name]);
                    if (result != 0)
                        return result;
                }
                return a.Key.CompareTo(b.Key);
            });
            return indexed.ConvertAll(p => p.Value);
        }

        private void OnChanged(object sender, EventArgs e)
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerator<SortColumnDescriptor> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
