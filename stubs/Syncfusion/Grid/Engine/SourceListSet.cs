// Stands in for Syncfusion.Grouping's SourceListSet: the named lists (DataTables) that relations take their child records from.
using System.Collections.Generic;
using System.Data;

namespace Syncfusion.Grouping
{
    public class SourceListSet
    {
        private readonly Engine engine;
        private readonly Dictionary<string, DataTable> lists = new Dictionary<string, DataTable>();

        internal SourceListSet(Engine engine)
        {
            this.engine = engine;
        }

        /// <summary>Registers the list under that name; a list already registered under it is replaced.</summary>
        public void Add(string name, object list)
        {
            DataTable table = Engine.AsDataTable(list);
            DataTable old;
            if (lists.TryGetValue(name, out old))
                engine.Unwatch(old);
            lists[name] = table;
            engine.Watch(table);
            engine.GetTableDescriptor(name).OnListBound(table);
            engine.InvalidateData();
        }

        internal void UnwatchAll()
        {
            foreach (DataTable table in lists.Values)
                engine.Unwatch(table);
        }

        internal DataTable GetTable(string name)
        {
            DataTable table;
            return name != null && lists.TryGetValue(name, out table) ? table : null;
        }
    }
}
