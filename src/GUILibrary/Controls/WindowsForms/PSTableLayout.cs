using System.Windows.Forms;

namespace GUILibrary.Controls.WindowsForms
{
    /// <summary>
    /// Table layout of the widget library; its child widgets are linked one by one.
    /// </summary>
    public class PSTableLayout : TableLayoutPanel
    {
    }
}
