using System;

using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// This class represents a request to the Errors feature
    /// </summary>
    [Serializable]
    internal class UIErrorsRequestMessages : UIDtmRequestMessage
    {
        /// <summary>
        /// Initializes a new instance of the <see cref="UIErrorsRequestMessages"/> class.
        /// </summary>
        public UIErrorsRequestMessages()
            : base("errorRqst")
        {

        }
        
        /// <summary>
        /// Initializes a new instance of the <see cref="UIErrorsRequestMessages"/> class.
        /// </summary>
        /// <param name="info">The info.</param>
        /// <param name="context">The context.</param>
        protected UIErrorsRequestMessages(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
