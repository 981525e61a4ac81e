/*
 * Carries one string, fwUpdateAdmin, to the receiver as the value to set. The string is written
 * and read under the key "FWUpdateAdmin". It is the only data this request adds to its base
 * message.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
    public class SetFWUpdateAdminPollRequest : UIDtmRequestMessage
    {
        /// <summary>
        /// Sent as given, null included. The read side takes it back with GetString under the same
        /// key.
        /// </summary>
        public string fwUpdateAdmin;

        #region Constructors

        protected SetFWUpdateAdminPollRequest(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public SetFWUpdateAdminPollRequest(string panelId) : base(panelId) { }

        #endregion

        #region Implementation - UIBaseMessage

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FWUpdateAdmin", fwUpdateAdmin);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            fwUpdateAdmin = info.GetString("FWUpdateAdmin");
        }

        #endregion
    }
}
