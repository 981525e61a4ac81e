/*
 * Answers whether the presenter performed the requested action, as one boolean serialized
 * alongside the base response data.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Tells whether the business presenter performed the action.
    /// </summary>
    [Serializable]
    public class PerformActionRsp : UIDtmResponseMessage
    {
        public bool Success { get; set; }

        public PerformActionRsp(string panelId)
            : base(panelId)
        {
        }

        protected PerformActionRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // This key must match the one read by GetBoolean in UnbuildSerializedSpecificData; if
            // it is renamed, reading throws.
            info.AddValue("Success", this.Success);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            this.Success = info.GetBoolean("Success");
        }
    }
}
