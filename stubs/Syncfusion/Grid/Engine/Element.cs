// Stands in for Syncfusion.Grouping's Element: one entry of a grouped table (record, record row, caption or column header).
namespace Syncfusion.Grouping
{
    public class Element
    {
        internal Element(Table parentTable, Record parentRecord, DisplayElementKind kind)
        {
            ParentTable = parentTable;
            ParentRecord = parentRecord;
            Kind = kind;
        }

        public Table ParentTable { get; }

        public TableDescriptor ParentTableDescriptor
        {
            get { return ParentTable == null ? null : ParentTable.TableDescriptor; }
        }

        /// <summary>The record a record row belongs to; null for captions and headers.</summary>
        public Record ParentRecord { get; }

        internal DisplayElementKind Kind { get; }

        public static Record GetRecord(Element element)
        {
            return element as Record ?? (element == null ? null : element.ParentRecord);
        }

        public static bool IsRecord(Element element)
        {
            return GetRecord(element) != null;
        }
    }

    internal enum DisplayElementKind
    {
        Caption,
        ColumnHeader,
        Record,
        RecordRow,
        NestedTable
    }
}
