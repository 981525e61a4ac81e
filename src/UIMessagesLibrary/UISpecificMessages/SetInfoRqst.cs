/*
 * Request message asking to set an info identifier to a value, serialized under the keys "InfoId"
 * and "value" that the read side mirrors.
 */
using System.Resources;
using System;

using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
    public class SetInfoRqst : UIDtmRequestMessage
	{		
		public string InfoId { get; set; }

		public object Value { get; set; }

		public SetInfoRqst(string panelId) : base(panelId)
		{		
			this.InfoId = string.Empty;
			// Until Value is set it holds the string "NoArgs", so a request sent without a value
			// still carries a non-null object.
			this.Value = "NoArgs";
		}

		protected SetInfoRqst(SerializationInfo info, StreamingContext context) : base(info, context)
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
