/*
 * Requests a synchronous service run. It carries the triggering event name and the "service#args"
 * id, and serializes both strings alongside the base request data.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Asks to run the synchronous service of a widget action; ServiceId is "service#arg1#arg2".
    /// </summary>
    [Serializable]
    public class ExecuteSyncActionRqst : UIDtmRequestMessage
    {
        public string EventName { get; set; }
        public string ServiceId { get; set; }

        public ExecuteSyncActionRqst(string panelId)
            : base(panelId)
        {
        }

        protected ExecuteSyncActionRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // These key names must match the ones read in UnbuildSerializedSpecificData; if a key
            // is renamed, GetString throws when the message is read.
            info.AddValue("EventName", this.EventName);
            info.AddValue("ServiceId", this.ServiceId);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Read back in the same shape as written, so both properties come back as strings
            // under their own keys.
            this.EventName = info.GetString("EventName");
            this.ServiceId = info.GetString("ServiceId");
        }
    }
}
