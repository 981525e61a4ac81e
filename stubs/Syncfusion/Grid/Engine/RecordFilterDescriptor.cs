// Stands in for Syncfusion.Grouping's RecordFilterDescriptor: the conditions a record's field must all meet to be shown.
using System.Data;
using System.Linq;

namespace Syncfusion.Grouping
{
    public class RecordFilterDescriptor
    {
        internal RecordFilterDescriptor(string name)
        {
            Name = name;
            Conditions = new FilterConditionCollection();
        }

        internal RecordFilterDescriptor(string name, FilterCompareOperator compareOperator, object compareValue)
            : this(name)
        {
            Conditions.Add(new FilterCondition(compareOperator, compareValue));
        }

        /// <summary>The field (column) name the conditions test.</summary>
        public string Name { get; }

        public FilterConditionCollection Conditions { get; }

        /// <summary>A row without that field passes.</summary>
        internal bool Passes(DataRowView row)
        {
            if (!row.Row.Table.Columns.Contains(Name))
                return true;
            object value = row[Name];
            return Conditions.All(c => c.Matches(value));
        }
    }
}
