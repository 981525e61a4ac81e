// Stands in for Syncfusion's GridCurrentCell: the cell that has the focus in a grid, and its editing.
using System.ComponentModel;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridCurrentCell
    {
        private readonly GridControlBase grid;

        internal GridCurrentCell(GridControlBase grid)
        {
            this.grid = grid;
        }

        public int RowIndex
        {
            get { return grid.CurrentRowIndex; }
        }

        public int ColIndex
        {
            get { return grid.CurrentColIndex; }
        }

        /// <summary>The renderer of the current cell, initialized for it.</summary>
        public GridCellRendererBase Renderer
        {
            get
            {
                if (grid.EditingRenderer != null)
                    return grid.EditingRenderer;
                if (RowIndex < 0 || ColIndex < 1)
                    return null;
                GridCellRendererBase renderer = grid.GetCellRenderer(grid.GetViewStyleInfo(RowIndex, ColIndex));
                if (renderer != null && (renderer.RowIndex != RowIndex || renderer.ColIndex != ColIndex))
                    renderer.PerformInitialize(RowIndex, ColIndex);
                return renderer;
            }
        }

        internal bool IsEditing
        {
            get { return grid.EditingRenderer != null; }
        }

        /// <summary>Makes that cell current; false when it is not a shown cell or the move was cancelled.</summary>
        public bool MoveTo(int rowIndex, int colIndex)
        {
            return grid.MoveCurrentCell(rowIndex, colIndex);
        }

        /// <summary>Opens the cell's editor, unless the cell has none, is read-only or a CurrentCellStartEditing handler cancels.</summary>
        public bool BeginEdit()
        {
            if (IsEditing)
                return true;
            if (RowIndex < 0 || ColIndex < 1)
                return false;
            GridStyleInfo style = grid.GetViewStyleInfo(RowIndex, ColIndex);
            GridCellRendererBase renderer = grid.GetCellRenderer(style);
            if (renderer == null)
                return false;
            renderer.PerformInitialize(RowIndex, ColIndex);
            if (!renderer.CanEdit)
                return false;
            CancelEventArgs e = new CancelEventArgs();
            grid.OnGridCurrentCellStartEditing(e);
            if (e.Cancel)
                return false;
            grid.EditingRenderer = renderer;
            renderer.StartEdit(grid.GetCellTextBounds(RowIndex, ColIndex, renderer, renderer.CurrentStyle));
            return true;
        }

        /// <summary>Saves a changed, valid text into the cell and leaves edit mode; false keeps editing an invalid text.</summary>
        public bool EndEdit()
        {
            GridCellRendererBase renderer = grid.EditingRenderer;
            if (renderer == null)
                return true;
            if (renderer.IsModified)
            {
                string text = renderer.ControlText;
                if (!renderer.ValidateString(text))
                    return false;
                grid.SaveCellValue(renderer.RowIndex, renderer.ColIndex, text);
            }
            Finish(renderer, true);
            return true;
        }

        /// <summary>Leaves edit mode without saving.</summary>
        public void CancelEdit()
        {
            GridCellRendererBase renderer = grid.EditingRenderer;
            if (renderer != null)
                Finish(renderer, false);
        }

        public void Refresh()
        {
            if (RowIndex >= 0 && ColIndex >= 1)
                grid.InvalidateRange(GridRangeInfo.Cell(RowIndex, ColIndex));
        }

        /// <summary>A click on a check box cell: an edit that saves the opposite value.</summary>
        internal void ToggleCheckBox(int rowIndex, int colIndex, GridStyleInfo style)
        {
            if (IsEditing || style.ReadOnly)
                return;
            CancelEventArgs e = new CancelEventArgs();
            grid.OnGridCurrentCellStartEditing(e);
            if (e.Cancel)
                return;
            grid.SaveCellValue(rowIndex, colIndex, (!GridCheckBoxCellRenderer.IsChecked(style)).ToString());
            grid.OnGridCurrentCellEditingComplete();
            grid.InvalidateRange(GridRangeInfo.Cell(rowIndex, colIndex));
        }

        private void Finish(GridCellRendererBase renderer, bool saved)
        {
            int row = renderer.RowIndex;
            int col = renderer.ColIndex;
            grid.EditingRenderer = null;
            renderer.StopEdit(saved);
            grid.OnGridCurrentCellEditingComplete();
            grid.InvalidateRange(GridRangeInfo.Cell(row, col));
        }
    }
}
