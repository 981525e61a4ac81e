using System;

namespace KernelInterfaces.Techno
{
	/// <summary>
	/// The UI messages channel that bypasses COM (user interface and DTM in one process).
	/// </summary>
	public interface INoComUIMessaging
	{
		IAsyncResult BeginSendNoComMessages(UiRequestMessage[] requests);

		UiResponseMessage[] EndSendNoComMessages(IAsyncResult asyncResult);

		void RegisterNoComUICallbackMessaging(INoComUICallBackMessaging noComUICallBackMessaging);

		void UnregisterNoComUICallbackMessaging(INoComUICallBackMessaging noComUICallBackMessaging);
	}
}
