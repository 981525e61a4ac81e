/*
 * Request with no payload of its own; both hooks write and read nothing, so only the
 * UIDtmRequestMessage base contributes serialized data.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;


namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
    [Serializable]
    public class RetrieveScalingFactorLimitsRequest : UIDtmRequestMessage
    {
       
        protected RetrieveScalingFactorLimitsRequest(SerializationInfo info, StreamingContext context):base(info, context)
        {
        }

        public RetrieveScalingFactorLimitsRequest(string panelId):base(panelId)
        {

        }

        /// <summary>
        /// Nothing to write, and UnbuildSerializedSpecificData stays empty to match; adding a field
        /// means changing both.
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            
        }

    }
}
