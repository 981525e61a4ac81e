/*
 * Response message whose payload is a string-to-string dictionary. For serialization it becomes
 * one entry per pair, named DataItem0, DataItem1 and so on, and those names rebuild a new
 * dictionary on the way back.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
	public class GetAccelerationMFResponse : UIDtmResponseMessage
	{
		public IDictionary<string, string> accelerationMFs;

		protected GetAccelerationMFResponse(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public GetAccelerationMFResponse(string panelId) : base(panelId)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			int i = 0;

			// A null dictionary writes no entries and therefore comes back as an empty dictionary,
			// not null.
			if (accelerationMFs != null)
			{
            	foreach (KeyValuePair<string, string> element in accelerationMFs)
            	{
                	info.AddValue(String.Format("DataItem{0}", i), element, element.GetType());

                	i++;
            	}
			}
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
       	{
			accelerationMFs = new Dictionary<string, string>();

           	// With three members in info this reads DataItem0 and DataItem1. It relies on info
           	// holding exactly one member besides the DataItem entries.
           	for (int i = 1; i < info.MemberCount; i++)
           	{
				accelerationMFs.Add((KeyValuePair<string, string>)info.GetValue(String.Format("DataItem{0}", (i - 1)), typeof(KeyValuePair<string, string>)));
           	}
		}
	}
}
