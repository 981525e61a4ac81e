// Stands in for Syncfusion.Grouping's Engine: binds the data source, keeps the table descriptors by list name, the records' expanded state, and tells its grid when anything changed.
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Data;
using System.Linq;

namespace Syncfusion.Grouping
{
    public class Engine
    {
        private readonly Dictionary<string, TableDescriptor> descriptors = new Dictionary<string, TableDescriptor>();
        private readonly HashSet<string> expanded = new HashSet<string>();
        private readonly Dictionary<string, ILookup<string, DataRowView>> childIndexes = new Dictionary<string, ILookup<string, DataRowView>>();
        private int indexVersion = -1;
        private DataTable source;
        private object dataSource;
        private TableDescriptor tableDescriptor;
        private Table table;

        public Engine()
        {
            SourceListSet = new SourceListSet(this);
        }

        /// <summary>Raised after any change of the data, the descriptors or the expanded records.</summary>
        internal event EventHandler Changed;

        internal int DataVersion { get; private set; }

        internal int DisplayVersion { get; private set; }

        public SourceListSet SourceListSet { get; }

        /// <summary>The bound list: a DataTable or DataView.</summary>
        public object DataSource
        {
            get { return dataSource; }
            set
            {
                if (source != null)
                    Unwatch(source);
                dataSource = value;
                // Only a DataTable or a DataView is read here. Any other list leaves the source
                // null and gives an empty table. Syncfusion's Engine also binds other IList and
                // IEnumerable sources.
                source = AsDataTable(value);
                tableDescriptor = GetTableDescriptor(source == null ? string.Empty : source.TableName);
                if (source != null)
                {
                    Watch(source);
                    tableDescriptor.OnListBound(source);
                }
                DataTable bound = source;
                table = CreateTable(tableDescriptor, () => bound == null ? Enumerable.Empty<DataRowView>() : bound.DefaultView.Cast<DataRowView>());
                InvalidateData();
            }
        }

        public TableDescriptor TableDescriptor
        {
            get { return tableDescriptor ?? (tableDescriptor = GetTableDescriptor(string.Empty)); }
        }

        public Table Table
        {
            get { return table ?? (table = CreateTable(TableDescriptor, Enumerable.Empty<DataRowView>)); }
        }

        /// <summary>The descriptor of the list of that name, created on first use; it lasts as long as the engine.</summary>
        public TableDescriptor GetTableDescriptor(string name)
        {
            TableDescriptor descriptor;
            if (!descriptors.TryGetValue(name, out descriptor))
            {
                descriptor = CreateTableDescriptor(name);
                descriptors.Add(name, descriptor);
            }
            return descriptor;
        }

        protected virtual TableDescriptor CreateTableDescriptor(string name)
        {
            return new TableDescriptor(this, name);
        }

        protected virtual Table CreateTable(TableDescriptor descriptor, Func<IEnumerable<DataRowView>> rows)
        {
            return new Table(this, descriptor, rows);
        }

        internal Table CreateChildTable(RelationDescriptor relation, object parentValue)
        {
            string key = Convert.ToString(parentValue);
            return CreateTable(GetTableDescriptor(relation.ChildTableName), () => ChildRows(relation, key));
        }

        private IEnumerable<DataRowView> ChildRows(RelationDescriptor relation, string key)
        {
            if (indexVersion != DataVersion)
            {
                childIndexes.Clear();
                indexVersion = DataVersion;
            }
            string indexName = relation.ChildTableName + "\u0000" + relation.ChildKey;
            ILookup<string, DataRowView> index;
            if (!childIndexes.TryGetValue(indexName, out index))
            {
                DataTable child = SourceListSet.GetTable(relation.ChildTableName);
                IEnumerable<DataRowView> rows = child == null || !child.Columns.Contains(relation.ChildKey)
                    ? Enumerable.Empty<DataRowView>()
                    : child.DefaultView.Cast<DataRowView>();
                index = rows.ToLookup(r => Convert.ToString(r[relation.ChildKey]));
                childIndexes.Add(indexName, index);
            }
            return index[key];
        }

        internal bool IsExpanded(string key)
        {
            return expanded.Contains(key);
        }

        internal void SetExpanded(string key, bool value)
        {
            if (value ? expanded.Add(key) : expanded.Remove(key))
                InvalidateDisplay();
        }

        internal void InvalidateData()
        {
            DataVersion++;
            InvalidateDisplay();
        }

        internal void InvalidateDisplay()
        {
            DisplayVersion++;
            Changed?.Invoke(this, EventArgs.Empty);
        }

        internal void Watch(DataTable list)
        {
            if (list != null)
                list.DefaultView.ListChanged += OnListChanged;
        }

        internal void Unwatch(DataTable list)
        {
            if (list != null)
                list.DefaultView.ListChanged -= OnListChanged;
        }

        private void OnListChanged(object sender, ListChangedEventArgs e)
        {
            DataTable list = ((DataView)sender).Table;
            if (e.ListChangedType == ListChangedType.PropertyDescriptorAdded || e.ListChangedType == ListChangedType.PropertyDescriptorChanged)
            {
                foreach (TableDescriptor descriptor in descriptors.Values)
                {
                    if (descriptor.Name == list.TableName)
                        descriptor.OnListBound(list);
                }
            }
            InvalidateData();
        }

        /// <summary>Stops following the bound lists' changes.</summary>
        internal void Detach()
        {
            Unwatch(source);
            SourceListSet.UnwatchAll();
        }

        internal static DataTable AsDataTable(object list)
        {
            DataView view = list as DataView;
            return view != null ? view.Table : list as DataTable;
        }
    }
}
