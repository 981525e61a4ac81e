/*
 * Answers a help request with the help file, navigator value, context and MIME type, serialized
 * alongside the base response data.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Describes the help of the device: the file, the HelpNavigator value, the context in that
    /// file and its MIME type.
    /// </summary>
    [Serializable]
    public class GetHelpDataRsp : UIDtmResponseMessage
    {
        public string FilePath { get; set; }
        /// <summary>
        /// An int rather than an enum, written with AddValue and read back with GetInt32.
        /// </summary>
        public int HelpNavigator { get; set; }
        public string HelpContext { get; set; }
        public string MimeType { get; set; }

        public GetHelpDataRsp(string panelId)
            : base(panelId)
        {
        }

        protected GetHelpDataRsp(SerializationInfo info, StreamingContext context)
            : base(info, context)
        {
        }

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // These keys must match the ones read in UnbuildSerializedSpecificData; a missing key
            // makes the matching Get call throw.
            info.AddValue("FilePath", this.FilePath);
            info.AddValue("HelpNavigator", this.HelpNavigator);
            info.AddValue("HelpContext", this.HelpContext);
            info.AddValue("MimeType", this.MimeType);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            this.FilePath = info.GetString("FilePath");
            // GetInt32 pairs with the int written for HelpNavigator under the same key.
            this.HelpNavigator = info.GetInt32("HelpNavigator");
            this.HelpContext = info.GetString("HelpContext");
            this.MimeType = info.GetString("MimeType");
        }
    }
}
