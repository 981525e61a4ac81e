/*
 * Extends the perform-action response with a Result value of any type, which travels through
 * serialization under the key "Result". The two overrides form a pair: one writes the value and
 * the other reads it back under the same key, so the key must match on both sides.
 */
using System.Runtime.Serialization;
using UIMessagesLibrary.UISpecificMessages;

namespace Servo4UIMessagesLibrary
{
    /// <summary>
    /// Packet to respond to a "perform action" request.
    /// </summary>
    /// \ingroup ConnectionViewModel
    [System.Serializable]
    public class PerformActionRspExt : PerformActionRsp
    {
        #region Constructors

        protected PerformActionRspExt(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public PerformActionRspExt(string panelId) : base(panelId)
        {
            // A new response starts with no result. Null is a valid value to send, and GetValue
            // returns it as null on the read side.
            Result = null;
        }

        #endregion

        public object Result { get; set; }

        #region Implementation - UIBaseMessage

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("Result", Result);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            Result = info.GetValue("Result", typeof(object));
        }

        #endregion
    }
}
