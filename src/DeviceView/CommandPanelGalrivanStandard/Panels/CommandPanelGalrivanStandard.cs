/*
 * Declares a panel subclass that adds no members, so it behaves exactly like the Galrivan default
 * command panel.
 */
namespace DeviceView.CommandPanelGalrivanStandard.Panels
{
    public class CommandPanelGalrivanStandard : global::DeviceView.CommandPanel.Panels.Galrivan.CommandPanelGalrivanDefault
    {
        public CommandPanelGalrivanStandard() : base()
        {
        }
    }
}
