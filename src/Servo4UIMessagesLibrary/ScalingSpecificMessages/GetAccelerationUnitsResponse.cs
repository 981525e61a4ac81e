/*
 * Response message that serializes its accelerationUnits dictionary as numbered KeyValuePair
 * entries (DataItem0, DataItem1, …). On deserialization it rebuilds a fresh dictionary from them.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
	public class GetAccelerationUnitsResponse : UIDtmResponseMessage
	{
		public IDictionary<string, string> accelerationUnits;

		protected GetAccelerationUnitsResponse(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public GetAccelerationUnitsResponse(string panelId) : base(panelId)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			int i = 0;

			if (accelerationUnits != null)
			{
            	foreach (KeyValuePair<string, string> element in accelerationUnits)
            	{
                	// The pair's runtime type is recorded here, and Unbuild asks for the same
                	// KeyValuePair<string, string> type. Changing the value type means changing
                	// both sides.
                	info.AddValue(String.Format("DataItem{0}", i), element, element.GetType());

                	i++;
            	}
			}
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
       	{
			accelerationUnits = new Dictionary<string, string>();

           	// i runs from 1 to MemberCount - 1 and reads DataItem(i - 1), so exactly one member of
           	// info is assumed not to be a DataItem entry.
           	for (int i = 1; i < info.MemberCount; i++)
           	{
				accelerationUnits.Add((KeyValuePair<string, string>)info.GetValue(String.Format("DataItem{0}", (i - 1)), typeof(KeyValuePair<string, string>)));
           	}
		}
	}
}
