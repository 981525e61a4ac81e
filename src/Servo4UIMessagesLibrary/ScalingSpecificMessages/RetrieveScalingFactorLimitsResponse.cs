/*
 * Response that carries scaling factor limits as an untyped object, stored under the ScalingLimits
 * key and read back with GetValue.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;


namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
    [Serializable]
    public class RetrieveScalingFactorLimitsResponse : UIDtmResponseMessage
    {
        /// <summary>
        /// Starts as a bare object instead of null. Receivers get back whatever concrete type was
        /// stored and must cast it themselves.
        /// </summary>
        public object scalingFactorLimits = new object();

        protected RetrieveScalingFactorLimitsResponse(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public RetrieveScalingFactorLimitsResponse(string panelId):base(panelId)
        {

        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // The object must be serializable by the formatter in use, or writing the message
            // fails.
            info.AddValue("ScalingLimits", this.scalingFactorLimits, typeof(object));
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            this.scalingFactorLimits = new object();
            // The result is whatever was stored, including null if the sender set the field to
            // null.
            this.scalingFactorLimits = info.GetValue("ScalingLimits", typeof(object));
        }

    }
}
