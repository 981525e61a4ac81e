// Stands in for Syncfusion's TabPageAdv: a TabPage of a TabControlAdv.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class TabPageAdv : TabPage
    {
        public bool ThemesEnabled { get; set; }
    }
}
