// Stands in for Syncfusion's SplitContainerAdv: the WinForms SplitContainer does the splitting.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class SplitContainerAdv : SplitContainer
    {
    }
}
