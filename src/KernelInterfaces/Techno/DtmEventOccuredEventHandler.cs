namespace KernelInterfaces.Techno
{
	/// <summary>
	/// Handler of the UI events that the DTM sends to the user interface.
	/// </summary>
	public delegate void DtmEventOccuredEventHandler(UiEventMessage[] eventMessages);
}
