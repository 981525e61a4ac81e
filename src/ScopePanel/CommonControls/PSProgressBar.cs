using System.Windows.Forms;

namespace ScopePanel.CommonControls
{
    /// <summary>
    /// The progress bar of the remaining recording time.
    /// </summary>
    public class PSProgressBar : ProgressBar
    {
    }
}
