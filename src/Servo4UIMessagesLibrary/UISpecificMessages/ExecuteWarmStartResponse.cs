/*
 * Answers a warm-start request with one success flag, written and read under the key
 * "WarmStartSuccessful".
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Response message to a warm start request.
    /// </summary>
    /// \ingroup ConnectionViewModel
    [Serializable]
    public class ExecuteWarmStartResponse : UIDtmResponseMessage
    {
        /// <summary>
        /// Defaults to false until the sender sets it. On the read side it is always overwritten
        /// from the stream.
        /// </summary>
        public bool warmStartSuccessful;

        protected ExecuteWarmStartResponse(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ExecuteWarmStartResponse(string panelId) : base(panelId)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("WarmStartSuccessful", warmStartSuccessful);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            warmStartSuccessful = info.GetBoolean("WarmStartSuccessful");
        }
    }
}
