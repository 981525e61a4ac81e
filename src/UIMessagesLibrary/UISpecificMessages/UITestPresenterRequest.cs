/*
 * Request message that carries a single text, set by the public constructor and stored in a public
 * field, serialized under "uiMessage".
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
    public class UITestPresenterRequest : UIDtmRequestMessage
    {
        public string message;
        
        #region Construction / Destruction
        protected UITestPresenterRequest(SerializationInfo info, StreamingContext context) : base(info, context)
        {            
        }

        public UITestPresenterRequest(string panelId, string message) : base(panelId)
		{
            this.message = message;
		}
		#endregion
        
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // This key must match the one read in UnbuildSerializedSpecificData below; a mismatch
            // makes GetString throw SerializationException for the missing entry.
            info.AddValue("uiMessage", message);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            message = info.GetString("uiMessage");
        }
    }
}
