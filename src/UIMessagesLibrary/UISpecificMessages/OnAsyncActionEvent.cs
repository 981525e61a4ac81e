/*
 * Reports that an asynchronous action has ended. It names the triggering event and the
 * asynchronous and synchronous services involved, and carries the result array of each. All five
 * values are serialized alongside the base event data under keys named like the properties.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Tells that the asynchronous action started for the event EventTrigger has ended, with the
    /// results of its services.
    /// </summary>
    [Serializable]
    public class OnAsyncActionEvent : UIDtmEventMessage
    {
        public string EventTrigger { get; set; }
        public string AsynchronousServiceId { get; set; }
        public string SynchronousServiceId { get; set; }
        /// <summary>
        /// Kept apart from SyncResult, so each service's results stay with its own id.
        /// </summary>
        public object[] AsyncResult { get; set; }
        public object[] SyncResult { get; set; }

        public OnAsyncActionEvent(string panelId)
            : base(panelId)
        {
        }

        protected OnAsyncActionEvent(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // These keys must match the ones read in UnbuildSerializedSpecificData; a missing key
            // makes the matching Get call throw.
            info.AddValue("EventTrigger", this.EventTrigger);
            info.AddValue("AsynchronousServiceId", this.AsynchronousServiceId);
            info.AddValue("SynchronousServiceId", this.SynchronousServiceId);
            // Every element of both result arrays must be serializable, or serializing the event
            // fails.
            info.AddValue("AsyncResult", this.AsyncResult);
            info.AddValue("SyncResult", this.SyncResult);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            this.EventTrigger = info.GetString("EventTrigger");
            this.AsynchronousServiceId = info.GetString("AsynchronousServiceId");
            this.SynchronousServiceId = info.GetString("SynchronousServiceId");
            // GetValue returns object, so each array is cast back to object[] under the key it was
            // written with.
            this.AsyncResult = (object[])info.GetValue("AsyncResult", typeof(object[]));
            this.SyncResult = (object[])info.GetValue("SyncResult", typeof(object[]));
        }
    }
}
