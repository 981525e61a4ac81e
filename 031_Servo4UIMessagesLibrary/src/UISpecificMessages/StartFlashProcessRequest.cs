using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Request to start the flash process.
    /// </summary>
    /// \ingroup FlashingPresenter
    [Serializable]
    public class StartFlashProcessRequest : UIDtmRequestMessage
    {
        #region Field declaration

        /// <summary>
        /// Sent only when fileBuffer is not null; otherwise none of the three fields is written.
        /// </summary>
        public ushort flashType;
        public byte[] fileBuffer;
        /// <summary>
        /// Sent as its own value and never compared with fileBuffer.Length, so the sender must keep
        /// the two in step.
        /// </summary>
        public long bufferLength;

        #endregion

        #region Constructor

        protected StartFlashProcessRequest(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }


        public StartFlashProcessRequest(string panelId) : base(panelId)
        {
        }

        #endregion

        #region Protected methods

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // With a null buffer no entries are written, but the unbuild side reads all three
            // unconditionally and throws when they are missing.
            if (fileBuffer != null)
            {
                info.AddValue("BufferLength", bufferLength);
                info.AddValue("FileBuffer", fileBuffer, typeof(byte[]));
                // Boxed with an explicit ushort type, so the unbuild side reads it back with
                // GetValue and a cast.
                info.AddValue("FlashType", flashType, typeof(ushort));
            }
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            bufferLength = info.GetInt64("BufferLength");
            var buffer = (byte[])info.GetValue("FileBuffer", typeof(byte[]));
            fileBuffer = buffer;
            flashType = (ushort)info.GetValue("FlashType", typeof(ushort));
        }

        #endregion
    }
}
