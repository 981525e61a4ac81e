/*
 * A query made of an empty request and a one-flag response. The request's hooks write and read
 * nothing. The response stores PMSupportsCard under a key of the same name and reads it back with
 * GetBoolean.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
    public class PMSupportsSIMCardRequest : UIDtmRequestMessage
    {
        protected PMSupportsSIMCardRequest(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public PMSupportsSIMCardRequest(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Empty on both sides, so the serialized request holds only what the base class writes.
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {

        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {

        }
    }

    [Serializable]
    public class PMSupportsSIMCardResponse : UIDtmResponseMessage
    {
        /// <summary>
        /// Defaults to false when the responder does not set it.
        /// </summary>
        public bool PMSupportsCard;

        protected PMSupportsSIMCardResponse(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public PMSupportsSIMCardResponse(string panelId)
            : base(panelId)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("PMSupportsCard", this.PMSupportsCard);
        }
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Reads under the same key that BuildSerializedSpecificData wrote; a mismatch makes
            // GetBoolean throw.
            this.PMSupportsCard = info.GetBoolean("PMSupportsCard");
        }
    }
}
