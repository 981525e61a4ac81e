/*
 * Response message that serializes its scalingFractions dictionary of string pairs. Each pair
 * becomes one entry named DataItem0, DataItem1 and so on, and a new Dictionary is rebuilt from
 * those names.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
	public class RetrieveScalingFractionsResponse : UIDtmResponseMessage
	{
		/// <summary>
		/// Starts as an empty dictionary; Build also tolerates null, writing no entries in either
		/// case.
		/// </summary>
		public IDictionary<string, string> scalingFractions = new Dictionary<string, string>();

		protected RetrieveScalingFractionsResponse(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public RetrieveScalingFractionsResponse(string panelId) : base(panelId)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			int i = 0;

			if (scalingFractions != null)
			{
            	foreach (KeyValuePair<string, string> element in scalingFractions)
            	{
                	// i counts up from 0 with no gaps, which lets Unbuild find every entry by
                	// index alone.
                	info.AddValue(String.Format("DataItem{0}", i), element, element.GetType());

                	i++;
            	}
			}
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
       	{
			scalingFractions = new Dictionary<string, string>();

           	// Add throws ArgumentException on a repeated key. The count MemberCount - 1 assumes
           	// one non-DataItem member in info.
           	for (int i = 1; i < info.MemberCount; i++)
           	{
				scalingFractions.Add((KeyValuePair<string, string>)info.GetValue(String.Format("DataItem{0}", (i - 1)), typeof(KeyValuePair<string, string>)));
           	}
		}
	}
}
