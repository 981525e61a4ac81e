/*
 * Request and response pair for asking whether UI controls are enabled. The request sends an array
 * of control ids, and the response returns a map from id to an enabled flag. The array and the
 * dictionary are each stored as a single value and cast back on read, so the formatter serializes
 * their contents.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
    public class GetControlEnableDisableRequest : UIDtmRequestMessage
    {
        public string[] controlIds;
        protected GetControlEnableDisableRequest(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public GetControlEnableDisableRequest(string panelId)
            : base(panelId)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // A null array is written as null and comes back as null after the cast.
            info.AddValue("controlIds", this.controlIds);
        }
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            this.controlIds = (string[])info.GetValue("controlIds", typeof(string[]));
        }
    }

    [Serializable]
    public class GetControlEnableDisableResponse : UIDtmResponseMessage
    {
        /// <summary>
        /// The cast in UnbuildSerializedSpecificData needs exactly this concrete Dictionary type.
        /// The map is read back whole, or as null if it was never assigned.
        /// </summary>
        public Dictionary<string, bool> controlEnableStatusById;

        protected GetControlEnableDisableResponse(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        public GetControlEnableDisableResponse(string panelId)
            : base(panelId)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("controlEnableStatusById", controlEnableStatusById);
        }
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // The key and type here must match what BuildSerializedSpecificData wrote, or GetValue
            // throws.
            this.controlEnableStatusById = (Dictionary<string, bool>)info.GetValue("controlEnableStatusById", typeof(Dictionary<string, bool>));
        }
    }
}
