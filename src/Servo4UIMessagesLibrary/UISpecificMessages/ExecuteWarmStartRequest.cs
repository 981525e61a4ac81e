/*
 * Requests a warm start. The request carries no fields of its own, so both serialization overrides
 * are empty and only the base request message's data travels. The public constructor only forwards
 * the panel id.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Request message that requests the execution of a warm start.
    /// </summary>
    /// \ingroup ConnectionViewModel
    [Serializable]
    public class ExecuteWarmStartRequest : UIDtmRequestMessage
    {
        protected ExecuteWarmStartRequest(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ExecuteWarmStartRequest(string panelId) : base(panelId)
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
