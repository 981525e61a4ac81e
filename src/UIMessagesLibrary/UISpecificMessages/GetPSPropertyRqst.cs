/*
 * Request message naming one property to fetch; the name is written and read under the key
 * "PropertyName".
 */
using System.Resources;
using System;

using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
    public class GetPSPropertyRqst : UIDtmRequestMessage
	{
		public string PropertyName { get; set; }

		public GetPSPropertyRqst(string panelId) : base(panelId)
		{
			// Starting with an empty string rather than null means a request sent without a name
			// still round-trips as an empty name.
			this.PropertyName = string.Empty;
		}

		protected GetPSPropertyRqst(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("PropertyName", this.PropertyName);
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			this.PropertyName = info.GetString("PropertyName");
		}
	}
}
