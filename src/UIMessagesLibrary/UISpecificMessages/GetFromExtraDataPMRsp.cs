/*
 * Response message pairing an attribute path with its value; both are written and read under keys
 * equal to the property names, so renaming a key on one side breaks the round trip.
 */
using System.Resources;
using System;

using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
	public class GetFromExtraDataPMRsp : UIDtmResponseMessage
    {
        public string AttributeFullPath { get; set; }
		public object AttributeValue { get; set; }

        public GetFromExtraDataPMRsp(string panelId) : base(panelId)
		{
		}

		protected GetFromExtraDataPMRsp(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
            info.AddValue("AttributeFullPath", this.AttributeFullPath);
            info.AddValue("AttributeValue", this.AttributeValue);
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
            this.AttributeFullPath = info.GetString("AttributeFullPath");
            // The value is read back as object and keeps the runtime type it was serialized with,
            // so that type must itself be serializable for the write to succeed.
            this.AttributeValue = info.GetValue("AttributeValue", typeof(object));
		}
	}
}
