/*
 * Answers whether an asynchronous service was started, giving the action id and a success flag
 * serialized alongside the base response data.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Tells whether the asynchronous service was started.
    /// </summary>
    [Serializable]
    public class OnExecuteAsyncActionRsp : UIDtmResponseMessage
    {
        public string ActionId { get; set; }
        public bool Success { get; set; }

        public OnExecuteAsyncActionRsp(string panelId)
            : base(panelId)
        {
        }

        protected OnExecuteAsyncActionRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // These keys must match the ones read in UnbuildSerializedSpecificData; if either is
            // renamed, its Get call throws.
            info.AddValue("ActionId", this.ActionId);
            info.AddValue("Success", this.Success);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // The string and boolean are read with the typed getters that match how they were
            // written.
            this.ActionId = info.GetString("ActionId");
            this.Success = info.GetBoolean("Success");
        }
    }
}
