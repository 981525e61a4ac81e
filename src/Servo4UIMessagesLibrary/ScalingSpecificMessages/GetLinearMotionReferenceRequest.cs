/*
 * Request message with no payload of its own. Both serialization hooks are empty, so only the base
 * class contributes to its serialized form.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
	public class GetLinearMotionReferenceRequest : UIDtmRequestMessage
	{
		/// <summary>
		/// This deserialization constructor is public, so it can be called from outside the class
		/// hierarchy with any SerializationInfo.
		/// </summary>
		public GetLinearMotionReferenceRequest(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public GetLinearMotionReferenceRequest(string panelId) : base(panelId)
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
