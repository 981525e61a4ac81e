/*
 * Response message carrying a positionUnits dictionary of string pairs. Serialization stores each
 * pair under DataItem0, DataItem1 and so on; deserialization reads those entries back into a newly
 * created Dictionary.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
	public class GetPositionUnitsResponse : UIDtmResponseMessage
	{
		public IDictionary<string, string> positionUnits;

		protected GetPositionUnitsResponse(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public GetPositionUnitsResponse(string panelId) : base(panelId)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			int i = 0;

			// A null field serializes as zero DataItem entries, so it deserializes as an empty
			// dictionary rather than null.
			if (positionUnits != null)
			{
            	foreach (KeyValuePair<string, string> element in positionUnits)
            	{
                	info.AddValue(String.Format("DataItem{0}", i), element, element.GetType());

                	i++;
            	}
			}
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
       	{
			positionUnits = new Dictionary<string, string>();

           	// With MemberCount 4 this loop reads DataItem0 to DataItem2. One member of info is
           	// taken to be something other than a DataItem entry.
           	for (int i = 1; i < info.MemberCount; i++)
           	{
				positionUnits.Add((KeyValuePair<string, string>)info.GetValue(String.Format("DataItem{0}", (i - 1)), typeof(KeyValuePair<string, string>)));
           	}
		}
	}
}
