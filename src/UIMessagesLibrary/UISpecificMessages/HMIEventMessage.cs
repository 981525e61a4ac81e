/*
 * Event message carrying an event name and an arbitrary value, both set by the public constructor
 * or the setters and serialized under "HmiEvent" and "Value".
 */
using System.Resources;
using System;

using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
    public class HMIEventMessage : UIDtmEventMessage
	{     
        public object Value { get; set; }

        public string HmiEvent { get; set; }

		public HMIEventMessage(string panelId, string hmiEvent, object value)
            : base(panelId)
		{
            this.HmiEvent = hmiEvent;
            this.Value = value;
		}

		protected HMIEventMessage(SerializationInfo info, StreamingContext context)
            : base(info, context)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{		
            info.AddValue("HmiEvent", this.HmiEvent);
            info.AddValue("Value", this.Value);
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{	
            this.HmiEvent = info.GetString("HmiEvent");
            // Value comes back as object with its serialized runtime type, and a null value
            // written before reads back as null.
            this.Value = info.GetValue("Value", typeof(object));
		}
	}
}
