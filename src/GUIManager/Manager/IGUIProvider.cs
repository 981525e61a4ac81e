using System.Drawing;

namespace GUIManager.Manager
{
    /// <summary>
    /// Gives the graphical services of the GUI manager the panels they display.
    /// </summary>
    public interface IGUIProvider
    {
        bool RegisterViewToDisplay(string panelId);

        bool RegisterViewToDisplay(string panelId, out Size controlSize);
    }
}
