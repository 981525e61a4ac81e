/*
 * Answers a loader-file-path request with one string, the file path. The path is written and read
 * under the key "FilePath".
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Response with the loader file path.
    /// </summary>
    /// \ingroup FlashingPresenter
    [Serializable]
    public class GetLoaderFilePathResponse : UIDtmResponseMessage
    {
        #region Field declaration

        public string filePath;

        #endregion

        #region Constructor

        protected GetLoaderFilePathResponse(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }


        public GetLoaderFilePathResponse(string panelId) : base(panelId)
        {
        }

        #endregion

        #region Protected methods

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // The read side asks for this same key with GetString. Renaming either side breaks
            // deserialization.
            info.AddValue("FilePath", filePath);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            filePath = info.GetString("FilePath");
        }

        #endregion
    }
}
