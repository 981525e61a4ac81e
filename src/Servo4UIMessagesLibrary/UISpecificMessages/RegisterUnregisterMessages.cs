/*
 * Four messages with no payload: register and unregister requests and their responses. All their
 * serialization hooks do nothing. Each message is told apart by its class alone, and any data in a
 * serialized instance comes from the UIDtmRequestMessage or UIDtmResponseMessage base.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
	[Serializable]
	public class UnRegisterRequest : UIDtmRequestMessage
	{
		/// <summary>
		/// Deserialization constructor; it adds nothing to what the base restores.
		/// </summary>
		protected UnRegisterRequest(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		/// <summary>
		/// The panel id goes straight to the base constructor.
		/// </summary>
		public UnRegisterRequest(string panelId)
			: base(panelId)
		{
		}

		/// <summary>
		/// Left empty. A field added later needs a matching write here and a read in
		/// UnbuildSerializedSpecificData.
		/// </summary>
		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
		}
		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
		}
	}

	[Serializable]
	public class UnRegisterResponse : UIDtmResponseMessage
	{
		protected UnRegisterResponse(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public UnRegisterResponse(string panelId)
			: base(panelId)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
		}
		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
		}
	}

	/// <summary>
	/// Same shape as UnRegisterRequest; only the type differs.
	/// </summary>
	[Serializable]
	public class RegisterRequest : UIDtmRequestMessage
	{
		protected RegisterRequest(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public RegisterRequest(string panelId)
			: base(panelId)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
		}
		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
		}
	}

	[Serializable]
	public class RegisterResponse : UIDtmResponseMessage
	{
		protected RegisterResponse(SerializationInfo info, StreamingContext context)
			: base(info, context)
		{
		}

		public RegisterResponse(string panelId)
			: base(panelId)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
		}
		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
		}
	}
}
