/*
 * Event message carrying an info identifier and an arbitrary value, written to and read from a
 * SerializationInfo under the keys "InfoId" and "value".
 */
using System.Resources;
using System.Reflection;
using System;

using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
    public class EventInfo : UIDtmEventMessage
	{
		public string InfoId { get; set; }

		public object Value { get; set; }

		public EventInfo(string panelId) : base(panelId)
		{		
			this.InfoId = string.Empty;
			// Placeholder used when no argument is set; because Value is typed object, readers get
			// this string unless it is replaced.
			this.Value = "NoArgs";
		}

		protected EventInfo(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("InfoId", this.InfoId);
			info.AddValue("value", this.Value);			
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			this.InfoId = info.GetString("InfoId");
			this.Value = info.GetValue("value", typeof(object));
		}
	}
}
