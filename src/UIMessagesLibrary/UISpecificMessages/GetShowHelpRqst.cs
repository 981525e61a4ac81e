using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Asks whether the context help of the DTM is shown.
    /// </summary>
    [Serializable]
    public class GetShowHelpRqst : UIDtmRequestMessage
    {
        public GetShowHelpRqst(string panelId)
            : base(panelId)
        {
        }

        protected GetShowHelpRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
