/*
 * Asks the drive to run its preparation sequence and carries one string, progCode, as its
 * parameter. That string is the only data this request adds to its base message. It is written and
 * read under the key "ProgCode", so both overrides must keep that name in step.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Request to execute the preparation sequence.
    /// </summary>
    /// \ingroup FlashingPresenter
    [Serializable]
    public class ExecutePrepSequenceRequest : UIDtmRequestMessage
    {
        #region Field declaration

        public string progCode;

        #endregion

        #region Constructor

        protected ExecutePrepSequenceRequest(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ExecutePrepSequenceRequest(string panelId) : base(panelId)
        {
        }

        #endregion

        #region Protected methods

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ProgCode", progCode);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            progCode = info.GetString("ProgCode");
        }


        #endregion
    }
}
