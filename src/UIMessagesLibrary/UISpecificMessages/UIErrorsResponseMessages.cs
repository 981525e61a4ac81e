using System;

using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// This class is used as a response to the Error Feature
    /// </summary>
    [Serializable]
    public class UIErrorsResponseMessages : UIDtmResponseMessage
    {
        /// <summary>
        /// The panel id "errorRsp" must stay equal to Constants.RSP_ERROR so both name the same
        /// message.
        /// </summary>
        public UIErrorsResponseMessages()
            : base("errorRsp")
        {
        }
        
        protected UIErrorsResponseMessages(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
