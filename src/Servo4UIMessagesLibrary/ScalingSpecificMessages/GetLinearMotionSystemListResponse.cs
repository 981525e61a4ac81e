/*
 * Response message that carries listOfLinearMotionSystem, a string-to-string dictionary. Build
 * writes each pair, in enumeration order, as DataItem0, DataItem1 and so on. Unbuild reads the
 * same names back into a new Dictionary.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
	public class GetLinearMotionSystemListResponse : UIDtmResponseMessage
	{
		public IDictionary<string, string> listOfLinearMotionSystem;

		protected GetLinearMotionSystemListResponse(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public GetLinearMotionSystemListResponse(string panelId) : base(panelId)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			int i = 0;

			// When the field is null no DataItem entries are written, and after deserialization
			// the field holds an empty dictionary.
			if (listOfLinearMotionSystem != null)
			{
            	foreach (KeyValuePair<string, string> element in listOfLinearMotionSystem)
            	{
                	// For {"a": "x", "b": "y"} enumerated in that order this writes DataItem0 =
                	// (a, x) and DataItem1 = (b, y).
                	info.AddValue(String.Format("DataItem{0}", i), element, element.GetType());

                	i++;
            	}
			}
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
       	{
			listOfLinearMotionSystem = new Dictionary<string, string>();

           	// Reads MemberCount - 1 items. This assumes exactly one non-DataItem member in info.
           	for (int i = 1; i < info.MemberCount; i++)
           	{
				listOfLinearMotionSystem.Add((KeyValuePair<string, string>)info.GetValue(String.Format("DataItem{0}", (i - 1)), typeof(KeyValuePair<string, string>)));
           	}
		}
	}
}
