using System;
using System.Runtime.Serialization;
using KernelInterfaces.Techno;

namespace UIMessagesLibrary.UIBaseMessages
{
    /// <summary>
    /// Base of the library's event messages. The kernel base writes the panel id; each message
    /// writes its own data in BuildSerializedSpecificData and reads it back in
    /// UnbuildSerializedSpecificData, under the same keys.
    /// </summary>
    [Serializable]
    public abstract class UIDtmEventMessage : UiEventMessage
    {
        protected UIDtmEventMessage(string panelId)
            : base(panelId)
        {
        }

        protected UIDtmEventMessage(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
            this.UnbuildSerializedSpecificData(info, context);
        }

        public override void GetObjectData(SerializationInfo info, StreamingContext context)
        {
            base.GetObjectData(info, context);
            this.BuildSerializedSpecificData(info, context);
        }

        /// <summary>
        /// Writes the data of the message; a message without data of its own keeps this empty body.
        /// </summary>
        protected virtual void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }

        protected virtual void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }
    }
}
