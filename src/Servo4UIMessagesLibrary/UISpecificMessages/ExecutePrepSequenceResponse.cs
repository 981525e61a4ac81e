/*
 * Answers a preparation-sequence request with one flag that says whether the execution succeeded.
 * The flag travels under the key "ExecutionState" rather than the field's own name. Build and
 * Unbuild must keep that key in step.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Response with result of execution
    /// of preparation sequence.
    /// </summary>
    /// \ingroup FlashingPresenter
    [Serializable]
    public class ExecutePrepSequenceResponse : UIDtmResponseMessage
    {
        #region Field declaration

        public bool executionSuccessful;

        #endregion

        #region Constructor

        protected ExecutePrepSequenceResponse(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ExecutePrepSequenceResponse(string panelId) : base(panelId)
        {
        }

        #endregion

        #region Protected methods

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // GetBoolean on the read side looks up this exact key. A stream without it fails to
            // deserialize instead of defaulting to false.
            info.AddValue("ExecutionState", executionSuccessful);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            executionSuccessful = info.GetBoolean("ExecutionState");
        }

        #endregion
    }
}
