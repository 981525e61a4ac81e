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
        /// Always sent; when fileBuffer is null a null buffer is written with the other two fields.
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
            // The unbuild side reads all three unconditionally, so they are written even when
            // the buffer is null.
            info.AddValue("BufferLength", bufferLength);
            info.AddValue("FileBuffer", fileBuffer, typeof(byte[]));
            // Boxed with an explicit ushort type, so the unbuild side reads it back with
            // GetValue and a cast.
            info.AddValue("FlashType", flashType, typeof(ushort));
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            bufferLength = info.GetInt64("BufferLength");
            fileBuffer = (byte[])info.GetValue("FileBuffer", typeof(byte[]));
            flashType = (ushort)info.GetValue("FlashType", typeof(ushort));
        }

        #endregion
    }
}
