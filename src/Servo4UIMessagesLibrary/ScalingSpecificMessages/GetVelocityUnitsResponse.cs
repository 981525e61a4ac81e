/*
 * Response message that serializes its velocityUnits dictionary as one KeyValuePair entry per pair
 * (DataItem0, DataItem1, …). On deserialization it fills a freshly created dictionary from them.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
	public class GetVelocityUnitsResponse : UIDtmResponseMessage
	{
		public IDictionary<string, string> velocityUnits;

		protected GetVelocityUnitsResponse(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public GetVelocityUnitsResponse(string panelId) : base(panelId)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			int i = 0;

			// A null dictionary produces no entries; after a round trip the field is an empty
			// dictionary, not null.
			if (velocityUnits != null)
			{
            	foreach (KeyValuePair<string, string> element in velocityUnits)
            	{
                	info.AddValue(String.Format("DataItem{0}", i), element, element.GetType());

                	i++;
            	}
			}
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
       	{
			velocityUnits = new Dictionary<string, string>();

           	// With MemberCount 3 this reads DataItem0 and DataItem1. One member of info is assumed
           	// not to be a DataItem entry.
           	for (int i = 1; i < info.MemberCount; i++)
           	{
				velocityUnits.Add((KeyValuePair<string, string>)info.GetValue(String.Format("DataItem{0}", (i - 1)), typeof(KeyValuePair<string, string>)));
           	}
		}
	}
}
