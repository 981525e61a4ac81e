/*
 * Answers a start-flash request with a success flag and the flash type it concerns. The flag is
 * stored under "FlashingState" and the type under "FlashType". The read side restores each one by
 * those keys, with matching types.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Response with the results of the flash process.
    /// </summary>
    /// \ingroup FlashingPresenter
    [Serializable]
    public class StartFlashProcessResponse : UIDtmResponseMessage
    {
        #region Field declaration

        public bool flashingSuccessful;
        public ushort flashType;

        #endregion

        #region Constructor

        protected StartFlashProcessResponse(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }


        public StartFlashProcessResponse(string panelId) : base(panelId)
        {
        }

        #endregion

        #region Protected methods

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            info.AddValue("FlashingState", flashingSuccessful);
            // flashType is a ushort, so this call picks the UInt16 overload of AddValue. That
            // matches GetUInt16 on the read side.
            info.AddValue("FlashType", flashType);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            flashingSuccessful = info.GetBoolean("FlashingState");
            flashType = info.GetUInt16("FlashType");
        }

        #endregion
    }
}
