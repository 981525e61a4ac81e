using System.Windows.Forms;

namespace ScopePanel.CommonControls
{
    /// <summary>
    /// A button that stays pressed until clicked again.
    /// </summary>
    public class ToggleButton : CheckBox
    {
        public ToggleButton()
        {
            Appearance = Appearance.Button;
        }
    }
}
