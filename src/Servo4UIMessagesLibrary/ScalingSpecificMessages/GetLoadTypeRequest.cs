/*
 * Request message with no payload of its own. Both serialization hooks are empty, so serializing
 * it adds nothing past the base class.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
    public class GetLoadTypeRequest : UIDtmRequestMessage
	{
		public GetLoadTypeRequest(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public GetLoadTypeRequest(string panelId) : base(panelId)
		{
		}

		/// <summary>
		/// Empty on purpose of pairing: the Unbuild hook below expects no entries.
		/// </summary>
		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }
	}
}
