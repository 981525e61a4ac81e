/*
 * Asks for the mechanical functions that apply to position-based mechanisms. It has no fields, so
 * both serialization overrides write and read nothing, and only the base request message's data
 * travels. The public constructor passes the panel id straight to the base class.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
    /// <summary>
    /// Request for available mechanical functions
    /// for the position based mechanisms.
    /// </summary>
    /// \ingroup Scaling
    [Serializable]
    public class GetPositionMFRequest  : UIDtmRequestMessage
    {
        protected GetPositionMFRequest(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public GetPositionMFRequest(string panelId) : base(panelId)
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
