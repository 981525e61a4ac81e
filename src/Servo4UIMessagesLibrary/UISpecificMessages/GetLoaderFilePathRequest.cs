/*
 * Asks for the path of the loader file. The request has no fields of its own, so both
 * serialization overrides are empty and only the base request message's data travels.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Request for the loader file path.
    /// </summary>
    /// \ingroup FlashingPresenter
    [Serializable]
    public class GetLoaderFilePathRequest : UIDtmRequestMessage
    {
        protected GetLoaderFilePathRequest(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public GetLoaderFilePathRequest(string panelId) : base(panelId)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }
    }
}
