// Stands in for Syncfusion's WizardContainer: the panel of a WizardControl that shows its current page.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class WizardContainer : Panel
    {
    }
}
