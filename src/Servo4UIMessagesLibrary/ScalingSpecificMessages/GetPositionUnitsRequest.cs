/*
 * Asks for the position units of one mechanics, chosen by a 16-bit id. That id is the only data
 * the request carries, stored under the key "MechanicsId". Build and Unbuild must keep that key
 * and the 16-bit type in step.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
    /// <summary>
    /// Request with the position units for the specified mechanics (rotary/linear).
    /// </summary>
    /// \ingroup Scaling
    [Serializable]
    public class GetPositionUnitsRequest : UIDtmRequestMessage
    {
        #region Field declaration

        /// <summary>
        /// Written with its type given as UInt16 and read back with GetUInt16, so the value stays
        /// 16-bit on both sides.
        /// </summary>
        public ushort mechanicsId;

        #endregion

        #region Constructor

        public GetPositionUnitsRequest(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public GetPositionUnitsRequest(string panelId) : base(panelId)
        {
        }

       #endregion

        #region Protected methods

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("MechanicsId", mechanicsId, typeof(UInt16));
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            mechanicsId = info.GetUInt16("MechanicsId");
        }

        #endregion
    }
}
