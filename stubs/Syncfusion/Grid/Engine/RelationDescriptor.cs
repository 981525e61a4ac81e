// Stands in for Syncfusion.Grouping's relation descriptors: a master-details link from a record to the rows of another list whose key matches.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Syncfusion.Grouping
{
    public class RelationDescriptor
    {
        internal RelationDescriptor(string name, string childTableName, string parentKey, string childKey)
        {
            Name = name;
            ChildTableName = childTableName;
            ParentKey = parentKey;
            ChildKey = childKey;
        }

        public string Name { get; }

        /// <summary>The name of the child list in the engine's SourceListSet.</summary>
        public string ChildTableName { get; }

        /// <summary>The parent column whose value the child rows must hold in ChildKey.</summary>
        public string ParentKey { get; }

        public string ChildKey { get; }
    }

    public class RelationDescriptorCollection : IEnumerable<RelationDescriptor>
    {
        private readonly List<RelationDescriptor> items = new List<RelationDescriptor>();

        internal event EventHandler Changed;

        public int Count
        {
            get { return items.Count; }
        }

        public RelationDescriptor Add(string name, string childTableName, string parentKey, string childKey)
        {
            RelationDescriptor relation = new RelationDescriptor(name, childTableName, parentKey, childKey);
            items.Add(relation);
            Changed?.Invoke(this, EventArgs.Empty);
            return relation;
        }

        public void Clear()
        {
            items.Clear();
            Changed?.Invoke(this, EventArgs.Empty);
        }

        public IEnumerator<RelationDescriptor> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
