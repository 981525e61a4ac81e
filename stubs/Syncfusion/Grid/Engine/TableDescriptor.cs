// Stands in for Syncfusion.Grouping's TableDescriptor: the record filters, sort order and relations of one named list.
using System.Data;

namespace Syncfusion.Grouping
{
    public class TableDescriptor
    {
        protected internal TableDescriptor(Engine engine, string name)
        {
            Engine = engine;
            Name = name;
            RecordFilters = new RecordFilterDescriptorCollection();
            SortedColumns = new SortColumnDescriptorCollection();
            Relations = new RelationDescriptorCollection();
            RecordFilters.Changed += (s, e) => engine.InvalidateData();
            SortedColumns.Changed += (s, e) => engine.InvalidateData();
            Relations.Changed += (s, e) => engine.InvalidateData();
        }

        public Engine Engine { get; }

        /// <summary>The name of the list: the DataTable name, or the name it has in the engine's SourceListSet.</summary>
        public string Name { get; }

        public RecordFilterDescriptorCollection RecordFilters { get; }

        public SortColumnDescriptorCollection SortedColumns { get; }

        /// <summary>The relations that give each record its nested tables.</summary>
        public RelationDescriptorCollection Relations { get; }

        /// <summary>Called when a list of this name is bound, so the descriptor can take its columns.</summary>
        protected internal virtual void OnListBound(DataTable table)
        {
        }
    }
}
