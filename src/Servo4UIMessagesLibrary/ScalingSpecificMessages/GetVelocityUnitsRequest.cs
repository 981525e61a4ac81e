/*
 * Request message carrying one ushort, mechanicsId. It is stored as MechanicsId by the Build hook
 * and read by that name in the Unbuild hook.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
	public class GetVelocityUnitsRequest : UIDtmRequestMessage
	{
		public ushort mechanicsId;

		/// <summary>
		/// Public deserialization constructor that forwards info and context to the base.
		/// </summary>
		public GetVelocityUnitsRequest(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public GetVelocityUnitsRequest(string panelId) : base(panelId)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("MechanicsId", mechanicsId, typeof(ushort));
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
       	{
			// GetUInt16 throws SerializationException if MechanicsId is absent, so the name must
			// match the one written in Build.
			mechanicsId = info.GetUInt16("MechanicsId");
		}
	}
}
