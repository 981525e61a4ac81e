// Stands in for Syncfusion's GridTableControl: the grid control of a GridGroupingControl, one row per displayed element of its table.
using System;
using System.ComponentModel;
using System.Linq;
using System.Windows.Forms;
using Syncfusion.Grouping;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public class GridTableControl : GridControlBase
    {
        private readonly GridGroupingControl owner;

        internal GridTableControl(GridGroupingControl owner)
            : base(owner.TableModel)
        {
            this.owner = owner;
        }

        public GridTable Table
        {
            get { return owner.Table; }
        }

        public GridTableDescriptor TableDescriptor
        {
            get { return owner.TableDescriptor; }
        }

        /// <summary>Kept for the callers; the stand-in draws the system scroll bars.</summary>
        public bool Office2007ScrollBars { get; set; }

        /// <summary>
        /// This stub only stores the scheme and draws no Office 2007 scroll bars, so setting it has
        /// no effect. In Syncfusion it picks the colours of those scroll bars when
        /// Office2007ScrollBars is true.
        /// </summary>
        public Office2007ColorScheme Office2007ScrollBarsColorScheme { get; set; }

        /// <summary>Kept for the callers; the vertical scroll bar shows when the rows need it.</summary>
        public GridScrollbarMode VScrollBehavior { get; set; }

        public GridCurrentCell GetNestedCurrentCell()
        {
            return CurrentCell;
        }

        /// <summary>Scrolls the record's row into view.</summary>
        public void ScrollInView(Record record)
        {
            SyncRows();
            int index = Table.DisplayElements.IndexOf(record.RecordRow);
            if (index >= 0 && Rows[index].Visible && !Rows[index].Displayed)
                FirstDisplayedScrollingRowIndex = index;
        }

        /// <summary>Gives the grid one row per displayed element and the columns of the shown tables.</summary>
        internal void SyncRows()
        {
            ElementsInTableCollection elements = Table.DisplayElements;
            var descriptors = new[] { TableDescriptor }.Concat(elements.Select(e => e.ParentTableDescriptor as GridTableDescriptor))
                .Where(d => d != null).Distinct().ToList();
            int columns = Math.Max(1, descriptors.Max(d => d.VisibleColumns.Count));
            if (ColumnCount != columns)
                ColumnCount = columns;
            for (int i = 0; i < columns; i++)
            {
                GridColumnDescriptor column = descriptors.Select(d => d.ColumnAt(i + 1)).FirstOrDefault(c => c != null);
                Columns[i].SortMode = DataGridViewColumnSortMode.NotSortable;
                Columns[i].Width = Math.Max(2, column == null ? 100 : column.Width);
            }
            if (RowCount != elements.Count)
                RowCount = elements.Count;
            ApplyRowHeights();
            Invalidate();
        }

        /// <summary>A paint between a data change and its deferred refresh first gives the grid its new rows, so that no row is drawn without its element.</summary>
        protected override void OnPaint(PaintEventArgs e)
        {
            if (RowCount != Table.DisplayElements.Count)
                SyncRows();
            base.OnPaint(e);
        }

        internal override void SaveCellValue(int rowIndex, int colIndex, object value)
        {
            GridTableCellStyleInfoIdentity identity = ((GridTableCellStyleInfo)Model[rowIndex, colIndex]).TableCellIdentity;
            Record record = Element.GetRecord(identity.DisplayElement);
            if (record == null || identity.Column == null)
                return;
            System.Data.DataRow row = ((System.Data.DataRowView)record.GetData()).Row;
            if (row.Table.Columns.Contains(identity.Column.Name))
                row[identity.Column.Name] = value ?? DBNull.Value;
        }

        internal override void OnGridPrepareViewStyleInfo(GridPrepareViewStyleInfoEventArgs e)
        {
            owner.RaiseTableControlPrepareViewStyleInfo(new GridTableControlPrepareViewStyleInfoEventArgs(this, e));
        }

        internal override void OnGridDrawCell(GridDrawCellEventArgs e)
        {
            owner.RaiseTableControlDrawCell(new GridTableControlDrawCellEventArgs(this, e));
        }

        internal override void OnGridDrawCellDisplayText(GridDrawCellDisplayTextEventArgs e)
        {
            owner.RaiseTableControlDrawCellDisplayText(new GridTableControlDrawCellDisplayTextEventArgs(this, e));
        }

        internal override void OnGridCurrentCellStartEditing(CancelEventArgs e)
        {
            owner.RaiseTableControlCurrentCellStartEditing(new GridTableControlCancelEventArgs(this, e));
        }

        internal override void OnGridCurrentCellEditingComplete()
        {
            owner.RaiseTableControlCurrentCellEditingComplete(new GridTableControlEventArgs(this));
        }

        internal override void OnGridCurrentCellChanging(CancelEventArgs e)
        {
            owner.RaiseTableControlCurrentCellChanging(new GridTableControlCancelEventArgs(this, e));
        }

        internal override void OnGridCurrentCellChanged()
        {
            owner.RaiseTableControlCurrentCellChanged(new GridTableControlEventArgs(this));
        }

        internal override void OnGridCellClick(GridCellClickEventArgs e)
        {
            owner.RaiseTableControlCellClick(new GridTableControlCellClickEventArgs(this, e));
        }

        internal override void OnGridCheckBoxClick(GridCellClickEventArgs e)
        {
            owner.RaiseTableControlCheckBoxClick(new GridTableControlCellClickEventArgs(this, e));
        }

        internal override void OnGridCellButtonClicked(GridCellButtonClickedEventArgs e)
        {
            owner.RaiseTableControlCellButtonClicked(new GridTableControlCellButtonClickedEventArgs(this, e));
        }

        internal override void OnGridKeyDown(KeyEventArgs e)
        {
            owner.RaiseTableControlKeyDown(new GridTableControlKeyEventArgs(this, e));
        }

        internal override void OnGridMouseWheel(MouseEventArgs e)
        {
            owner.RaiseTableControlMouseWheel(new GridTableControlMouseEventArgs(this, e));
        }
    }
}
