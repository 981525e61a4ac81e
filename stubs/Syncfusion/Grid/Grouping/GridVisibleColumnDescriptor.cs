// Stands in for Syncfusion's GridVisibleColumnDescriptor and its collection: the columns a grid table shows, in order.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public class GridVisibleColumnDescriptor
    {
        internal GridVisibleColumnDescriptor(string name)
        {
            Name = name;
        }

        public string Name { get; }
    }

    public class GridVisibleColumnDescriptorCollection : IEnumerable<GridVisibleColumnDescriptor>
    {
        private readonly List<GridVisibleColumnDescriptor> items = new List<GridVisibleColumnDescriptor>();

        internal event EventHandler Changed;

        /// <summary>True once the list was changed by a caller rather than filled from the bound columns.</summary>
        internal bool ChangedByCaller { get; private set; }

        public int Count
        {
            get { return items.Count; }
        }

        public GridVisibleColumnDescriptor this[int index]
        {
            get { return items[index]; }
        }

        public GridVisibleColumnDescriptor this[string name]
        {
            get { return items.Find(c => c.Name == name); }
        }

        public void Add(string name)
        {
            Insert(items.Count, name);
        }

        public void Insert(int index, string name)
        {
            items.Insert(index, new GridVisibleColumnDescriptor(name));
            OnChanged();
        }

        public bool Remove(string name)
        {
            int index = IndexOf(name);
            if (index < 0)
                return false;
            items.RemoveAt(index);
            OnChanged();
            return true;
        }

        public void Clear()
        {
            items.Clear();
            OnChanged();
        }

        public bool Contains(string name)
        {
            return IndexOf(name) >= 0;
        }

        public int IndexOf(string name)
        {
            return items.FindIndex(c => c.Name == name);
        }

        internal void Reset(IEnumerable<GridColumnDescriptor> columns)
        {
            items.Clear();
            foreach (GridColumnDescriptor column in columns)
                items.Add(new GridVisibleColumnDescriptor(column.Name));
            Changed?.Invoke(this, EventArgs.Empty);
        }

        private void OnChanged()
        {
            ChangedByCaller = true;
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerator<GridVisibleColumnDescriptor> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
