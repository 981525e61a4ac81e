/*
 * Request message that carries one attribute path, stored under the key "AttributeFullPath" when
 * serialized and read back under the same key.
 */
using System.Resources;
using System;

using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
	public class GetFromExtraDataPMRqst : UIDtmRequestMessage
    {
        public string AttributeFullPath { get; set; }

		public GetFromExtraDataPMRqst(string panelId) : base(panelId)
		{
		}

		protected GetFromExtraDataPMRqst(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			info.AddValue("AttributeFullPath", this.AttributeFullPath);
		}

		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
			// AttributeFullPath has no default, so it must be set before serializing: a null read
			// back here makes ToString throw NullReferenceException.
			this.AttributeFullPath = info.GetValue("AttributeFullPath", typeof(string)).ToString();
		}
	}
}
