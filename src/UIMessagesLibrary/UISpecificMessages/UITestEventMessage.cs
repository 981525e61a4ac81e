/*
 * Event message carrying one text in a public field; the text is written and read under the key
 * "uiMessage", the same key the test request and response messages use.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
    public class UITestEventMessage : UIDtmEventMessage
    {
        /// <summary>
        /// The field is public and settable, so the text can change after construction; only its
        /// value at serialization time is written.
        /// </summary>
        public string message;

        #region Construction / Destruction
        protected UITestEventMessage(SerializationInfo info, StreamingContext context) : base(info, context)
        {  
        }

        public UITestEventMessage(string panelId, string message) : base(panelId)
		{
            this.message = message;
		}
        #endregion

        #region Implementation of UIDtmEventMessage

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("uiMessage", message);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            message = info.GetString("uiMessage");
        }
        #endregion
    }
}
