// Stands in for Syncfusion's GridTableControl*EventArgs and their handlers: a table control event carrying the table control and the grid's own event arguments (Inner).
using System;
using System.ComponentModel;
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Grid.Grouping
{
    public class GridTableControlEventArgs : EventArgs
    {
        public GridTableControlEventArgs(GridTableControl tableControl)
        {
            TableControl = tableControl;
        }

        public GridTableControl TableControl { get; }
    }

    public class GridTableControlCancelEventArgs : GridTableControlEventArgs
    {
        public GridTableControlCancelEventArgs(GridTableControl tableControl, CancelEventArgs inner) : base(tableControl) { Inner = inner; }

        public CancelEventArgs Inner { get; }
    }

    public class GridTableControlCellClickEventArgs : GridTableControlEventArgs
    {
        public GridTableControlCellClickEventArgs(GridTableControl tableControl, GridCellClickEventArgs inner) : base(tableControl) { Inner = inner; }

        public GridCellClickEventArgs Inner { get; }
    }

    public class GridTableControlCellButtonClickedEventArgs : GridTableControlEventArgs
    {
        public GridTableControlCellButtonClickedEventArgs(GridTableControl tableControl, GridCellButtonClickedEventArgs inner) : base(tableControl) { Inner = inner; }

        public GridCellButtonClickedEventArgs Inner { get; }
    }

    public class GridTableControlDrawCellEventArgs : GridTableControlEventArgs
    {
        public GridTableControlDrawCellEventArgs(GridTableControl tableControl, GridDrawCellEventArgs inner) : base(tableControl) { Inner = inner; }

        public GridDrawCellEventArgs Inner { get; }
    }

    public class GridTableControlDrawCellDisplayTextEventArgs : GridTableControlEventArgs
    {
        public GridTableControlDrawCellDisplayTextEventArgs(GridTableControl tableControl, GridDrawCellDisplayTextEventArgs inner) : base(tableControl) { Inner = inner; }

        public GridDrawCellDisplayTextEventArgs Inner { get; }
    }

    public class GridTableControlPrepareViewStyleInfoEventArgs : GridTableControlEventArgs
    {
        public GridTableControlPrepareViewStyleInfoEventArgs(GridTableControl tableControl, GridPrepareViewStyleInfoEventArgs inner) : base(tableControl) { Inner = inner; }

        public GridPrepareViewStyleInfoEventArgs Inner { get; }
    }

    public class GridTableControlKeyEventArgs : GridTableControlEventArgs
    {
        public GridTableControlKeyEventArgs(GridTableControl tableControl, KeyEventArgs inner) : base(tableControl) { Inner = inner; }

        public KeyEventArgs Inner { get; }
    }

    public class GridTableControlMouseEventArgs : GridTableControlEventArgs
    {
        public GridTableControlMouseEventArgs(GridTableControl tableControl, MouseEventArgs inner) : base(tableControl) { Inner = inner; }

        public MouseEventArgs Inner { get; }
    }

    public delegate void GridTableControlEventHandler(object sender, GridTableControlEventArgs e);

    public delegate void GridTableControlCancelEventHandler(object sender, GridTableControlCancelEventArgs e);

    public delegate void GridTableControlCellClickEventHandler(object sender, GridTableControlCellClickEventArgs e);

    public delegate void GridTableControlCellButtonClickedEventHandler(object sender, GridTableControlCellButtonClickedEventArgs e);

    public delegate void GridTableControlDrawCellEventHandler(object sender, GridTableControlDrawCellEventArgs e);

    public delegate void GridTableControlDrawCellDisplayTextEventHandler(object sender, GridTableControlDrawCellDisplayTextEventArgs e);

    public delegate void GridTableControlPrepareViewStyleInfoEventHandler(object sender, GridTableControlPrepareViewStyleInfoEventArgs e);

    public delegate void GridTableControlKeyEventHandler(object sender, GridTableControlKeyEventArgs e);
}
