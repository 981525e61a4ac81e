// Stands in for Syncfusion's GridControlBase: a grid control, here a DataGridView that paints every cell from its model's styles and cell renderers and edits through them.
using System;
using System.ComponentModel;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Text;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridControlBase : DataGridView
    {
        private readonly GridCurrentCell currentCell;
        private int previousRow = -1;
        private int previousCol = -1;
        private bool movingBack;

        public GridControlBase()
            : this(new GridModel())
        {
        }

        protected GridControlBase(GridModel model)
        {
            Model = model;
            model.Views.Add(this);
            currentCell = new GridCurrentCell(this);
            VirtualMode = true;
            ReadOnly = true;
            AllowUserToAddRows = false;
            AllowUserToDeleteRows = false;
            AllowUserToResizeRows = false;
            RowHeadersVisible = false;
            ColumnHeadersVisible = false;
            SelectionMode = DataGridViewSelectionMode.CellSelect;
            ClipboardCopyMode = DataGridViewClipboardCopyMode.Disable;
            EditMode = DataGridViewEditMode.EditProgrammatically;
            ShowCellToolTips = false;
            BorderStyle = BorderStyle.None;
            BackgroundColor = SystemColors.Window;
            DoubleBuffered = true;
            StandardTab = true;
        }

        public GridModel Model { get; }

        /// <summary>The grid's current cell (row and column indexes start at 1 for the first column).</summary>
        public new GridCurrentCell CurrentCell
        {
            get { return currentCell; }
        }

        public int TopRowIndex
        {
            get { return Math.Max(0, FirstDisplayedScrollingRowIndex); }
        }

        /// <summary>Scrolls so that row (or the first shown row after it) is at the top.</summary>
        public void SetTopRow(int rowIndex)
        {
            if (RowCount == 0)
                return;
            rowIndex = Math.Max(0, Math.Min(rowIndex, RowCount - 1));
            for (int i = rowIndex; i < RowCount; i++)
            {
                if (Rows[i].Visible)
                {
                    FirstDisplayedScrollingRowIndex = i;
                    return;
                }
            }
        }

        public void InvalidateRange(GridRangeInfo range)
        {
            for (int r = Math.Max(0, range.Top); r <= range.Bottom && r < RowCount; r++)
            {
                if (range.IsRows)
                    InvalidateRow(r);
                else if (range.Left >= 1 && range.Left <= ColumnCount)
                    InvalidateCell(range.Left - 1, r);
            }
        }

        public void InternalInvalidate(Rectangle bounds)
        {
            Invalidate(bounds);
        }

        public bool IsRightToLeft()
        {
            return RightToLeft == RightToLeft.Yes;
        }

        internal int CurrentRowIndex
        {
            get { return base.CurrentCell == null ? -1 : base.CurrentCell.RowIndex; }
        }

        internal int CurrentColIndex
        {
            get { return base.CurrentCell == null ? -1 : base.CurrentCell.ColumnIndex + 1; }
        }

        internal GridCellRendererBase EditingRenderer { get; set; }

        /// <summary>The style a cell is shown with: the model's, after PrepareViewStyleInfo.</summary>
        internal GridStyleInfo GetViewStyleInfo(int rowIndex, int colIndex)
        {
            GridStyleInfo style = Model[rowIndex, colIndex];
            OnGridPrepareViewStyleInfo(new GridPrepareViewStyleInfoEventArgs(colIndex, style));
            return style;
        }

        internal GridCellRendererBase GetCellRenderer(GridStyleInfo style)
        {
            GridCellModelBase model = Model.CellModels[style.CellType];
            return model == null ? null : model.GetRenderer(this);
        }

        internal Rectangle GetCellBounds(int rowIndex, int colIndex)
        {
            if (rowIndex < 0 || rowIndex >= RowCount || colIndex < 1 || colIndex > ColumnCount)
                return Rectangle.Empty;
            return GetCellDisplayRectangle(colIndex - 1, rowIndex, false);
        }

        internal Rectangle GetCellTextBounds(int rowIndex, int colIndex, GridCellRendererBase renderer, GridStyleInfo style)
        {
            Rectangle inner = Inner(GetCellBounds(rowIndex, colIndex));
            return renderer.Buttons.Count > 0 ? renderer.PerformLayout(rowIndex, colIndex, style, inner) : inner;
        }

        private static Rectangle Inner(Rectangle cell)
        {
            return Rectangle.FromLTRB(cell.Left + 1, cell.Top + 1, cell.Right - 2, cell.Bottom - 2);
        }

        /// <summary>Stores an edited value; a grid bound to data writes it to the bound field.</summary>
        internal virtual void SaveCellValue(int rowIndex, int colIndex, object value)
        {
            Model[rowIndex, colIndex].CellValue = value;
        }

        internal bool MoveCurrentCell(int rowIndex, int colIndex)
        {
            if (rowIndex < 0 || rowIndex >= RowCount || colIndex < 1 || colIndex > ColumnCount || !Rows[rowIndex].Visible)
                return false;
            try
            {
                base.CurrentCell = this[colIndex - 1, rowIndex];
            }
            catch (InvalidOperationException)
            {
                return false;
            }
            return CurrentRowIndex == rowIndex && CurrentColIndex == colIndex;
        }

        /// <summary>The selected cells (or the current cell) as lines of tab-separated texts.</summary>
        internal string GetSelectedText()
        {
            var cells = SelectedCells.Cast<DataGridViewCell>().Select(c => new Point(c.ColumnIndex + 1, c.RowIndex)).ToList();
            if (cells.Count == 0 && CurrentRowIndex >= 0)
                cells.Add(new Point(CurrentColIndex, CurrentRowIndex));
            if (cells.Count == 0)
                return string.Empty;
            int minCol = cells.Min(p => p.X);
            int maxCol = cells.Max(p => p.X);
            StringBuilder text = new StringBuilder();
            foreach (int row in cells.Select(p => p.Y).Distinct().OrderBy(r => r))
            {
                for (int col = minCol; col <= maxCol; col++)
                {
                    if (cells.Contains(new Point(col, row)))
                        text.Append(GetViewStyleInfo(row, col).Text);
                    text.Append(col < maxCol ? "\t" : "\r\n");
                }
            }
            return text.ToString();
        }

        internal void ApplyRowHeights()
        {
            foreach (var pair in Model.RowHeights.Explicit)
            {
                if (pair.Key < 0 || pair.Key >= RowCount)
                    continue;
                DataGridViewRow row = Rows[pair.Key];
                if (pair.Value <= 0)
                {
                    if (CurrentRowIndex == pair.Key)
                        base.CurrentCell = null;
                    row.Visible = false;
                }
                else
                {
                    row.Visible = true;
                    row.Height = Math.Max(2, pair.Value);
                }
            }
        }

        /// <summary>
        /// These hooks have empty bodies and raise no events in this stub, so outside code can join
        /// in only by overriding them. Syncfusion's grid raises public events for these points,
        /// such as PrepareViewStyleInfo, DrawCellDisplayText, CurrentCellChanging, CellClick and
        /// CheckBoxClick, for any handler to subscribe to.
        /// </summary>
        internal virtual void OnGridPrepareViewStyleInfo(GridPrepareViewStyleInfoEventArgs e) { }

        internal virtual void OnGridDrawCell(GridDrawCellEventArgs e) { }

        internal virtual void OnGridDrawCellDisplayText(GridDrawCellDisplayTextEventArgs e) { }

        internal virtual void OnGridCurrentCellStartEditing(CancelEventArgs e) { }

        internal virtual void OnGridCurrentCellEditingComplete() { }

        internal virtual void OnGridCurrentCellChanging(CancelEventArgs e) { }

        internal virtual void OnGridCurrentCellChanged() { }

        internal virtual void OnGridCellClick(GridCellClickEventArgs e) { }

        internal virtual void OnGridCheckBoxClick(GridCellClickEventArgs e) { }

        internal virtual void OnGridCellButtonClicked(GridCellButtonClickedEventArgs e) { }

        internal virtual void OnGridKeyDown(KeyEventArgs e) { }

        internal virtual void OnGridMouseWheel(MouseEventArgs e)
        {
            SetTopRow(TopRowIndex - Math.Sign(e.Delta) * SystemInformation.MouseWheelScrollLines);
        }

        protected override void OnFontChanged(EventArgs e)
        {
            base.OnFontChanged(e);
            RowTemplate.Height = Font.Height + 6;
        }

        protected override void OnCellPainting(DataGridViewCellPaintingEventArgs e)
        {
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
            {
                base.OnCellPainting(e);
                return;
            }
            GraphicsState state = e.Graphics.Save();
            try
            {
                e.Graphics.IntersectClip(e.CellBounds);
                PaintCell(e.Graphics, e.CellBounds, e.RowIndex, e.ColumnIndex + 1);
            }
            finally
            {
                e.Graphics.Restore(state);
            }
            e.Handled = true;
        }

        private void PaintCell(Graphics g, Rectangle bounds, int rowIndex, int colIndex)
        {
            GridStyleInfo style = GetViewStyleInfo(rowIndex, colIndex);
            GridCellRendererBase renderer = GetCellRenderer(style);
            GridDrawCellEventArgs draw = new GridDrawCellEventArgs(style);
            OnGridDrawCell(draw);
            if (draw.Cancel)
                return;
            if (style.Interior == null || style.Interior.IsEmpty)
            {
                using (Brush brush = new SolidBrush(DefaultCellStyle.BackColor))
                    g.FillRectangle(brush, bounds);
            }
            else
            {
                style.Interior.Fill(g, bounds);
            }
            using (Pen pen = new Pen(GridColor))
            {
                g.DrawLine(pen, bounds.Left, bounds.Bottom - 1, bounds.Right - 1, bounds.Bottom - 1);
                g.DrawLine(pen, bounds.Right - 1, bounds.Top, bounds.Right - 1, bounds.Bottom - 1);
            }
            style.Borders.Draw(g, bounds);
            bool isCurrent = rowIndex == CurrentRowIndex && colIndex == CurrentColIndex;
            Rectangle inner = Inner(bounds);
            if (renderer != null && renderer.Buttons.Count > 0)
            {
                inner = renderer.PerformLayout(rowIndex, colIndex, style, inner);
                foreach (GridCellButton button in renderer.Buttons)
                    button.Draw(g, rowIndex, colIndex, isCurrent, style);
            }
            if (style.CellType == GridCellTypeName.CheckBox)
            {
                ButtonState check = GridCheckBoxCellRenderer.IsChecked(style) ? ButtonState.Checked : ButtonState.Normal;
                ControlPaint.DrawCheckBox(g, GridUtil.CenterInRect(inner, new Size(13, 13)), style.ReadOnly ? check | ButtonState.Inactive : check);
            }
            else
            {
                GridDrawCellDisplayTextEventArgs text = new GridDrawCellDisplayTextEventArgs(style.Text, style);
                OnGridDrawCellDisplayText(text);
                if (!text.Cancel && !string.IsNullOrEmpty(text.DisplayText))
                    TextRenderer.DrawText(g, text.DisplayText, style.Font.ToFont(Font), inner, style.TextColor.IsEmpty ? ForeColor : style.TextColor, style.TextFormat);
            }
            GridShowCurrentCellBorder border = Model.Options.ShowCurrentCellBorderBehavior;
            if (isCurrent && EditingRenderer == null)
            {
                Color color = ContainsFocus || border == GridShowCurrentCellBorder.AlwaysVisible ? SystemColors.Highlight : Color.Gray;
                using (Pen pen = new Pen(color, 2))
                    g.DrawRectangle(pen, Rectangle.FromLTRB(bounds.Left + 1, bounds.Top + 1, bounds.Right - 2, bounds.Bottom - 2));
            }
        }

        protected override void OnCellMouseClick(DataGridViewCellMouseEventArgs e)
        {
            base.OnCellMouseClick(e);
            if (e.RowIndex < 0 || e.ColumnIndex < 0)
                return;
            int rowIndex = e.RowIndex;
            int colIndex = e.ColumnIndex + 1;
            Rectangle cell = GetCellDisplayRectangle(e.ColumnIndex, e.RowIndex, false);
            Point point = new Point(cell.X + e.X, cell.Y + e.Y);
            GridStyleInfo style = GetViewStyleInfo(rowIndex, colIndex);
            GridCellRendererBase renderer = GetCellRenderer(style);
            if (renderer != null && renderer.Buttons.Count > 0 && e.Button == MouseButtons.Left)
            {
                renderer.PerformLayout(rowIndex, colIndex, style, Inner(cell));
                for (int i = 0; i < renderer.Buttons.Count; i++)
                {
                    if (!renderer.Buttons[i].Bounds.Contains(point))
                        continue;
                    if (renderer.RowIndex != rowIndex || renderer.ColIndex != colIndex)
                        renderer.PerformInitialize(rowIndex, colIndex);
                    GridCellButtonClickedEventArgs clicked = new GridCellButtonClickedEventArgs(rowIndex, renderer.Buttons[i]);
                    OnGridCellButtonClicked(clicked);
                    if (!clicked.Cancel)
                        renderer.PerformButtonClicked(rowIndex, colIndex, i);
                    break;
                }
            }
            GridCellClickEventArgs click = new GridCellClickEventArgs(rowIndex, colIndex, new MouseEventArgs(e.Button, e.Clicks, point.X, point.Y, e.Delta));
            OnGridCellClick(click);
            if (style.CellType == GridCellTypeName.CheckBox && e.Button == MouseButtons.Left)
            {
                OnGridCheckBoxClick(click);
                if (!click.Cancel && renderer is GridCheckBoxCellRenderer)
                    CurrentCell.ToggleCheckBox(rowIndex, colIndex, style);
            }
        }

        protected override void OnCellDoubleClick(DataGridViewCellEventArgs e)
        {
            base.OnCellDoubleClick(e);
            if (e.RowIndex >= 0 && e.ColumnIndex >= 0)
                CurrentCell.BeginEdit();
        }

        protected override bool ProcessDialogKey(Keys keyData)
        {
            if (EditingRenderer != null && (keyData == Keys.Enter || keyData == Keys.Escape))
            {
                if (keyData == Keys.Enter)
                    CurrentCell.EndEdit();
                else
                    CurrentCell.CancelEdit();
                return true;
            }
            return base.ProcessDialogKey(keyData);
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            OnGridKeyDown(e);
            if (e.Handled)
                return;
            if (e.Control && e.KeyCode == Keys.C)
            {
                Model.CutPaste.Copy();
                e.Handled = true;
            }
            else if (e.KeyCode == Keys.F2)
            {
                CurrentCell.BeginEdit();
                e.Handled = true;
            }
            else
            {
                base.OnKeyDown(e);
            }
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            if (EditingRenderer != null && EditingRenderer.ProcessMouseWheel(e))
                return;
            OnGridMouseWheel(e);
        }

        protected override void OnScroll(ScrollEventArgs e)
        {
            base.OnScroll(e);
            if (EditingRenderer != null && !CurrentCell.EndEdit())
                CurrentCell.CancelEdit();
        }

        protected override void OnCurrentCellChanged(EventArgs e)
        {
            base.OnCurrentCellChanged(e);
            if (movingBack)
                return;
            GridCellRendererBase editing = EditingRenderer;
            if (editing != null && (editing.RowIndex != CurrentRowIndex || editing.ColIndex != CurrentColIndex) && !CurrentCell.EndEdit())
                CurrentCell.CancelEdit();
            CancelEventArgs changing = new CancelEventArgs();
            OnGridCurrentCellChanging(changing);
            if (changing.Cancel && previousRow >= 0 && IsHandleCreated)
            {
                int row = previousRow;
                int col = previousCol;
                BeginInvoke((MethodInvoker)delegate
                {
                    movingBack = true;
                    try { MoveCurrentCell(row, col); }
                    finally { movingBack = false; }
                });
                return;
            }
            previousRow = CurrentRowIndex;
            previousCol = CurrentColIndex;
            if (CurrentRowIndex >= 0 && CurrentColIndex >= 1)
            {
                GridCellRendererBase renderer = GetCellRenderer(GetViewStyleInfo(CurrentRowIndex, CurrentColIndex));
                if (renderer != null)
                    renderer.PerformInitialize(CurrentRowIndex, CurrentColIndex);
            }
            OnGridCurrentCellChanged();
            Invalidate();
        }
    }
}
