/*
 * Runs as a scope user function that sets the controller's selected scope type to the slow scope.
 * It returns false only when there is no ScopeGui, and otherwise returns true once the value is
 * assigned.
 */
using ArchitectureLayer.Architecture;
using ScopeGUI;

namespace ScopePanel.UserFunction
{
    /// <summary>
    /// Selects the slow scope, sampled by the DTM.
    /// </summary>
    public class ScopeSlowService : ScopeFunction
    {
        private const string _ServiceId = "ScopeSlowService";

        public ScopeSlowService(IArchitectureElement serviceOwner) : base(_ServiceId, _ServiceId, serviceOwner)
        {
        }

        protected override bool ExecuteFunction()
        {
            if (ScopeGui == null)
            {
                return false;
            }
            ScopeGui.Controller.SelectedScopeType = ScopeType.SlowScope;
            return true;
        }
    }
}
