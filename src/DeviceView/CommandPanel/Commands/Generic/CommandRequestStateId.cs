namespace DeviceView.CommandPanel.Commands.Generic
{
    /// <summary>
    /// Values of a command's request state; Validated is CommandBase's executed state.
    /// </summary>
    public enum CommandRequestStateId
    {
        Validated = 2
    }
}
