/*
 * Dialog base that builds its warning label and picture, then sets the default dialog style.
 */
using GUILibraryInterfaces.DialogBox;

namespace DeviceView.ControlPanel.Safety
{
    public partial class WarningScreenBase : PSDialogBoxStandard
    {
        public WarningScreenBase()
        {
            InitializeComponent();
            base.DialogBoxStyle = default(DialogBoxStyle);
        }
    }
}
