using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Asks to start the asynchronous service of a widget action, then to run its synchronous
    /// service when it ends; the end comes back as an OnAsyncActionEvent for EventName.
    /// </summary>
    [Serializable]
    public class OnExecuteAsyncActionRqst : UIDtmRequestMessage
    {
        public string EventName { get; set; }
        public string AsynchronousServiceId { get; set; }
        public string SynchronousServiceId { get; set; }

        public OnExecuteAsyncActionRqst(string panelId)
            : base(panelId)
        {
        }

        protected OnExecuteAsyncActionRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("EventName", this.EventName);
            info.AddValue("AsynchronousServiceId", this.AsynchronousServiceId);
            info.AddValue("SynchronousServiceId", this.SynchronousServiceId);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            this.EventName = info.GetString("EventName");
            this.AsynchronousServiceId = info.GetString("AsynchronousServiceId");
            this.SynchronousServiceId = info.GetString("SynchronousServiceId");
        }
    }
}
