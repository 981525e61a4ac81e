using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
    /// <summary>
    /// Response that carries one arbitrary object under the name "Configuration".
    /// </summary>
    [Serializable]
    public class GetLinearMotionReferenceResponse : UIDtmResponseMessage
	{
		/// <summary>
		/// Typed as object, so a reader must cast it to whatever the sender stored.
		/// </summary>
		public object LinearMotionReferences;

		protected GetLinearMotionReferenceResponse(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public GetLinearMotionReferenceResponse(string panelId) : base(panelId)
		{
		}

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			// The "Configuration" entry is always written, holding null when there is no value.
			info.AddValue("Configuration", LinearMotionReferences, typeof(object));
		}

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
			// This read expects "Configuration" to be present; the Build method always writes it.
			LinearMotionReferences = info.GetValue("Configuration", typeof(object));
		}
	}
}
