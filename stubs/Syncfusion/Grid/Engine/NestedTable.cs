// Stands in for Syncfusion.Grouping's NestedTable: the child records of one record through one relation.
namespace Syncfusion.Grouping
{
    public class NestedTable : Element
    {
        internal NestedTable(Record parentRecord, RelationDescriptor relation)
            : base(parentRecord.ParentTable, parentRecord, DisplayElementKind.NestedTable)
        {
            Relation = relation;
            object parentValue = parentRecord.Row.Row.Table.Columns.Contains(relation.ParentKey) ? parentRecord.Row[relation.ParentKey] : null;
            ChildTable = parentRecord.ParentTable.Engine.CreateChildTable(relation, parentValue);
        }

        public RelationDescriptor Relation { get; }

        public Table ChildTable { get; }

        public RecordsInTableCollection Records
        {
            get { return ChildTable.Records; }
        }

        /// <summary>A description naming the relation and the child table.</summary>
        public string Info
        {
            get { return "NestedTable " + Relation.Name + " (" + Relation.ChildTableName + ")"; }
        }
    }
}
