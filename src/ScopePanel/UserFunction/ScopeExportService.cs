using ArchitectureLayer.Architecture;
using ScopeGUI;

namespace ScopePanel.UserFunction
{
    /// <summary>
    /// Exports the traces to a file the user picks; its extension gives the format.
    /// </summary>
    public class ScopeExportService : ScopeFunction
    {
        private const string _ServiceId = "ScopeExportService";

        public ScopeExportService(IArchitectureElement serviceOwner) : base(_ServiceId, _ServiceId, serviceOwner)
        {
        }

        protected override bool ExecuteFunction()
        {
            if (ScopeGui == null)
            {
                return false;
            }
            string fileName = AskFileName(GUILibraryInterfaces.DialogBox.FileDialogSettings._SaveFileDialog, string.Empty, Properties.Resources.TraceExport_FileFilter);
            if (fileName != null)
            {
                // The domain is the DTM part of the brick's full id.
                ScopeGui.Controller.ExportTrace(ScopeGui.FullId.Split('#')[0], fileName);
            }
            return true;
        }
    }
}
