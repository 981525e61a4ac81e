/*
 * Asks for the flash options the connected drive offers. The request carries nothing of its own,
 * so both serialization overrides write and read nothing. The public constructor hands the panel
 * id to the base class.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Request for the available flash options of the
    /// currently connected drive.
    /// </summary>
    /// \ingroup FlashingPresenter
    [Serializable]
    public class GetFlashOptionsRequest : UIDtmRequestMessage
    {
        protected GetFlashOptionsRequest(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public GetFlashOptionsRequest(string panelId) : base(panelId)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }
    }
}
