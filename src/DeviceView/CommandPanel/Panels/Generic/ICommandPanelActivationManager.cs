namespace DeviceView.CommandPanel.Panels.Generic
{
    /// <summary>
    /// Activation of a command panel, as its activate command drives it.
    /// </summary>
    public interface ICommandPanelActivationManager
    {
        bool RequestActivation(bool activate);
        bool IsActive { get; }
        bool IsEnabled { get; }
        event CommandPanelActivatedChangeDelegate ActivatedChanged;
        ActivationRequestValidatorDelegate ActivationRequestValidator { get; set; }
    }
}
