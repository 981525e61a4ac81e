/*
 * Serializable field bag for a file dialog, with the two constants naming the dialog kinds. The
 * five-argument constructor sets the identifier, directory, file name, filter and multi-select
 * flag. All other fields keep their defaults: empty selections and FilterIndex -1.
 */
using System;

namespace GUILibraryInterfaces.DialogBox
{
    [Serializable]
    public class FileDialogSettings
    {
        public const string _SaveFileDialog = "SaveFileDialog";
        public const string _OpenFileDialog = "OpenFileDialog";

        public string FileDialogId;
        public string InitialDirectory = ".";
        public string InitialFileName = "";
        public string Filter = "*.*";
        public string SelectedFile = string.Empty;

        public bool MultiSelect;
        public string[] SelectedFiles = new string[] { };

        public int FilterIndex = -1;
        public string SelectedFolder = string.Empty;

        public FileDialogSettings()
        {
        }

        public FileDialogSettings(string fileDialogId, string initialDirectory, string initialFileName, string filter, bool multiSelect)
        {
            FileDialogId = fileDialogId;
            InitialDirectory = initialDirectory;
            InitialFileName = initialFileName;
            this.Filter = filter;
            this.MultiSelect = multiSelect;
        }
    }
}
