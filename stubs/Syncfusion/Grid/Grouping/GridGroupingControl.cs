// Stands in for Syncfusion's GridGroupingControl: shows a bound DataTable's records, with nested related tables, filters and sorts, through a table control that raises the grid's events.
using System;
using System.ComponentModel;
using System.Data;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Grouping;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public class GridGroupingControl : UserControl, ISupportInitialize
    {
        private readonly GridEngine engine = new GridEngine();
        private bool refreshPending;
        private int initializing;

        public GridGroupingControl()
        {
            TableModel = new GridTableModel(this);
            TableControl = new GridTableControl(this) { Dock = DockStyle.Fill };
            TableOptions = new GridTableOptions(TableControl);
            Controls.Add(TableControl);
            engine.Changed += Engine_Changed;
        }

        public event GridTableCellStyleInfoEventHandler QueryCellStyleInfo;
        public event GridTableControlPrepareViewStyleInfoEventHandler TableControlPrepareViewStyleInfo;
        public event GridTableControlDrawCellEventHandler TableControlDrawCell;
        public event GridTableControlDrawCellDisplayTextEventHandler TableControlDrawCellDisplayText;
        public event GridTableControlCancelEventHandler TableControlCurrentCellStartEditing;
        public event GridTableControlEventHandler TableControlCurrentCellEditingComplete;
        public event GridTableControlCancelEventHandler TableControlCurrentCellChanging;
        public event GridTableControlEventHandler TableControlCurrentCellChanged;
        public event GridTableControlCellClickEventHandler TableControlCellClick;
        public event GridTableControlCellClickEventHandler TableControlCheckBoxClick;
        public event GridTableControlCellButtonClickedEventHandler TableControlCellButtonClicked;
        public event GridTableControlKeyEventHandler TableControlKeyDown;

        /// <summary>The bound list: a DataTable (or DataView); its records are the top-level rows.</summary>
        public object DataSource
        {
            get { return engine.DataSource; }
            set { engine.DataSource = value; }
        }

        public GridEngine Engine
        {
            get { return engine; }
        }

        public GridTable Table
        {
            get { return (GridTable)engine.Table; }
        }

        public GridTableDescriptor TableDescriptor
        {
            get { return (GridTableDescriptor)engine.TableDescriptor; }
        }

        public GridTableControl TableControl { get; }

        public GridTableModel TableModel { get; }

        public GridTableOptions TableOptions { get; }

        /// <summary>Kept for the callers; the stand-in has no group drop area.</summary>
        public bool ShowGroupDropArea { get; set; }

        /// <summary>Kept for the callers; the stand-in redraws after every list change.</summary>
        public bool InvalidateAllWhenListChanged { get; set; } = true;

        /// <summary>Kept for the callers.</summary>
        public bool UseDefaultsForFasterDrawing { get; set; }

        /// <summary>Kept for the callers; the stand-in draws in the system colours.</summary>
        public GridVisualStyles GridVisualStyles { get; set; }

        public string VersionInfo { get; set; }

        public void CancelEdit()
        {
            TableControl.CurrentCell.CancelEdit();
        }

        public void BeginInit()
        {
            initializing++;
        }

        public void EndInit()
        {
            if (initializing > 0)
                initializing--;
            if (initializing == 0 && IsHandleCreated)
                RefreshView();
        }

        /// <summary>Scrolls the table control one wheel step (the system's line count per notch).</summary>
        protected virtual void OnTableControlMouseWheel(GridTableControlMouseEventArgs e)
        {
            e.TableControl.SetTopRow(e.TableControl.TopRowIndex - Math.Sign(e.Inner.Delta) * SystemInformation.MouseWheelScrollLines);
        }

        /// <summary>The style of a table control cell: its record field (or caption, or header) and what QueryCellStyleInfo handlers set.</summary>
        internal GridTableCellStyleInfo GetTableCellStyle(int rowIndex, int colIndex)
        {
            Element element = Table.DisplayElements[rowIndex];
            GridTableDescriptor descriptor = element == null ? null : element.ParentTableDescriptor as GridTableDescriptor;
            GridColumnDescriptor column = descriptor == null ? null : descriptor.ColumnAt(colIndex);
            GridTableCellType type = GridTableCellType.EmptyCell;
            string cellType = GridCellTypeName.Static;
            object value = null;
            if (element != null && element.Kind == DisplayElementKind.Caption)
            {
                type = GridTableCellType.CaptionCell;
                if (colIndex == 1)
                    value = descriptor.Name + " - " + element.ParentTable.FilteredRecords.Count + " items";
            }
            else if (element != null && column != null && element.Kind == DisplayElementKind.ColumnHeader)
            {
                type = GridTableCellType.ColumnHeaderCell;
                cellType = GridCellTypeName.Header;
                value = column.HeaderText;
            }
            else if (element != null && column != null && element.ParentRecord != null)
            {
                type = GridTableCellType.RecordFieldCell;
                cellType = GridCellTypeName.TextBox;
                // Record data is cast to DataRowView, so this stub works only with a DataTable or
                // DataView source. Syncfusion's grouping grid also binds lists of plain objects
                // and reads their properties as fields.
                DataRowView row = (DataRowView)element.ParentRecord.GetData();
                if (row.Row.Table.Columns.Contains(column.Name))
                    value = row[column.Name];
            }
            GridTableCellStyleInfo style = new GridTableCellStyleInfo(new GridTableCellStyleInfoIdentity(TableControl, element, column, type, rowIndex, colIndex));
            style.CellType = cellType;
            style.CellValue = value;
            if (type == GridTableCellType.CaptionCell || type == GridTableCellType.ColumnHeaderCell)
            {
                style.BackColor = SystemColors.Control;
                style.Font.Bold = type == GridTableCellType.CaptionCell;
            }
            if (element != null)
                QueryCellStyleInfo?.Invoke(this, new GridTableCellStyleInfoEventArgs(style));
            return style;
        }

        internal void RaiseTableControlPrepareViewStyleInfo(GridTableControlPrepareViewStyleInfoEventArgs e) { TableControlPrepareViewStyleInfo?.Invoke(this, e); }

        internal void RaiseTableControlDrawCell(GridTableControlDrawCellEventArgs e) { TableControlDrawCell?.Invoke(this, e); }

        internal void RaiseTableControlDrawCellDisplayText(GridTableControlDrawCellDisplayTextEventArgs e) { TableControlDrawCellDisplayText?.Invoke(this, e); }

        internal void RaiseTableControlCurrentCellStartEditing(GridTableControlCancelEventArgs e) { TableControlCurrentCellStartEditing?.Invoke(this, e); }

        internal void RaiseTableControlCurrentCellEditingComplete(GridTableControlEventArgs e) { TableControlCurrentCellEditingComplete?.Invoke(this, e); }

        internal void RaiseTableControlCurrentCellChanging(GridTableControlCancelEventArgs e) { TableControlCurrentCellChanging?.Invoke(this, e); }

        internal void RaiseTableControlCurrentCellChanged(GridTableControlEventArgs e) { TableControlCurrentCellChanged?.Invoke(this, e); }

        internal void RaiseTableControlCellClick(GridTableControlCellClickEventArgs e) { TableControlCellClick?.Invoke(this, e); }

        internal void RaiseTableControlCheckBoxClick(GridTableControlCellClickEventArgs e) { TableControlCheckBoxClick?.Invoke(this, e); }

        internal void RaiseTableControlCellButtonClicked(GridTableControlCellButtonClickedEventArgs e) { TableControlCellButtonClicked?.Invoke(this, e); }

        internal void RaiseTableControlKeyDown(GridTableControlKeyEventArgs e) { TableControlKeyDown?.Invoke(this, e); }

        internal void RaiseTableControlMouseWheel(GridTableControlMouseEventArgs e) { OnTableControlMouseWheel(e); }

        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            RefreshView();
        }

        protected override void OnBackColorChanged(EventArgs e)
        {
            base.OnBackColorChanged(e);
            TableControl.BackgroundColor = BackColor;
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                engine.Changed -= Engine_Changed;
                engine.Detach();
            }
            base.Dispose(disposing);
        }

        /// <summary>Any change of data, descriptors or expansion redraws the table control once, on its own thread.</summary>
        private void Engine_Changed(object sender, EventArgs e)
        {
            if (refreshPending || initializing > 0 || !IsHandleCreated || IsDisposed)
                return;
            refreshPending = true;
            BeginInvoke((MethodInvoker)RefreshView);
        }

        private void RefreshView()
        {
            refreshPending = false;
            if (!IsDisposed && initializing == 0)
                TableControl.SyncRows();
        }
    }
}
