// Stands in for Syncfusion's VScrollBarCustomDraw: the vertical scroll bar a grid adds to its controls.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms
{
    public class VScrollBarCustomDraw : VScrollBar
    {
    }
}
