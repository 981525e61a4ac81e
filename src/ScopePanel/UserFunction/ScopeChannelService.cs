/*
 * Runs as a scope user function that shows the channel widget if it is hidden and hides it if it
 * is shown. It returns false only without a ScopeGui. When the controller has no view yet, it
 * changes nothing and still returns true.
 */
using ArchitectureLayer.Architecture;
using ScopeGUI;

namespace ScopePanel.UserFunction
{
    /// <summary>
    /// Shows or hides the channel widget.
    /// </summary>
    public class ScopeChannelService : ScopeFunction
    {
        private const string _ServiceId = "ScopeChannelService";

        public ScopeChannelService(IArchitectureElement serviceOwner) : base(_ServiceId, _ServiceId, serviceOwner)
        {
        }

        protected override bool ExecuteFunction()
        {
            if (ScopeGui == null)
            {
                return false;
            }
            if (ScopeGui.Controller.View != null)
            {
                ScopeGui.Controller.View.ToggleWidget(WidgetType.Channel);
            }
            return true;
        }
    }
}
