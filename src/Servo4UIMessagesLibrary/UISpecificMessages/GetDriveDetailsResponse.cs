/*
 * Answers a drive-details request with four strings: the name, the program code, the version and
 * the loader version. Each string is stored under its own fixed key. The read side restores each
 * one by that key.
 */
using System;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Response with the drive details.
    /// </summary>
    /// \ingroup FlashingPresenter
    [Serializable]
    public class GetDriveDetailsResponse : UIDtmResponseMessage
    {
        #region Field declaration

        public string name;
        public string progCode;
        public string version;
        public string loaderVersion;

        #endregion

        #region Constructor

        protected GetDriveDetailsResponse(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public GetDriveDetailsResponse(string panelId) : base(panelId)
        {
        }

        #endregion

        #region Protected methods

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            // SerializationInfo looks members up by name, so the four keys only have to match the
            // read side, not follow its order.
            info.AddValue("Name", name);
            info.AddValue("ProgCode", progCode);
            info.AddValue("Version", version);
            info.AddValue("LoaderVersion", loaderVersion);
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            name = info.GetString("Name");
            progCode = info.GetString("ProgCode");
            version = info.GetString("Version");
            loaderVersion = info.GetString("LoaderVersion");
        }

        #endregion
    }
}
