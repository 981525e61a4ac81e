/*
 * Answers a disconnect request with one flag that says whether the disconnection succeeded. The
 * flag is written and read under the key "DisconnectSuccessful". Build and Unbuild must use the
 * same name, because SerializationInfo looks members up by name.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Packet that responds to a "disconnect" request.
    /// </summary>
    /// \ingroup ConnectionViewModel
    [Serializable]
    public class DisconnectResponse : UIDtmResponseMessage
    {
        #region Constructors

        protected DisconnectResponse(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public DisconnectResponse(string panelId) : base(panelId)
        {
        }

        #endregion

        #region Implementation - UIBaseMessage

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // If a stream lacks this key, GetBoolean on the read side throws a
            // SerializationException instead of defaulting to false.
            info.AddValue("DisconnectSuccessful", disconnectSuccessful);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            disconnectSuccessful = info.GetBoolean("DisconnectSuccessful");
        }

        #endregion

        #region Private fields

        /// <summary>
        /// Contains whether the disconnection was successful (or not).
        /// </summary>
        public bool disconnectSuccessful;

        #endregion
    }
}
