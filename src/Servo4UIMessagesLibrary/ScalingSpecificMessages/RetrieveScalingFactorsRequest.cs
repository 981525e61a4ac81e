/*
 * Request message with no payload of its own. Both serialization hooks are empty, so it adds
 * nothing to what the base class serializes.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
	public class RetrieveScalingFactorsRequest : UIDtmRequestMessage
	{
		protected RetrieveScalingFactorsRequest(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public RetrieveScalingFactorsRequest(string panelId) : base(panelId)
		{
		}

		/// <summary>
		/// Writes nothing, matching the empty Unbuild hook, which reads nothing.
		/// </summary>
		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }
	}
}
