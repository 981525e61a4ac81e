/*
 * Requests that the device be disconnected. The request carries nothing beyond what its base
 * request message provides, so both serialization overrides are empty. Its answer is a response
 * that reports whether the disconnection worked.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Packet that requests the disconnection of the device.
    /// </summary>
    /// \ingroup ConnectionViewModel
    [Serializable]
    public class DisconnectRequest : UIDtmRequestMessage
    {
        #region Constructors

        protected DisconnectRequest(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public DisconnectRequest(string panelId) : base(panelId)
        {
        }

        #endregion

        #region Implementation - UIBaseMessage

        /// <summary>
        /// Nothing is added here, and UnbuildSerializedSpecificData reads nothing back to match it.
        /// </summary>
        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
        }

        #endregion
    }
}
