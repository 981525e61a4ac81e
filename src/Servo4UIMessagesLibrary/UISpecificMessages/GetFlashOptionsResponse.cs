/*
 * Answers a flash-options request with a list of option strings. When written, the list becomes
 * numbered entries FlashOption0, FlashOption1 and so on. The read side rebuilds a new list from
 * those entries in the same order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.UISpecificMessages
{
    /// <summary>
    /// Response with available flash options for
    /// currently connected drive.
    /// </summary>
    /// \ingroup FlashingPresenter
    [Serializable]
    public class GetFlashOptionsResponse : UIDtmResponseMessage
    {
        #region Field declaration

        public IList<string> flashOptions;
        /// <summary>
        /// Not among the values written or read below.
        /// </summary>
        public int flashOptionCount;

        #endregion

        #region Constructor

        protected GetFlashOptionsResponse(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public GetFlashOptionsResponse(string panelId) : base(panelId)
        {
        }

        #endregion

        #region Protected methods

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            int i = 0;
            if (flashOptions != null)
            {
                foreach (var option in flashOptions)
                {
                    // Keys are built by plain concatenation, so the first one is "FlashOption0".
                    info.AddValue("FlashOption" + i, option);
                    i++;
                }
            }
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            flashOptions = new List<string>();
            // Reads MemberCount - 1 options, so it counts on one extra member besides the options.
            // For example, a MemberCount of 3 yields FlashOption0 and FlashOption1.
            for (int i = 1; i < info.MemberCount; i++)
            {
                flashOptions.Add(info.GetString("FlashOption" + (i - 1)));
            }
        }

        #endregion
    }
}
