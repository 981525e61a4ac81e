using System.Drawing;
using System.Windows.Forms;

namespace GUILibraryInterfaces.DialogBox
{
    /// <summary>
    /// Table layout panel that keeps its scroll position when a child control takes focus.
    /// </summary>
    public class TableLayoutPanelAdv : TableLayoutPanel
    {
        protected override Point ScrollToControl(Control activeControl)
        {
            // Returning the current location prevents the panel from
            // scrolling to the active control when the panel loses and regains focus
            return this.DisplayRectangle.Location;
        }
    }
}
