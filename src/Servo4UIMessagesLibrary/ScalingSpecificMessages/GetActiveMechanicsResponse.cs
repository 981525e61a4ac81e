/*
 * Response message carrying one ushort, activeMechanics. It is written under the name
 * ActiveMechanics and read back by that name when the message is deserialized.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
	public class GetActiveMechanicsResponse : UIDtmResponseMessage
	{
		public ushort activeMechanics;

		protected GetActiveMechanicsResponse(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public GetActiveMechanicsResponse(string panelId) : base(panelId)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("ActiveMechanics", activeMechanics, typeof(ushort));
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
       	{
			// Throws SerializationException if the ActiveMechanics entry is missing. A renamed key
			// in Build must be renamed here too.
			activeMechanics = info.GetUInt16("ActiveMechanics");
		}
	}
}
