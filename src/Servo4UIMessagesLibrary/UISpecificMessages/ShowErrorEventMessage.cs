/*
 * An event message that asks for an error to be shown. It carries an error code and an error text,
 * both as strings. Each string is written and read under its own fixed key, "ErrorCode" and
 * "ErrorText", so Build and Unbuild must keep those names in step.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Packet that displays an error message.
    /// </summary>
    /// \ingroup DialogPresenter
    [Serializable]
    public class ShowErrorEventMessage : UIDtmEventMessage
    {
        #region Constructors

        protected ShowErrorEventMessage(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ShowErrorEventMessage(string panelId) : base(panelId)
        {
        }

        #endregion

        #region Implementation - UIBaseMessage

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // The code is a string, not a number, so any text can be sent as it is. The read side
            // restores both values by key, not by position.
            info.AddValue("ErrorCode", errorCode);
            info.AddValue("ErrorText", errorText);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            errorCode = info.GetString("ErrorCode");
            errorText = info.GetString("ErrorText");
        }

        #endregion

        #region Private fields
        /// <summary>
        /// Error Code
        /// </summary>
        public string errorCode;
        /// <summary>
        /// Error Text
        /// </summary>
        public string errorText;
        #endregion
    }
}
