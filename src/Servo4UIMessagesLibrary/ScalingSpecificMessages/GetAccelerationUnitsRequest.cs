/*
 * Request message carrying one ushort, mechanicsId. The Build hook stores it under the name
 * MechanicsId, and the Unbuild hook reads it back by that same name.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
	public class GetAccelerationUnitsRequest : UIDtmRequestMessage
	{
		public ushort mechanicsId;

		protected GetAccelerationUnitsRequest(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public GetAccelerationUnitsRequest(string panelId) : base(panelId)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("MechanicsId", mechanicsId, typeof(ushort));
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
       	{
			// GetUInt16 throws SerializationException when no MechanicsId entry is present, so
			// both hooks must use the same name.
			mechanicsId = info.GetUInt16("MechanicsId");
		}
	}
}
