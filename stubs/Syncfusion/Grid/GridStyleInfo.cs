// Stands in for Syncfusion's GridStyleInfo: what a cell shows and how (cell type, value, colours, font, borders, choices).
using System;
using System.Collections.Specialized;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Grid
{
    public class GridStyleInfo
    {
        private GridBordersInfo borders;
        private GridFontInfo font;

        /// <summary>The name of the cell model that shows and edits the cell.</summary>
        public string CellType { get; set; } = GridCellTypeName.TextBox;

        public object CellValue { get; set; }

        /// <summary>The value as text.</summary>
        internal string Text
        {
            get { return CellValue == null || CellValue == DBNull.Value ? string.Empty : Convert.ToString(CellValue); }
            set { CellValue = value; }
        }

        public object Tag { get; set; }

        /// <summary>The cell background; setting BackColor sets a solid Interior.</summary>
        public BrushInfo Interior { get; set; }

        public Color BackColor
        {
            get { return Interior == null ? Color.Empty : Interior.BackColor; }
            set { Interior = new BrushInfo(value); }
        }

        public Color TextColor { get; set; }

        public GridBordersInfo Borders
        {
            get { return borders ?? (borders = new GridBordersInfo()); }
        }

        public GridFontInfo Font
        {
            get { return font ?? (font = new GridFontInfo()); }
        }

        public GridTextAlign TextAlign { get; set; }

        public StringCollection ChoiceList { get; set; }

        public GridDropDownStyle DropDownStyle { get; set; }

        public bool ReadOnly { get; set; }

        public RightToLeft RightToLeft { get; set; } = RightToLeft.Inherit;

        internal TextFormatFlags TextFormat
        {
            get
            {
                TextFormatFlags flags = TextFormatFlags.EndEllipsis | TextFormatFlags.NoPrefix | TextFormatFlags.SingleLine | TextFormatFlags.VerticalCenter;
                return TextAlign == GridTextAlign.Right ? flags | TextFormatFlags.Right : flags;
            }
        }
    }
}
