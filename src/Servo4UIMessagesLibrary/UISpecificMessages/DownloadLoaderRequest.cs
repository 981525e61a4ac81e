/*
 * Carries a loader file and a flash file, each an optional byte array with its own length, for
 * download. Each buffer is stored as a Latin-1 string and turned back into bytes on the read side.
 * Each length is written only together with its buffer. The read side checks for the
 * "FlashFileBuffer" and "LoaderFileBuffer" keys to decide which pairs to restore.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Request to download the loader and flash files.
    /// </summary>
    /// \ingroup FlashingPresenter
    [Serializable]
    public class DownloadLoaderRequest : UIDtmRequestMessage
    {
        #region Field declaration

        /// <summary>
        /// Either buffer may be null. A null buffer and its length are both left out of the
        /// serialized data.
        /// </summary>
        public byte[] loaderFileBuffer;
        public long loaderBufferLength;
        public byte[] flashFileBuffer;
        public long flashBufferLength;

        #endregion

        #region Constructor

        protected DownloadLoaderRequest(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public DownloadLoaderRequest(string panelId) : base(panelId)
        {
        }

        #endregion

        #region Protected methods

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Because a skipped buffer also skips its length, that length keeps its default of
            // zero on the receiving side.
            if (flashFileBuffer != null)
            {

                info.AddValue("FlashBufferLength", flashBufferLength);
                // The bytes travel as a Latin-1 string, one character a byte, so every byte value
                // arrives unchanged.
                System.Text.Encoding enc = System.Text.Encoding.GetEncoding(28591);
                // Example: the bytes 0x00, 0x80 and 0xFF become a three-character string with code
                // points U+0000, U+0080 and U+00FF. GetBytes on the read side returns the same
                // three bytes.
                string encodedString = enc.GetString(flashFileBuffer);
                info.AddValue("FlashFileBuffer", encodedString);
            }
            if (loaderFileBuffer != null)
            {
                info.AddValue("LoaderBufferLength", loaderBufferLength);
                System.Text.Encoding enc = System.Text.Encoding.GetEncoding(28591);
                string encodedString = enc.GetString(loaderFileBuffer);
                info.AddValue("LoaderFileBuffer", encodedString);
            }
        }

        /// <summary>
        /// Each buffer is read only when it was sent; a buffer that was not sent stays null.
        /// </summary>
        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            if (ScalingSpecificMessages.ApplyScalingRequest.HasKey(info, "FlashFileBuffer"))
            {
                // The length is taken as it was sent, not worked out from the decoded buffer.
                flashBufferLength = info.GetInt64("FlashBufferLength");
                          
                string encodedString = info.GetString("FlashFileBuffer");
                System.Text.Encoding enc = System.Text.Encoding.GetEncoding(28591);
                flashFileBuffer = enc.GetBytes(encodedString);
            }

            if (ScalingSpecificMessages.ApplyScalingRequest.HasKey(info, "LoaderFileBuffer"))
            {
                loaderBufferLength = info.GetInt64("LoaderBufferLength");

                string encodedString = info.GetString("LoaderFileBuffer");
                System.Text.Encoding enc = System.Text.Encoding.GetEncoding(28591);
                loaderFileBuffer = enc.GetBytes(encodedString);
            }
        }

        #endregion
    }
}
