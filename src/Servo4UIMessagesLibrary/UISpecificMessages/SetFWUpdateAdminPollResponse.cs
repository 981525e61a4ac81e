/*
 * Answers the fwUpdateAdmin poll request with a single success flag. The flag is written and read
 * under the key "SetSuccessful". Build and Unbuild must keep that name in step.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
    public class SetFWUpdateAdminPollResponse : UIDtmResponseMessage
    {
        #region Constructors

        protected SetFWUpdateAdminPollResponse(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public SetFWUpdateAdminPollResponse(string panelId) : base(panelId) { }

        #endregion

        #region Implementation - UIBaseMessage

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // SerializationInfo finds members by name, so this string must equal the one
            // GetBoolean reads below.
            info.AddValue("SetSuccessful", setSuccessful);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            setSuccessful = info.GetBoolean("SetSuccessful");
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Contains whether the setting was successful (or not).
        /// </summary>
        public bool setSuccessful;

        #endregion
    }
}
