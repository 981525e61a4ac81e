/*
 * Asks a panel's presenter to initialize and link the attribute paths in its list, which is
 * serialized alongside the base request data.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Asks the business presenter of the panel to initialize and to link the listed attribute
    /// paths.
    /// </summary>
    [Serializable]
    public class InitializePresenterRqst : UIDtmRequestMessage
    {
        /// <summary>
        /// Sent as one List of strings under a single key, so its order is kept.
        /// </summary>
        public List<string> listPSPropertiesAttribute { get; set; }

        public InitializePresenterRqst(string panelId)
            : base(panelId)
        {
        }

        protected InitializePresenterRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // This key must match the one read in UnbuildSerializedSpecificData.
            info.AddValue("listPSPropertiesAttribute", this.listPSPropertiesAttribute);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // GetValue returns object, so the list is cast back to List<string>; a value of
            // another type makes the cast throw.
            this.listPSPropertiesAttribute = (List<string>)info.GetValue("listPSPropertiesAttribute", typeof(List<string>));
        }
    }
}
