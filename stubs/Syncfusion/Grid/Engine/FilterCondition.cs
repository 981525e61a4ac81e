// Stands in for Syncfusion.Grouping's FilterCondition and FilterConditionCollection: one comparison of a record filter.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Syncfusion.Grouping
{
    public class FilterCondition
    {
        internal FilterCondition(FilterCompareOperator compareOperator, object compareValue)
        {
            CompareOperator = compareOperator;
            CompareValue = compareValue;
        }

        public FilterCompareOperator CompareOperator { get; }

        public object CompareValue { get; }

        public string CompareText
        {
            get { return Convert.ToString(CompareValue); }
        }

        internal bool Matches(object value)
        {
            bool equal = string.Equals(Convert.ToString(value), CompareText, StringComparison.Ordinal);
            // Every operator other than Equals is treated as not-equal on the text. Syncfusion
            // also gives LessThan, GreaterThan, Like and Match their own comparisons.
            return CompareOperator == FilterCompareOperator.Equals ? equal : !equal;
        }
    }

    public class FilterConditionCollection : IEnumerable<FilterCondition>
    {
        private readonly List<FilterCondition> items = new List<FilterCondition>();

        public int Count
        {
            get { return items.Count; }
        }

        public FilterCondition this[int index]
        {
            get { return items[index]; }
        }

        internal void Add(FilterCondition condition)
        {
            items.Add(condition);
        }

        public IEnumerator<FilterCondition> GetEnumerator()
        {
            return items.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
