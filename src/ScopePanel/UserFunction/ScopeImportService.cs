/*
 * Runs as a scope user function that asks for a file name through an open-file dialog and hands
 * that name to the controller's ImportTrace. If the controller rejects the file, the invalid-file
 * error is shown.
 */
using ArchitectureLayer.Architecture;
using ScopeGUI;

namespace ScopePanel.UserFunction
{
    /// <summary>
    /// Imports a trace from a .ps3trace file the user picks.
    /// </summary>
    public class ScopeImportService : ScopeFunction
    {
        private const string _ServiceId = "ScopeImportService";

        public ScopeImportService(IArchitectureElement serviceOwner) : base(_ServiceId, _ServiceId, serviceOwner)
        {
        }

        protected override bool ExecuteFunction()
        {
            if (ScopeGui == null)
            {
                return false;
            }
            string fileName = AskFileName(GUILibraryInterfaces.DialogBox.FileDialogSettings._OpenFileDialog, string.Empty, Properties.Resources.TraceImport_FileFilter);
            // A null name skips the import. The function returns true even after showing the
            // error, so only a missing ScopeGui makes it report failure.
            if (fileName != null && !ScopeGui.Controller.ImportTrace(fileName))
            {
                ShowError(Properties.Resources.Exception_ImportTrace_InvalidFile);
            }
            return true;
        }
    }
}
