// Stands in for Syncfusion's WizardControlPage: one page of a WizardControl, saying which buttons it shows and which page comes next.
using System.Windows.Forms;

namespace Syncfusion.Windows.Forms.Tools
{
    public class WizardControlPage : Panel
    {
        public WizardControlPage()
        {
            BackVisible = NextVisible = CancelVisible = FinishVisible = true;
            CancelOverFinish = true;
        }

        public bool BackVisible { get; set; }

        public bool NextVisible { get; set; }

        public bool CancelVisible { get; set; }

        public bool FinishVisible { get; set; }

        /// <summary>When set, Cancel takes the place of Finish, so Finish is not shown.</summary>
        public bool CancelOverFinish { get; set; }

        /// <summary>The page Next goes to; when null, the page after this one in the wizard's order.</summary>
        public WizardControlPage NextPage { get; set; }
    }
}
