// Stands in for Syncfusion.Grouping's RecordsInTableCollection and ElementsInTableCollection: read-only views of a table's records and display elements.
using System.Collections;
using System.Collections.Generic;

namespace Syncfusion.Grouping
{
    /// <summary>
    /// Both stub collections keep a reference to the list they are given rather than a copy. The
    /// element indexer gives null for an index outside that list.
    /// </summary>
    public class RecordsInTableCollection : IEnumerable<Record>
    {
        private readonly IList<Record> items;

        internal RecordsInTableCollection(IList<Record> items)
        {
            this.items = items;
        }

        public int Count
        {
            get { return items.Count; }
        }

        public Record this[int index]
        {
            get { return items[index]; }
        }

        public IEnumerator<Record> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }

    public class ElementsInTableCollection : IEnumerable<Element>
    {
        private readonly IList<Element> items;

        internal ElementsInTableCollection(IList<Element> items)
        {
            this.items = items;
        }

        public int Count
        {
            get { return items.Count; }
        }

        /// <summary>The element at that index, or null outside the list.</summary>
        public Element this[int index]
        {
            get { return index >= 0 && index < items.Count ? items[index] : null; }
        }

        public int IndexOf(Element element)
        {
            return items.IndexOf(element);
        }

        public IEnumerator<Element> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
