using System;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    /// <summary>
    /// Text and column of the current search, so that a repeated search goes on from the last hit.
    /// </summary>
    internal sealed class SearchParameters
    {
        public SearchParameters()
            : this(null, null)
        {
        }

        public SearchParameters(string dataValue, string columnName)
        {
            DataValue = dataValue;
            ColumnName = columnName;
        }

        public string DataValue { get; private set; }
        public string ColumnName { get; private set; }

        /// <summary>
        /// True when the search text (case ignored) and the column are those of this search.
        /// </summary>
        public bool SameParameters(string dataValue, string columnName)
        {
            return string.Equals(DataValue, dataValue, StringComparison.OrdinalIgnoreCase)
                && string.Equals(ColumnName ?? string.Empty, columnName ?? string.Empty);
        }
    }
}
