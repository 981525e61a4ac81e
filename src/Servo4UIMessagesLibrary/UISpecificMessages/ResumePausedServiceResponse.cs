/*
 * Answers a resume request with one flag that says whether the paused service was resumed. The
 * flag is written and read under the key "ResumeSuccessful".
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Response message to a request for the resumption of a paused service.
    /// </summary>
    /// \ingroup ConnectionViewModel
    [Serializable]
    public class ResumePausedServiceResponse : UIDtmResponseMessage
    {
        /// <summary>
        /// Defaults to false until the sender sets it. A stream without the key makes GetBoolean
        /// throw instead of yielding false.
        /// </summary>
        public bool resumeSuccessful;

        protected ResumePausedServiceResponse(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public ResumePausedServiceResponse(string panelId) : base(panelId)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("ResumeSuccessful", resumeSuccessful);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            resumeSuccessful = info.GetBoolean("ResumeSuccessful");
        }
    }
}
