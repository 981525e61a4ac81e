using System;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    /// <summary>
    /// New edit value of the cell at row RowId and column ColId.
    /// </summary>
    public sealed class CellValueChangedEventArgs : EventArgs
    {
        public CellValueChangedEventArgs(string rowId, string colId, string value)
        {
            RowId = rowId;
            ColId = colId;
            Value = value;
        }

        public string RowId { get; private set; }
        public string ColId { get; private set; }
        public string Value { get; private set; }
    }
}
