/*
 * Request message with no payload of its own. Both serialization hooks are empty, leaving only
 * what the base class writes.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
	public class GetVelocityMFRequest : UIDtmRequestMessage
	{
		protected GetVelocityMFRequest(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public GetVelocityMFRequest(string panelId) : base(panelId)
		{
		}

		/// <summary>
		/// Writes nothing, matching the empty Unbuild hook below.
		/// </summary>
		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }
	}
}
