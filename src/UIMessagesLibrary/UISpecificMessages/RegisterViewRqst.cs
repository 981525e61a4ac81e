using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Asks the GUI manager for the view of a function (FunctionId) or, when FunctionId is -1, for
    /// the panel PanelId.
    /// </summary>
    [Serializable]
    public class RegisterViewRqst : UIDtmRequestMessage
    {
        public int FunctionId { get; set; }

        public RegisterViewRqst(string panelId, int functionId)
            : base(panelId)
        {
            this.FunctionId = functionId;
        }

        protected RegisterViewRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FunctionId", this.FunctionId);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            this.FunctionId = info.GetInt32("FunctionId");
        }
    }
}
