/*
 * Answers a status-bar-text request with one flag that says whether the text was set. The flag is
 * exposed through the SetSuccessful property and is written and read under the key
 * "SetSuccessful".
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    [Serializable]
    public class SetStatusBarTextResponse : UIDtmResponseMessage
    {
        #region Constructors

        protected SetStatusBarTextResponse(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public SetStatusBarTextResponse(string panelId) : base(panelId)
        {
        }

        /// <summary>
        /// The private field behind SetSuccessful, and the value that both overrides use directly.
        /// </summary>
        private bool setSuccessful;

        public bool SetSuccessful { get => setSuccessful; set => setSuccessful = value; }

        #endregion

        #region Protected methods

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("SetSuccessful", setSuccessful);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            setSuccessful = info.GetBoolean("SetSuccessful");
        }

        #endregion
    }
}
