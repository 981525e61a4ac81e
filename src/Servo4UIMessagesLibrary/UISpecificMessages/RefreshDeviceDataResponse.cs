using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Packet that responds to a "refresh device data" request.
    /// </summary>
    /// \ingroup ConnectionViewModel
    [Serializable]
    public class RefreshDeviceDataResponse : UIDtmResponseMessage
    {
        #region Constructors

        protected RefreshDeviceDataResponse(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public RefreshDeviceDataResponse(string panelId) : base(panelId)
        {
        }

        #endregion

        #region Implementation - UIBaseMessage

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // The entry name must match the one read in UnbuildSerializedSpecificData.
            info.AddValue("RefreshSuccessful", refreshSuccessful);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            refreshSuccessful = info.GetBoolean("RefreshSuccessful");
        }

        #endregion

        #region Private fields
        /// <summary>
        /// Contains whether refreshing of the device data was successful (or not)
        /// </summary>
        public bool refreshSuccessful;
        #endregion
    }
}
