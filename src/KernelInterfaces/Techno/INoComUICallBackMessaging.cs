namespace KernelInterfaces.Techno
{
	/// <summary>
	/// Receiver of the UI events sent through the channel that bypasses COM.
	/// </summary>
	public interface INoComUICallBackMessaging
	{
		string Id { get; }

		void DtmNoComEventOccured(UiEventMessage[] eventMessages);
	}
}
