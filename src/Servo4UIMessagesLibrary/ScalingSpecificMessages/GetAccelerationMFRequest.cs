/*
 * Request message with no payload of its own. Both serialization hooks are empty, so serializing
 * it adds nothing beyond what the base class writes.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
	public class GetAccelerationMFRequest : UIDtmRequestMessage
	{
		protected GetAccelerationMFRequest(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public GetAccelerationMFRequest(string panelId) : base(panelId)
		{
		}

		/// <summary>
		/// Writes nothing, which keeps it in step with the empty Unbuild hook below.
		/// </summary>
		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }
	}
}
