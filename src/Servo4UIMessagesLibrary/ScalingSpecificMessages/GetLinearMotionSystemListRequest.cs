/*
 * Request message with no payload of its own. The Build and Unbuild hooks are empty, leaving
 * serialization entirely to the base class.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
	public class GetLinearMotionSystemListRequest : UIDtmRequestMessage
	{
		/// <summary>
		/// Public deserialization constructor; it only forwards info and context to the base.
		/// </summary>
		public GetLinearMotionSystemListRequest(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public GetLinearMotionSystemListRequest(string panelId) : base(panelId)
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
