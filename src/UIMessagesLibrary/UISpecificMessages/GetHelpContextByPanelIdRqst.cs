/*
 * Request message with no data of its own beyond the panel id handed to the base class; its
 * serialization constructor only passes through to the base.
 */
using System.Runtime.Serialization;
using System;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
    public class GetHelpContextByPanelIdRqst : UIDtmRequestMessage
    {
        public GetHelpContextByPanelIdRqst(string panelId) : base(panelId)
		{	
		}

        public GetHelpContextByPanelIdRqst(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }
    }
}
