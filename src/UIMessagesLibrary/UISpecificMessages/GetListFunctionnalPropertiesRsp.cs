using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Holds the functional properties of the panel, by name; the kernel is among them under
    /// "KERNEL", so this response only goes through the no-com channel.
    /// </summary>
    [Serializable]
    public class GetListFunctionnalPropertiesRsp : UIDtmResponseMessage
    {
        public Dictionary<string, object> FunctionalPropertiesDico { get; set; }

        public GetListFunctionnalPropertiesRsp(string panelId)
            : base(panelId)
        {
        }

        protected GetListFunctionnalPropertiesRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FunctionalPropertiesDico", this.FunctionalPropertiesDico);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            this.FunctionalPropertiesDico = (Dictionary<string, object>)info.GetValue("FunctionalPropertiesDico", typeof(Dictionary<string, object>));
        }
    }
}
