using System.IO;
using System.Windows.Forms;

namespace GUILibraryInterfaces.DialogBox
{
    /// <summary>
    /// The file dialog that DisplayFileDialogBox opens by the settings' FileDialogId: the file name
    /// starts from the settings' initial directory and file name, and OK hands the settings back
    /// (Result[1]) with the chosen file.
    /// </summary>
    public class FileDialogPanel : PSDialogBoxStandard
    {
        private readonly TextBox fileName = new TextBox { Name = "fileName", Dock = DockStyle.Top };

        public FileDialogPanel()
        {
            Controls.Add(fileName);
            DialogBoxStyle = DialogBoxStyle.OkCancel;
        }

        private FileDialogSettings Settings
        {
            get { return Result.Length > 1 ? Result[1] as FileDialogSettings : null; }
        }

        public override void SetUserData(params object[] userData)
        {
            base.SetUserData(userData);
            FileDialogSettings settings = Settings;
            fileName.Text = settings == null ? string.Empty : Path.Combine(settings.InitialDirectory ?? string.Empty, settings.InitialFileName ?? string.Empty);
        }

        protected override bool ValidateDialog()
        {
            FileDialogSettings settings = Settings;
            if (settings != null)
            {
                settings.SelectedFile = fileName.Text;
                settings.SelectedFiles = new string[] { fileName.Text };
            }
            return true;
        }
    }
}
