/*
 * Request message with no payload of its own. Its Build and Unbuild hooks are empty, so
 * serialization covers only what the base class writes.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
	public class RetrieveMechanicalInputsRequest : UIDtmRequestMessage
	{
		protected RetrieveMechanicalInputsRequest(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public RetrieveMechanicalInputsRequest(string panelId) : base(panelId)
		{
		}

		/// <summary>
		/// Nothing to add; the Unbuild hook reads nothing back.
		/// </summary>
		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }
	}
}
