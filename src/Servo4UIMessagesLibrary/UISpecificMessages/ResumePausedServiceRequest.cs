/*
 * Requests that a paused service be resumed. The request has no fields of its own, so both
 * serialization overrides write and read nothing. The public constructor only forwards the panel
 * id to the base class.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Request message that requests the resumption of a paused service.
    /// </summary>
    /// \ingroup ConnectionViewModel
    [Serializable]
    public class ResumePausedServiceRequest : UIDtmRequestMessage
    {
        protected ResumePausedServiceRequest(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ResumePausedServiceRequest(string panelId) : base(panelId)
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
