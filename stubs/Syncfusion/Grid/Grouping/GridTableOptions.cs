// Stands in for Syncfusion's GridTableOptions: table-wide options of a grouping grid.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public class GridTableOptions
    {
        private readonly GridTableControl tableControl;
        private SelectionMode listBoxSelectionMode = SelectionMode.One;

        internal GridTableOptions(GridTableControl tableControl)
        {
            this.tableControl = tableControl;
        }

        /// <summary>Kept for the callers; the stand-in sorts only through the table descriptor's SortedColumns.</summary>
        public bool AllowSortColumns { get; set; } = true;

        /// <summary>How records are selected; MultiSimple or MultiExtended lets several cells be selected.</summary>
        public SelectionMode ListBoxSelectionMode
        {
            get { return listBoxSelectionMode; }
            set
            {
                listBoxSelectionMode = value;
                tableControl.MultiSelect = value == SelectionMode.MultiSimple || value == SelectionMode.MultiExtended;
            }
        }
    }
}
