using System;

namespace KernelInterfaces.Techno
{
	/// <summary>
	/// The UI messages channel between the user interface and the kernel.
	/// </summary>
	public interface IAKUIMessaging
	{
		IAsyncResult BeginSendMessages(UiRequestMessage[] requests, Delegate callbackSendComplete, object asyncState);

		UiResponseMessage[] EndSendMessages(IAsyncResult asyncResult);

		void CancelSendMessages(IAsyncResult asyncResult);

		bool IsMultiProc { get; }

		event DtmEventOccuredEventHandler DtmSpecificEventOccured;
	}
}
