namespace DeviceView.CommandPanel.Commands.Galrivan
{
	/// <summary>
	/// Reports of the three blocking conditions. RunStopCommandGalrivan refuses first-state entry while
	/// any of them is set.
	/// </summary>
	public interface IGalrivanCommand
	{
        void NotifyLocalStopState(bool activated);
        void NotifyForcedLocalState(bool activated);
        void NotifyForceRunState(bool activated);
	}
}
