/*
 * Holds no data of its own and overrides neither serialization hook, so only what the base message
 * carries is sent; the protected constructor serves deserialization.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Acknowledges a SetDialogResultRqst.
    /// </summary>
    [Serializable]
    public class SetDialogResultRsp : UIDtmResponseMessage
    {
        public SetDialogResultRsp(string panelId)
            : base(panelId)
        {
        }

        protected SetDialogResultRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
