/*
 * Carries one string, fwUpdateAdmin, as the value to set. It uses the same key, "FWUpdateAdmin",
 * as the poll variant of this request. The string is the only data added to the base request
 * message.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
    public class SetFWUpdateAdminRequest : UIDtmRequestMessage
    {
        /// <summary>
        /// Written and read under the key "FWUpdateAdmin". Both overrides must keep that key
        /// identical.
        /// </summary>
        public string fwUpdateAdmin;

        #region Constructors

        protected SetFWUpdateAdminRequest(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public SetFWUpdateAdminRequest(string panelId) : base(panelId) { }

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
