using System.ComponentModel;

namespace GUILibrary.Controls.Syncfusion
{
    /// <summary>
    /// Grid-bag layout manager of the widget library.
    /// </summary>
    public class PSGridBagLayout : global::Syncfusion.Windows.Forms.Tools.GridBagLayout
    {
        public PSGridBagLayout(IContainer components)
            : base(components)
        {
        }
    }
}
