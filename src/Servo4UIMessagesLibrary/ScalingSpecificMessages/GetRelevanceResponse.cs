/*
 * Response message that serializes its relevance dictionary as numbered KeyValuePair entries. It
 * rebuilds a new dictionary from them when deserialized.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
	public class GetRelevanceResponse : UIDtmResponseMessage
	{
		public IDictionary<string, string> relevance;

		protected GetRelevanceResponse(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public GetRelevanceResponse(string panelId) : base(panelId)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			int i = 0;

			if (relevance != null)
			{
            	foreach (KeyValuePair<string, string> element in relevance)
            	{
                	// Each pair is written with its own runtime type, which Unbuild reads back as
                	// KeyValuePair<string, string>. The two types must match.
                	info.AddValue(String.Format("DataItem{0}", i), element, element.GetType());

                	i++;
            	}
			}
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
       	{
			relevance = new Dictionary<string, string>();

           	// Reads DataItem(i - 1) for i from 1 to MemberCount - 1. This relies on exactly one
           	// member of info besides the DataItem entries.
           	for (int i = 1; i < info.MemberCount; i++)
           	{
				relevance.Add((KeyValuePair<string, string>)info.GetValue(String.Format("DataItem{0}", (i - 1)), typeof(KeyValuePair<string, string>)));
           	}
		}
	}
}
