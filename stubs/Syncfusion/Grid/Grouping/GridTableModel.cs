// Stands in for Syncfusion's GridTableModel: the model of a grouping grid's table control, whose cell styles come from the displayed records.
namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public class GridTableModel : GridModel
    {
        private readonly GridGroupingControl owner;

        internal GridTableModel(GridGroupingControl owner)
        {
            this.owner = owner;
        }

        /// <summary>A new style for the cell, built from its record field and the QueryCellStyleInfo handlers.</summary>
        public override GridStyleInfo this[int rowIndex, int colIndex]
        {
            get { return owner.GetTableCellStyle(rowIndex, colIndex); }
        }
    }
}
