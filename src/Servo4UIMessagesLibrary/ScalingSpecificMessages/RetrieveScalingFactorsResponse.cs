/*
 * Response message that serializes its scalingFactors dictionary of string pairs as numbered
 * DataItem entries. Deserialization restores it into a new Dictionary from those entries.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
	public class RetrieveScalingFactorsResponse : UIDtmResponseMessage
	{
		/// <summary>
		/// Initialized empty, so an unfilled response writes zero DataItem entries. Assigning null
		/// is also handled by the null check in Build.
		/// </summary>
		public IDictionary<string, string> scalingFactors = new Dictionary<string, string>();

		protected RetrieveScalingFactorsResponse(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public RetrieveScalingFactorsResponse(string panelId) : base(panelId)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			int i = 0;

			if (scalingFactors != null)
			{
            	foreach (KeyValuePair<string, string> element in scalingFactors)
            	{
                	// For {"a": "x", "b": "y"} in that enumeration order this writes DataItem0 =
                	// (a, x) and DataItem1 = (b, y).
                	info.AddValue(String.Format("DataItem{0}", i), element, element.GetType());

                	i++;
            	}
			}
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
       	{
			scalingFactors = new Dictionary<string, string>();

           	// i starts at 1 and reads DataItem(i - 1), so items 0 to MemberCount - 2 are read.
           	// This assumes one member of info is not a DataItem entry.
           	for (int i = 1; i < info.MemberCount; i++)
           	{
				scalingFactors.Add((KeyValuePair<string, string>)info.GetValue(String.Format("DataItem{0}", (i - 1)), typeof(KeyValuePair<string, string>)));
           	}
		}
	}
}
