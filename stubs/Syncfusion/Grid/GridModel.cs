// Stands in for Syncfusion's GridModel: the cell styles, cell models, row heights, options and clipboard of a grid.
using System.Collections.Generic;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridModel
    {
        private readonly Dictionary<long, GridStyleInfo> styles = new Dictionary<long, GridStyleInfo>();
        internal readonly List<GridControlBase> Views = new List<GridControlBase>();

        public GridModel()
        {
            CellModels = new GridCellModelCollection(this);
            RowHeights = new GridRowHeightsCollection(this);
            Options = new GridModelOptions();
            CutPaste = new GridModelCutPaste(this);
            Rows = new GridModelRowOperations(this);
        }

        /// <summary>The style of a cell; changes to it are kept.</summary>
        public virtual GridStyleInfo this[int rowIndex, int colIndex]
        {
            get
            {
                long key = ((long)rowIndex << 32) | (uint)colIndex;
                GridStyleInfo style;
                if (!styles.TryGetValue(key, out style))
                {
                    style = new GridStyleInfo();
                    styles.Add(key, style);
                }
                return style;
            }
        }

        public GridCellModelCollection CellModels { get; }

        public GridRowHeightsCollection RowHeights { get; }

        public GridModelOptions Options { get; }

        public GridModelCutPaste CutPaste { get; }

        public GridModelRowOperations Rows { get; }

        /// <summary>Raised by CutPaste.Copy before the default copy; a handler that sets Handled does the copy instead.</summary>
        public event GridCutPasteEventHandler ClipboardCopy;

        internal bool RaiseClipboardCopy()
        {
            GridCutPasteEventArgs e = new GridCutPasteEventArgs();
            ClipboardCopy?.Invoke(this, e);
            return e.Handled;
        }

        internal void OnRowHeightsChanged()
        {
            foreach (GridControlBase view in Views)
                view.ApplyRowHeights();
        }
    }

    public class GridCellModelCollection
    {
        private readonly Dictionary<string, GridCellModelBase> models = new Dictionary<string, GridCellModelBase>();

        internal GridCellModelCollection(GridModel grid)
        {
            models[GridCellTypeName.Static] = new GridStaticCellModel(grid);
            models[GridCellTypeName.Header] = new GridStaticCellModel(grid);
            models[GridCellTypeName.TextBox] = new GridTextBoxCellModel(grid);
            models[GridCellTypeName.ComboBox] = new GridComboBoxCellModel(grid);
            models[GridCellTypeName.CheckBox] = new GridCheckBoxCellModel(grid);
            models[GridCellTypeName.NumericUpDown] = new GridNumericUpDownCellModel(grid);
        }

        /// <summary>Registers the model under that cell type name, replacing any model of that name.</summary>
        public void Add(string name, GridCellModelBase model)
        {
            models[name] = model;
        }

        public void Remove(string name)
        {
            models.Remove(name);
        }

        /// <summary>The model of that cell type name, or null.</summary>
        public GridCellModelBase this[string name]
        {
            get
            {
                GridCellModelBase model;
                return name != null && models.TryGetValue(name, out model) ? model : null;
            }
        }
    }

    public class GridRowHeightsCollection
    {
        private readonly GridModel grid;
        private readonly Dictionary<int, int> heights = new Dictionary<int, int>();

        internal GridRowHeightsCollection(GridModel grid)
        {
            this.grid = grid;
        }

        /// <summary>The height set for a row, or -1 for the default height.</summary>
        public int this[int rowIndex]
        {
            get { int h; return heights.TryGetValue(rowIndex, out h) ? h : -1; }
            set { heights[rowIndex] = value; grid.OnRowHeightsChanged(); }
        }

        /// <summary>Gives every row from..to that height (0 hides them).</summary>
        public void SetRange(int from, int to, int height)
        {
            for (int i = from; i <= to; i++)
                heights[i] = height;
            grid.OnRowHeightsChanged();
        }

        /// <summary>Gives the rows of the range the height of one line of the grid's font.</summary>
        public void ResizeToFit(GridRangeInfo range)
        {
            int height = grid.Views.Count > 0 ? grid.Views[0].Font.Height + 6 : Control.DefaultFont.Height + 6;
            for (int i = range.Top; i <= range.Bottom; i++)
                heights[i] = height;
            grid.OnRowHeightsChanged();
        }

        internal IEnumerable<KeyValuePair<int, int>> Explicit
        {
            get { return heights; }
        }
    }

    public class GridModelOptions
    {
        public GridShowCurrentCellBorder ShowCurrentCellBorderBehavior { get; set; }
    }

    public class GridModelRowOperations
    {
        internal GridModelRowOperations(GridModel model)
        {
            Model = model;
        }

        public GridModel Model { get; }
    }

    public class GridModelCutPaste
    {
        private readonly GridModel grid;

        internal GridModelCutPaste(GridModel grid)
        {
            this.grid = grid;
        }

        /// <summary>Copies the selected cells as tab-separated text, unless a ClipboardCopy handler did it.</summary>
        public void Copy()
        {
            if (grid.RaiseClipboardCopy() || grid.Views.Count == 0)
                return;
            string text = grid.Views[0].GetSelectedText();
            if (text.Length > 0)
                Clipboard.SetDataObject(new DataObject(text), true);
        }
    }
}
