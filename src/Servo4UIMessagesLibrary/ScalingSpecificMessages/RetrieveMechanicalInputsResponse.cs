/*
 * Response message carrying mechanicalInputs, a dictionary from string to ushort. Build writes
 * each pair as a KeyValuePair<string, ushort> entry named DataItem plus a zero-based index.
 * Unbuild reads the same entries back into a new dictionary.
 */
using System;
using System.Runtime.Serialization;
using System.Collections.Generic;
using UIMessagesLibrary.UIBaseMessages;
using Generics = System.Collections.Generic;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
	[Serializable]
	public class RetrieveMechanicalInputsResponse : UIDtmResponseMessage
	{
		/// <summary>
		/// Starts empty, so a response that is never filled serializes no DataItem entries. The
		/// null check in Build still covers a caller that assigns null.
		/// </summary>
		public IDictionary<string, ushort> mechanicalInputs = new Dictionary<string, ushort>();

		protected RetrieveMechanicalInputsResponse(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		public RetrieveMechanicalInputsResponse(string panelId) : base(panelId)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			int i = 0;

			if (mechanicalInputs != null)
			{
            	foreach (KeyValuePair<string, ushort> element in mechanicalInputs)
            	{
                	// The recorded type is KeyValuePair<string, ushort>, which is the type Unbuild
                	// requests. Changing the value type here means changing the read as well.
                	info.AddValue(String.Format("DataItem{0}", i), element, element.GetType());

                	i++;
            	}
			}
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
       	{
			mechanicalInputs = new Dictionary<string, ushort>();

           	// Reads MemberCount - 1 items, relying on exactly one member of info besides the
           	// DataItem entries.
           	for (int i = 1; i < info.MemberCount; i++)
           	{
				mechanicalInputs.Add((KeyValuePair<string, ushort>)info.GetValue(String.Format("DataItem{0}", (i - 1)), typeof(KeyValuePair<string, ushort>)));
           	}
		}
	}
}
