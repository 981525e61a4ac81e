/*
 * Response message returning an info identifier and a value, serialized under the keys "InfoId"
 * and "value", which the read side must match exactly.
 */
using System.Resources;
using System;

using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
	[Serializable] 
	public class GetInfoRsp : UIDtmResponseMessage
	{		
		public string InfoId { get; set; }

		public object Value { get; set; }

		public GetInfoRsp(string panelId) : base(panelId)
		{		
			this.InfoId = string.Empty;
			// Value defaults to the string "NoArgs" and InfoId to empty, so a response that is
			// never filled in still serializes non-null data.
			this.Value = "NoArgs";
		}

		protected GetInfoRsp(SerializationInfo info, StreamingContext context) : base(info, context)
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
