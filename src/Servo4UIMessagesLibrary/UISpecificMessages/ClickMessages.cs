/*
 * Request and response pair for a click on a UI control: ClickRequest carries the target control's
 * id, and ClickResponse returns two flags. Each class writes its fields in
 * BuildSerializedSpecificData and reads them under the same key names in
 * UnbuildSerializedSpecificData, so a renamed key must change in both.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
	public class ClickRequest : UIDtmRequestMessage
	{
        public string controlId;

		protected ClickRequest(SerializationInfo info, StreamingContext context)
            : base(info, context)
		{
		}

		public ClickRequest(string panelId)
            : base(panelId)
		{
		}

		protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
            info.AddValue("controlId", controlId);
		}
		protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
		{
            // GetString yields null when the request was sent without a control id.
            this.controlId = info.GetString("controlId");
		}
	}

    [Serializable]
    public class ClickResponse : UIDtmResponseMessage
    {
        public bool clickSuccessful;
        public bool status;

        protected ClickResponse(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public ClickResponse(string panelId)
            : base(panelId)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Both booleans are always written, so the reader can call GetBoolean without checking
            // for the keys first.
            info.AddValue("clickSuccessful", this.clickSuccessful);
            info.AddValue("status", this.status);
        }
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            this.clickSuccessful = info.GetBoolean("clickSuccessful");
            this.status = info.GetBoolean("status");
        }
    }
}
