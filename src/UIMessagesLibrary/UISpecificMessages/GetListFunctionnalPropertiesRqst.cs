/*
 * Carries no data of its own: it overrides neither serialization hook, so only the panel id
 * written by the base is serialized.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Asks for the functional properties of the panel PanelId.
    /// </summary>
    [Serializable]
    public class GetListFunctionnalPropertiesRqst : UIDtmRequestMessage
    {
        public GetListFunctionnalPropertiesRqst(string panelId)
            : base(panelId)
        {
        }

        /// <summary>
        /// Needed for deserialization; the base restores the panel id.
        /// </summary>
        protected GetListFunctionnalPropertiesRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }
    }
}
