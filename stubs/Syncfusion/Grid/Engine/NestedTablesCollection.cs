// Stands in for Syncfusion.Grouping's NestedTablesCollection: the nested tables of a record, by index or name.
using System.Collections;
using System.Collections.Generic;

namespace Syncfusion.Grouping
{
    public class NestedTablesCollection : IEnumerable<NestedTable>
    {
        private readonly List<NestedTable> items = new List<NestedTable>();

        internal void Add(NestedTable table)
        {
            items.Add(table);
        }

        public int Count
        {
            get { return items.Count; }
        }

        public NestedTable this[int index]
        {
            get { return items[index]; }
        }

        /// <summary>The nested table of that relation name, or of that child table name; null if none.</summary>
        public NestedTable this[string name]
        {
            get { return items.Find(t => t.Relation.Name == name) ?? items.Find(t => t.Relation.ChildTableName == name); }
        }

        public IEnumerator<NestedTable> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
