/*
 * Requests that the device data be refreshed. The request carries no fields, so both serialization
 * overrides are empty and only what the base request message writes goes with it. Its answer is a
 * response with a flag that says whether the refresh succeeded.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Packet that requests the refreshing of the device data.
    /// </summary>
    /// \ingroup ConnectionViewModel
    [Serializable]
    public class RefreshDeviceDataRequest : UIDtmRequestMessage
    {
        #region Constructors

        protected RefreshDeviceDataRequest(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public RefreshDeviceDataRequest(string panelId) : base(panelId)
        {
        }

        #endregion

        #region Implementation - UIBaseMessage

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }

        #endregion
    }
}
