/*
 * Contract for the one-button trigger view: colors, label, picture and its visibility, enabled and
 * visible flags, a mode, ActivateTrigger taking the caller as sender, an is-activated query, and
 * TriggerLaunched and TriggerReleased events carrying a bool state.
 */
using System.Drawing;

namespace DeviceView.CommandPanel.Commands.Generic.Trigger
{
    /// <summary>
    /// Defines notify trigger state modification method.
    /// </summary>
    public delegate void TriggerCommandStateEventHandler(object sender, bool state);

    /// <summary>
    /// Defines interface for trigger graphical interface.
    /// </summary>
    public interface ITriggerCommandGraphicalInterface : ICommandBaseGraphicalInterface
    {
        TriggerCommand.CommandModes CommandMode { get;set;}

        Color TriggerBackColor { get;set;}
        Color TriggerForeColor { get;set;}
        string TriggerLabel { get;set;}
        Image TriggerPicture { get;set;}
        bool TriggerPictureVisible { get;set;}
        bool TriggerEnabled { get;set;}
        bool TriggerVisible { get;set;}
        void ActivateTrigger(object sender, bool activate);
        bool TriggerIsActivated();

        event TriggerCommandStateEventHandler TriggerLaunched;
        event TriggerCommandStateEventHandler TriggerReleased;
    }
}
