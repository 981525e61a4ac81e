/*
 * Bit-flag cell states whose powers of two combine with bitwise OR.
 */
using System;

namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    [Flags]
    public enum CellStates
    {
        None = 0,
        CSValid = 1,
        CSReadOnly = 2,
        CSSelected = 4,
        CSEdited = 8,
    }
}
