/*
 * Runs as a scope user function that sets the controller's selected scope type to the fast scope.
 * It returns false only when there is no ScopeGui, and otherwise returns true once the value is
 * assigned.
 */
using ArchitectureLayer.Architecture;
using ScopeGUI;

namespace ScopePanel.UserFunction
{
    /// <summary>
    /// Selects the fast scope, sampled by the drive.
    /// </summary>
    public class ScopeFastService : ScopeFunction
    {
        private const string _ServiceId = "ScopeFastService";

        public ScopeFastService(IArchitectureElement serviceOwner) : base(_ServiceId, _ServiceId, serviceOwner)
        {
        }

        protected override bool ExecuteFunction()
        {
            if (ScopeGui == null)
            {
                return false;
            }
            ScopeGui.Controller.SelectedScopeType = ScopeType.FastScope;
            return true;
        }
    }
}
