using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Asks for the user data of the dialog box PanelId.
    /// </summary>
    [Serializable]
    public class GetUserDataRqst : UIDtmRequestMessage
    {
        public GetUserDataRqst(string panelId)
            : base(panelId)
        {
        }

        protected GetUserDataRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
