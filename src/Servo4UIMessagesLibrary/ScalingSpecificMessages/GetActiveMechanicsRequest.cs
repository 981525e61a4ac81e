/*
 * Request message with no fields of its own. Its Build and Unbuild hooks are both empty, so its
 * serialized form is whatever the base class writes.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
	public class GetActiveMechanicsRequest : UIDtmRequestMessage
	{
		protected GetActiveMechanicsRequest(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public GetActiveMechanicsRequest(string panelId) : base(panelId)
		{
		}

		/// <summary>
		/// Nothing to add, and the matching Unbuild hook reads nothing back.
		/// </summary>
		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }
	}
}
