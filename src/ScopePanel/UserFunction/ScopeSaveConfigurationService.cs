/*
 * Runs as a scope user function that hands saving to the controller's SaveConfig, with the view as
 * the owner window. It returns false only when there is no ScopeGui.
 */
using ArchitectureLayer.Architecture;
using ScopeGUI;

namespace ScopePanel.UserFunction
{
    /// <summary>
    /// Saves the scope configuration in a file the user picks.
    /// </summary>
    public class ScopeSaveConfigurationService : ScopeFunction
    {
        private const string _ServiceId = "ScopeSaveConfigurationService";

        public ScopeSaveConfigurationService(IArchitectureElement serviceOwner) : base(_ServiceId, _ServiceId, serviceOwner)
        {
        }

        protected override bool ExecuteFunction()
        {
            if (ScopeGui == null)
            {
                return false;
            }
            // The view is cast with "as", so a view that is not an IWin32Window, or no view at
            // all, reaches SaveConfig as null.
            ScopeGui.Controller.SaveConfig(ScopeGui.Controller.View as System.Windows.Forms.IWin32Window);
            return true;
        }
    }
}
