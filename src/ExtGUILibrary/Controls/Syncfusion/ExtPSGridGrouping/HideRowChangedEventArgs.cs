using System;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    /// <summary>
    /// The hide status of the row RowId has changed to HideRow.
    /// </summary>
    public sealed class HideRowChangedEventArgs : EventArgs
    {
        public HideRowChangedEventArgs(string rowId, bool hideRow)
        {
            RowId = rowId;
            HideRow = hideRow;
        }

        public string RowId { get; private set; }
        public bool HideRow { get; private set; }
    }
}
