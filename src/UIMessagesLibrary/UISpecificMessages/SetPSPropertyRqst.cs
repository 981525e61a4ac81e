/*
 * Request message asking to set a named property to a value. It serializes under the keys "InfoId"
 * and "value", not "PropertyName", so its data layout matches SetInfoRqst rather than
 * GetPSPropertyRqst.
 */
using System.Resources;
using System;

using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
    public class SetPSPropertyRqst : UIDtmRequestMessage
	{		
		public string PropertyName { get; set; }
		public object PropertyValue { get; set; }        

		public SetPSPropertyRqst(string panelId) : base(panelId)
		{		
			this.PropertyName = string.Empty;
            // The default placeholder is "noArgs" with a lowercase n, unlike the "NoArgs" used by
            // the other messages; a case-sensitive comparison treats the two as different.
            this.PropertyValue = "noArgs";
		}

		protected SetPSPropertyRqst(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("InfoId", this.PropertyName);
			info.AddValue("value", this.PropertyValue); 
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			this.PropertyName = info.GetString("InfoId");
			this.PropertyValue = info.GetValue("value", typeof(object));
		}        
	}
}
