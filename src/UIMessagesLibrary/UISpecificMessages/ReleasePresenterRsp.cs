/*
 * Reports whether the presenter was released through the public field success. That flag is the
 * only value it adds to the base message, and it is serialized under the lowercase key "success".
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Tells whether the business presenter released.
    /// </summary>
    [Serializable]
    public class ReleasePresenterRsp : UIDtmResponseMessage
    {
        /// <summary>
        /// Defaults to false, so a response whose sender never sets it reads as a failure.
        /// </summary>
        public bool success;

        public ReleasePresenterRsp(string panelId)
            : base(panelId)
        {
        }

        protected ReleasePresenterRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("success", this.success);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            this.success = info.GetBoolean("success");
        }
    }
}
