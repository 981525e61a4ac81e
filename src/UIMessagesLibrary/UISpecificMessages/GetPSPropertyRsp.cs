/*
 * Response message returning a property name and its value, serialized under the keys
 * "PropertyName" and "value"; the value key is lowercase while the property is Value, and both
 * sides use the same spelling.
 */
using System.Resources;
using System;

using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
    public class GetPSPropertyRsp : UIDtmResponseMessage
	{		
		public string PropertyName { get; set; }

		public object Value { get; set; }

		public GetPSPropertyRsp(string panelId) : base(panelId)
		{		
			this.PropertyName = string.Empty;
			// The string "NoArgs" stays in Value until the responder assigns a real result.
			this.Value = "NoArgs";
		}

		protected GetPSPropertyRsp(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{						
			info.AddValue("PropertyName", this.PropertyName);
			info.AddValue("value", this.Value); 
		}

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			this.PropertyName = info.GetString("PropertyName");
			this.Value = info.GetValue("value", typeof(object));
		}
	}
}
