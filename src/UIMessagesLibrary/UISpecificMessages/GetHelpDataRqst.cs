/*
 * Requests the help data of one device by its id, serialized alongside the base request data.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Asks for the help file of the device DeviceID.
    /// </summary>
    [Serializable]
    public class GetHelpDataRqst : UIDtmRequestMessage
    {
        public string DeviceID { get; set; }

        public GetHelpDataRqst(string panelId)
            : base(panelId)
        {
        }

        protected GetHelpDataRqst(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // This key must match the one read in UnbuildSerializedSpecificData; if it is renamed,
            // GetString throws when the message is read.
            info.AddValue("DeviceID", this.DeviceID);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            this.DeviceID = info.GetString("DeviceID");
        }
    }
}
