/*
 * Answers a release with a Success flag fixed by the constructor and serialized under the key
 * "Success" beside the base message's data.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Tells that the panel was released.
    /// </summary>
    [Serializable]
    public class UnRegisterViewRsp : UIDtmResponseMessage
    {
        public bool Success { get; set; }

        public UnRegisterViewRsp(string panelId, bool success)
            : base(panelId)
        {
            this.Success = success;
        }

        protected UnRegisterViewRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // The key is case-sensitive and capitalized here, unlike the lowercase "success" of
            // ReleasePresenterRsp; each class reads only its own spelling.
            info.AddValue("Success", this.Success);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            this.Success = info.GetBoolean("Success");
        }
    }
}
