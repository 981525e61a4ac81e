/*
 * Answers a loader download with a single success flag. The flag is stored under the key
 * "FlashingState", and both overrides must use that same name. GetBoolean throws if the key is
 * missing from the stream.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Response with the results of the loader download.
    /// </summary>
    /// \ingroup FlashingPresenter
    [Serializable]
    public class DownloadLoaderResponse : UIDtmResponseMessage
    {
        #region Field declaration

        public bool flashingSuccessful;

        #endregion

        #region Constructor

        protected DownloadLoaderResponse(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public DownloadLoaderResponse(string panelId) : base(panelId)
        {
        }

        #endregion

        #region Protected methods

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // The key here is "FlashingState", not the field's own name. The read below must use
            // the identical string.
            info.AddValue("FlashingState", flashingSuccessful);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            flashingSuccessful = info.GetBoolean("FlashingState");
        }

        #endregion
    }
}
