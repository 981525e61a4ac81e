/*
 * Response message reporting whether setting a named property succeeded, serialized under the keys
 * "PropertyName" and "Success".
 */
using System.Resources;
using System;

using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
    public class SetPSPropertyRsp : UIDtmResponseMessage
	{		
		public string PropertyName { get; set; }

		/// <summary>
		/// Left unset, Success is false, so a response sent without assigning it reports failure;
		/// the constructor only sets PropertyName to an empty string.
		/// </summary>
		public bool Success { get; set; }

		public SetPSPropertyRsp(string panelId) : base(panelId)
		{		
			this.PropertyName = string.Empty;
		}

		protected SetPSPropertyRsp(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("PropertyName", this.PropertyName);
			info.AddValue("Success", this.Success);
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			this.PropertyName = info.GetString("PropertyName");
			this.Success = info.GetBoolean("Success");
		}
	}
}
