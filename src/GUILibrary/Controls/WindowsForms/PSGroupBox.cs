using System.Windows.Forms;

namespace GUILibrary.Controls.WindowsForms
{
    /// <summary>
    /// Group box of the widget library; its child widgets are linked one by one.
    /// </summary>
    public class PSGroupBox : GroupBox
    {
    }
}
