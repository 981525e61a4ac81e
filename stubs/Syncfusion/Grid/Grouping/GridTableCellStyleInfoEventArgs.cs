// Stands in for Syncfusion's GridTableCellStyleInfoEventArgs and its handler: raised when a grouping grid cell's style is asked for.
using System;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public class GridTableCellStyleInfoEventArgs : EventArgs
    {
        public GridTableCellStyleInfoEventArgs(GridTableCellStyleInfo style)
        {
            Style = style;
        }

        /// <summary>The style being built; handlers change it.</summary>
        public GridTableCellStyleInfo Style { get; }

        public GridTableCellStyleInfoIdentity TableCellIdentity
        {
            get { return Style.TableCellIdentity; }
        }
    }

    public delegate void GridTableCellStyleInfoEventHandler(object sender, GridTableCellStyleInfoEventArgs e);
}
