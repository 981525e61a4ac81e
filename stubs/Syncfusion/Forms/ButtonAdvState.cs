// Stands in for Syncfusion's ButtonAdvState: the flags a ButtonAdv is drawn with (Pressed draws it sunken).
using System;

namespace Syncfusion.Windows.Forms
{
    [Flags]
    public enum ButtonAdvState
    {
        Default = 1,
        Normal = 2,
        Hot = 4,
        Pressed = 8,
        Enabled = 16,
        Focused = 32
    }
}
