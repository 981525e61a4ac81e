using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Asks the business presenter of the panel for the value of the information InfoId; the answer
    /// is a GetInfoRsp.
    /// </summary>
    [Serializable]
    public class GetInfoRqst : UIDtmRequestMessage
    {
        public string InfoId { get; set; }

        public GetInfoRqst(string panelId)
            : base(panelId)
        {
        }

        protected GetInfoRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("InfoId", this.InfoId);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            this.InfoId = info.GetString("InfoId");
        }
    }
}
