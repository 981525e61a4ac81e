/*
 * Answers whether the context help is shown, as one boolean serialized alongside the base response
 * data.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Tells whether the context help of the DTM is shown.
    /// </summary>
    [Serializable]
    public class GetShowHelpRsp : UIDtmResponseMessage
    {
        public bool ShowHelp { get; set; }

        public GetShowHelpRsp(string panelId)
            : base(panelId)
        {
        }

        protected GetShowHelpRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // This key must match the one read by GetBoolean in UnbuildSerializedSpecificData; if
            // it is renamed, reading throws.
            info.AddValue("ShowHelp", this.ShowHelp);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            this.ShowHelp = info.GetBoolean("ShowHelp");
        }
    }
}
