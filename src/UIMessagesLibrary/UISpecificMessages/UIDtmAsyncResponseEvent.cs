using System;
using System.Runtime.Serialization;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Brings the responses of an asynchronous send back to the UI side; AsyncResponseId is the
    /// invoke id under which the sender keeps the callback of that send.
    /// </summary>
    [Serializable]
    public class UIDtmAsyncResponseEvent : UIDtmEventMessage
    {
        public string AsyncResponseId { get; set; }

        public UiResponseMessage[] Responses { get; set; }

        public UIDtmAsyncResponseEvent(string panelId, string invokeId, UiResponseMessage[] responses)
            : base(panelId)
        {
            this.AsyncResponseId = invokeId;
            this.Responses = responses;
        }

        protected UIDtmAsyncResponseEvent(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("AsyncResponseId", this.AsyncResponseId);
            info.AddValue("Responses", this.Responses);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            this.AsyncResponseId = info.GetString("AsyncResponseId");
            this.Responses = (UiResponseMessage[])info.GetValue("Responses", typeof(UiResponseMessage[]));
        }
    }
}
