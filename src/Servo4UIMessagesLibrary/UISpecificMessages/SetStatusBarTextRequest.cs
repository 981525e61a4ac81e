/*
 * Asks for the status bar text to be set. The text is exposed through the StatusText property,
 * which is backed by a private field. Only that text goes into the serialized data, under the key
 * "StatusText", and it is restored from the same key.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Packet to set the status bar text.
    /// </summary>
    [Serializable]
    public class SetStatusBarTextRequest : UIDtmRequestMessage
    {
        #region Constructors

        protected SetStatusBarTextRequest(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public SetStatusBarTextRequest(string panelId) : base(panelId)
        {
        }

        private string statusText;
        /// <summary>
        /// TextColor is not among the values serialized below, so only the status text travels with
        /// the message.
        /// </summary>
        private string textColor;

        public string StatusText { get => statusText; set => statusText = value; }
        public string TextColor { get => textColor; set => textColor = value; }

        #endregion

        #region Protected methods

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("StatusText", statusText);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            statusText = info.GetString("StatusText");
        }

        #endregion
    }
}
