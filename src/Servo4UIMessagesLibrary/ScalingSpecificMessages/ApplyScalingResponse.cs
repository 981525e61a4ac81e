/*
 * Response that carries one success flag for applying scaling. BuildSerializedSpecificData writes
 * it under the ScalingSuccessful key, and UnbuildSerializedSpecificData reads it back with
 * GetBoolean, so the two key strings must match.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;


namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
    [Serializable]
    public class ApplyScalingResponse : UIDtmResponseMessage
    {
        /// <summary>
        /// Defaults to false unless it is set before sending.
        /// </summary>
        public bool scalingSuccessful;

        protected ApplyScalingResponse(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ApplyScalingResponse(string panelId):base(panelId)
        {

        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ScalingSuccessful", scalingSuccessful, typeof(Boolean));
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            scalingSuccessful = info.GetBoolean("ScalingSuccessful");
        }

    }
}
