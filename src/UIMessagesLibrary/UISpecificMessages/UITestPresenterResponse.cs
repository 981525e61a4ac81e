/*
 * Response counterpart of the test request: one text in a public field, passed to the constructor
 * along with the panel id and serialized under "uiMessage".
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
    public class UITestPresenterResponse : UIDtmResponseMessage
    {
        public string message;

        #region Construction / Destruction
        protected UITestPresenterResponse(SerializationInfo info, StreamingContext context) : base(info, context)
        {           
        }
        
        public UITestPresenterResponse(string panelId, string message) : base(panelId)
		{
            this.message = message;
		}
		#endregion

        #region Implementation of UIDtmResponseMessage

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("uiMessage", message);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Reads back the entry written by BuildSerializedSpecificData; the key is shared with
            // the test request and event messages, so this key alone does not tell them apart.
            message = info.GetString("uiMessage");
        }
        #endregion
    }
}
