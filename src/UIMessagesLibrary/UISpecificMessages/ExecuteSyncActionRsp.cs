/*
 * Answers a synchronous service run with its id and its result array, serialized alongside the
 * base response data.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Holds the id and the result of the synchronous service that was run.
    /// </summary>
    [Serializable]
    public class ExecuteSyncActionRsp : UIDtmResponseMessage
    {
        public string SynchronousServiceId { get; set; }
        /// <summary>
        /// Each element must itself be serializable, or serializing the message fails.
        /// </summary>
        public object[] SyncResult { get; set; }

        public ExecuteSyncActionRsp(string panelId)
            : base(panelId)
        {
        }

        protected ExecuteSyncActionRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("SynchronousServiceId", this.SynchronousServiceId);
            // The array is stored as one value under a single key and read back as a whole by
            // UnbuildSerializedSpecificData.
            info.AddValue("SyncResult", this.SyncResult);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            this.SynchronousServiceId = info.GetString("SynchronousServiceId");
            // GetValue returns object, so the array is cast back; the key and type must match the
            // ones written in BuildSerializedSpecificData.
            this.SyncResult = (object[])info.GetValue("SyncResult", typeof(object[]));
        }
    }
}
