/*
 * Asks for the details of the drive. The request has no fields, so both serialization overrides
 * are empty and only the base request message's data travels. The public constructor forwards the
 * panel id.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Request for the drive details.
    /// </summary>
    /// \ingroup FlashingPresenter
    [Serializable]
    public class GetDriveDetailsRequest : UIDtmRequestMessage
    {
        protected GetDriveDetailsRequest(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public GetDriveDetailsRequest(string panelId) : base(panelId)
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
