// Stands in for Syncfusion's GridRangeInfo: a cell or a band of rows of a grid.
namespace Syncfusion.Windows.Forms.Grid
{
    public class GridRangeInfo
    {
        private GridRangeInfo(int top, int left, int bottom, int right, bool isRows)
        {
            Top = top;
            Left = left;
            Bottom = bottom;
            Right = right;
            IsRows = isRows;
        }

        internal int Top { get; }

        internal int Left { get; }

        internal int Bottom { get; }

        internal int Right { get; }

        /// <summary>True for whole rows (Left and Right then mean nothing).</summary>
        internal bool IsRows { get; }

        public static GridRangeInfo Cell(int rowIndex, int colIndex)
        {
            return new GridRangeInfo(rowIndex, colIndex, rowIndex, colIndex, false);
        }

        public static GridRangeInfo Rows(int top, int bottom)
        {
            return new GridRangeInfo(top, 0, bottom, 0, true);
        }
    }
}
