// Stands in for Syncfusion's grid event arguments (cell click, cell button click, cell drawing, view style, cut and paste).
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridCellClickEventArgs : CancelEventArgs
    {
        public GridCellClickEventArgs(int rowIndex, int colIndex, MouseEventArgs mouseEventArgs)
        {
            RowIndex = rowIndex;
            ColIndex = colIndex;
            MouseEventArgs = mouseEventArgs;
        }

        public int RowIndex { get; }

        public int ColIndex { get; }

        public MouseEventArgs MouseEventArgs { get; }
    }

    public class GridCellButtonClickedEventArgs : CancelEventArgs
    {
        public GridCellButtonClickedEventArgs(int rowIndex, GridCellButton button)
        {
            RowIndex = rowIndex;
            Button = button;
        }

        public int RowIndex { get; }

        public GridCellButton Button { get; }
    }

    public class GridDrawCellEventArgs : CancelEventArgs
    {
        public GridDrawCellEventArgs(GridStyleInfo style)
        {
            Style = style;
        }

        public GridStyleInfo Style { get; }
    }

    public class GridDrawCellDisplayTextEventArgs : CancelEventArgs
    {
        public GridDrawCellDisplayTextEventArgs(string displayText, GridStyleInfo style)
        {
            DisplayText = displayText;
            Style = style;
        }

        /// <summary>The text drawn in the cell; handlers may replace it.</summary>
        public string DisplayText { get; set; }

        public GridStyleInfo Style { get; }
    }

    /// <summary>
    /// This stub carries only the column and the style. Syncfusion's PrepareViewStyleInfo arguments
    /// also give the RowIndex of the cell being styled.
    /// </summary>
    public class GridPrepareViewStyleInfoEventArgs : EventArgs
    {
        public GridPrepareViewStyleInfoEventArgs(int colIndex, GridStyleInfo style)
        {
            ColIndex = colIndex;
            Style = style;
        }

        public int ColIndex { get; }

        public GridStyleInfo Style { get; }
    }

    public class GridCutPasteEventArgs : EventArgs
    {
        /// <summary>Set by a handler that did the copy itself.</summary>
        public bool Handled { get; set; }
    }

    public delegate void GridCutPasteEventHandler(object sender, GridCutPasteEventArgs e);
}
