/*
 * Response message that serializes its loadTypes dictionary as one KeyValuePair entry per pair,
 * named DataItem followed by a zero-based index. It restores the dictionary from those names.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
    public class GetLoadTypeResponse : UIDtmResponseMessage
	{
		public IDictionary<string, string> loadTypes;

		protected GetLoadTypeResponse(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public GetLoadTypeResponse(string panelId) : base(panelId)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			int i = 0;

			if (loadTypes != null)
			{
            	// The counter i advances once per pair, so the indices are contiguous from 0.
            	// Unbuild depends on that to find every entry.
            	foreach (KeyValuePair<string, string> element in loadTypes)
            	{
                	info.AddValue(String.Format("DataItem{0}", i), element, element.GetType());

                	i++;
            	}
			}
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
       	{
			loadTypes = new Dictionary<string, string>();

           	// Uses Add, so a repeated key among the DataItem entries throws ArgumentException.
           	// Entries that came from one dictionary cannot repeat a key.
           	for (int i = 1; i < info.MemberCount; i++)
           	{
				loadTypes.Add((KeyValuePair<string, string>)info.GetValue(String.Format("DataItem{0}", (i - 1)), typeof(KeyValuePair<string, string>)));
           	}
		}
	}
}
