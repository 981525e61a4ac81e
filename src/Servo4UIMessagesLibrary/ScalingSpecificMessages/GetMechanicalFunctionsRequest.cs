/*
 * Asks for the mechanical functions that are available on the connected drive. The request carries
 * no data of its own, so both serialization overrides are empty and only what the base request
 * message writes goes with it. The public constructor takes only the panel id and hands it to the
 * base class.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
    /// <summary>
    /// Request for available mechanical functions
    /// for currently connected drive.
    /// </summary>
    /// \ingroup Scaling
    [Serializable]
    public class GetMechanicalFunctionsRequest : UIDtmRequestMessage
    {
        protected GetMechanicalFunctionsRequest(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public GetMechanicalFunctionsRequest(string panelId) : base(panelId)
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
