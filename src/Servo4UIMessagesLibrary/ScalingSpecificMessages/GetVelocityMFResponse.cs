/*
 * Response message whose velocityMFs dictionary is flattened into entries named DataItem0,
 * DataItem1 and so on, one per pair. It is rebuilt as a new Dictionary from those names on
 * deserialization.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
	public class GetVelocityMFResponse : UIDtmResponseMessage
	{
		public IDictionary<string, string> velocityMFs;

		protected GetVelocityMFResponse(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public GetVelocityMFResponse(string panelId) : base(panelId)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			int i = 0;

			// Null writes no entries, so a null field comes back as an empty dictionary.
			if (velocityMFs != null)
			{
            	foreach (KeyValuePair<string, string> element in velocityMFs)
            	{
                	info.AddValue(String.Format("DataItem{0}", i), element, element.GetType());

                	i++;
            	}
			}
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
       	{
			velocityMFs = new Dictionary<string, string>();

           	// Add throws ArgumentException on a repeated key. The loop count is MemberCount - 1,
           	// which assumes one member in info outside the DataItem entries.
           	for (int i = 1; i < info.MemberCount; i++)
           	{
				velocityMFs.Add((KeyValuePair<string, string>)info.GetValue(String.Format("DataItem{0}", (i - 1)), typeof(KeyValuePair<string, string>)));
           	}
		}
	}
}
