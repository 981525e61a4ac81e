// Stands in for Syncfusion.Grouping's Record: one row of the bound list, with its nested (related) tables.
using System.Data;
using System.Linq;

namespace Syncfusion.Grouping
{
    /// <summary>
    /// In this stub a record wraps one DataRowView and reads its primary key values when it is
    /// built. Its expanded state lives in the engine under a key made of the table name and those
    /// values, or of the row index when the table has no primary key. Its nested tables and its
    /// record row are built on first access and then kept.
    /// </summary>
    public class Record : Element
    {
        private readonly DataRowView data;
        private NestedTablesCollection nestedTables;
        private Element recordRow;

        protected internal Record(Table parentTable, DataRowView data)
            : base(parentTable, null, DisplayElementKind.Record)
        {
            this.data = data;
            DataColumn[] keys = data.Row.Table.PrimaryKey;
            PrimaryKeys = keys.Select(k => data.Row[k]).ToArray();
        }

        public object[] PrimaryKeys { get; }

        /// <summary>The bound item: the DataRowView of the row.</summary>
        public object GetData()
        {
            return data;
        }

        internal DataRowView Row
        {
            get { return data; }
        }

        internal string Key
        {
            get
            {
                string id = PrimaryKeys.Length > 0 ? string.Join("\u0001", PrimaryKeys) : data.Row.Table.Rows.IndexOf(data.Row).ToString();
                return ParentTableDescriptor.Name + "\u0000" + id;
            }
        }

        public bool IsExpanded
        {
            get { return ParentTable.Engine.IsExpanded(Key); }
            set { ParentTable.Engine.SetExpanded(Key, value); }
        }

        /// <summary>Expands or collapses the record; recursive also does it for every record of its nested tables.</summary>
        public void SetExpanded(bool expand, bool includeNestedTables, bool recursive)
        {
            IsExpanded = expand;
            if (includeNestedTables || recursive)
            {
                foreach (NestedTable nested in NestedTables)
                {
                    foreach (Record child in nested.Records)
                    {
                        if (recursive)
                            child.SetExpanded(expand, includeNestedTables, true);
                        else
                            child.IsExpanded = expand;
                    }
                }
            }
        }

        public bool HasNestedTables
        {
            get { return ParentTableDescriptor.Relations.Count > 0; }
        }

        public NestedTablesCollection NestedTables
        {
            get
            {
                if (nestedTables == null)
                {
                    nestedTables = new NestedTablesCollection();
                    foreach (RelationDescriptor relation in ParentTableDescriptor.Relations)
                        nestedTables.Add(new NestedTable(this, relation));
                }
                return nestedTables;
            }
        }

        /// <summary>The row that shows this record's fields.</summary>
        internal Element RecordRow
        {
            get { return recordRow ?? (recordRow = ParentTable.CreateRecordRow(this)); }
        }
    }
}
