/*
 * Returns the dialog's user data as one object array, serialized alongside the base response data.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Holds the user data of the dialog box.
    /// </summary>
    [Serializable]
    public class GetUserDataRsp : UIDtmResponseMessage
    {
        public object[] UserData { get; set; }

        public GetUserDataRsp(string panelId)
            : base(panelId)
        {
        }

        protected GetUserDataRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // Each element of the array must be serializable, or serializing the message fails.
            info.AddValue("UserData", this.UserData);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // GetValue returns object, so the array is cast back; the key and type must match the
            // ones written above.
            this.UserData = (object[])info.GetValue("UserData", typeof(object[]));
        }
    }
}
