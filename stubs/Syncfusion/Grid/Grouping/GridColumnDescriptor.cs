// Stands in for Syncfusion's GridColumnDescriptor and GridColumnDescriptorCollection: a column of a grid table, its header text and width.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public class GridColumnDescriptor
    {
        private string headerText;
        private int width = 100;

        internal GridColumnDescriptor(string name)
        {
            Name = name;
        }

        internal event EventHandler Changed;

        public string Name { get; }

        public string HeaderText
        {
            get { return headerText ?? Name; }
            set { headerText = value; Changed?.Invoke(this, EventArgs.Empty); }
        }

        public int Width
        {
            get { return width; }
            set { width = value; Changed?.Invoke(this, EventArgs.Empty); }
        }
    }

    public class GridColumnDescriptorCollection : IEnumerable<GridColumnDescriptor>
    {
        private readonly List<GridColumnDescriptor> items = new List<GridColumnDescriptor>();

        internal event EventHandler Changed;

        public int Count
        {
            get { return items.Count; }
        }

        public GridColumnDescriptor this[int index]
        {
            get { return items[index]; }
        }

        public GridColumnDescriptor this[string name]
        {
            get { return items.Find(c => c.Name == name); }
        }

        public GridColumnDescriptor Add(string name)
        {
            GridColumnDescriptor column = new GridColumnDescriptor(name);
            column.Changed += OnChanged;
            items.Add(column);
            OnChanged(this, EventArgs.Empty);
            return column;
        }

        public bool Contains(string name)
        {
            return items.Exists(c => c.Name == name);
        }

        private void OnChanged(object sender, EventArgs e)
        {
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerator<GridColumnDescriptor> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
