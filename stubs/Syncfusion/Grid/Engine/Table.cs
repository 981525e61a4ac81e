// Stands in for Syncfusion.Grouping's Table: the records of a bound list, sorted and filtered by its descriptor, and the rows it displays.
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;

namespace Syncfusion.Grouping
{
    public class Table
    {
        private readonly Func<IEnumerable<DataRowView>> rows;
        private List<Record> records = new List<Record>();
        private List<Record> filtered = new List<Record>();
        private List<Element> display = new List<Element>();
        private int builtData = -1;
        private int builtDisplay = -1;
        private Element caption;
        private Element header;

        protected internal Table(Engine engine, TableDescriptor descriptor, Func<IEnumerable<DataRowView>> rows)
        {
            Engine = engine;
            TableDescriptor = descriptor;
            this.rows = rows;
        }

        public Engine Engine { get; }

        public TableDescriptor TableDescriptor { get; }

        /// <summary>Every record of the list, sorted; filtered ones included.</summary>
        public RecordsInTableCollection Records
        {
            get { EnsureRecords(); return new RecordsInTableCollection(records); }
        }

        /// <summary>The records that pass the descriptor's record filters, sorted.</summary>
        internal RecordsInTableCollection FilteredRecords
        {
            get { EnsureRecords(); return new RecordsInTableCollection(filtered); }
        }

        /// <summary>The rows shown, in order: caption, column header, then each filtered record row followed by the rows of its expanded nested tables.</summary>
        public ElementsInTableCollection DisplayElements
        {
            get { EnsureDisplay(); return new ElementsInTableCollection(display); }
        }

        /// <summary>
        /// In this stub this is the same list as DisplayElements, so it leaves out the rows under
        /// collapsed records. In Syncfusion, Elements also holds elements hidden inside collapsed
        /// records and groups.
        /// </summary>
        public ElementsInTableCollection Elements
        {
            get { return DisplayElements; }
        }

        public Element CurrentElement { get; set; }

        public void ExpandAllRecords()
        {
            SetAllExpanded(Records, true);
        }

        public void CollapseAllRecords()
        {
            SetAllExpanded(Records, false);
        }

        protected internal virtual Record CreateRecord(DataRowView row)
        {
            return new Record(this, row);
        }

        protected internal virtual Element CreateRecordRow(Record record)
        {
            return new Element(this, record, DisplayElementKind.RecordRow);
        }

        private static void SetAllExpanded(IEnumerable<Record> list, bool expand)
        {
            foreach (Record record in list)
            {
                if (!record.HasNestedTables)
                    continue;
                record.IsExpanded = expand;
                foreach (NestedTable nested in record.NestedTables)
                    SetAllExpanded(nested.Records, expand);
            }
        }

        private void EnsureRecords()
        {
            if (builtData == Engine.DataVersion)
                return;
            builtData = Engine.DataVersion;
            List<Record> list = rows().Select(CreateRecord).ToList();
            records = TableDescriptor.SortedColumns.Sort(list);
            filtered = records.Where(r => TableDescriptor.RecordFilters.Passes(r.Row)).ToList();
        }

        private void EnsureDisplay()
        {
            EnsureRecords();
            if (builtDisplay == Engine.DisplayVersion)
                return;
            builtDisplay = Engine.DisplayVersion;
            List<Element> list = new List<Element>();
            list.Add(caption ?? (caption = new Element(this, null, DisplayElementKind.Caption)));
            list.Add(header ?? (header = new Element(this, null, DisplayElementKind.ColumnHeader)));
            foreach (Record record in filtered)
                Append(list, record);
            display = list;
        }

        private static void Append(List<Element> list, Record record)
        {
            list.Add(record.RecordRow);
            if (record.HasNestedTables && record.IsExpanded)
            {
                foreach (NestedTable nested in record.NestedTables)
                {
                    foreach (Record child in nested.ChildTable.FilteredRecords)
                        Append(list, child);
                }
            }
        }
    }
}
