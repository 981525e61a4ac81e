/*
 * Carries the position-based mechanical functions as a string-to-string dictionary. When written,
 * each key/value pair becomes its own numbered entry, DataItem0, DataItem1 and so on. The read
 * side always creates a fresh dictionary and refills it from those entries in index order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
    /// <summary>
    /// Response with available mechanical functions
    /// for the position based mechanisms.
    /// </summary>
    /// \ingroup Scaling
    [Serializable]
    public class GetPositionMFResponse : UIDtmResponseMessage
    {
        #region Field declaration

        /// <summary>
        /// May be null. A null dictionary is written as no entries, and the read side still
        /// produces a dictionary rather than null.
        /// </summary>
        public IDictionary<string, string> positionMFs;

        #endregion

        #region Constructor

        protected GetPositionMFResponse(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public GetPositionMFResponse(string panelId) : base(panelId)
        {
        }

        #endregion

        #region Protected methods

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            int i = 0;
            if (positionMFs != null)
            {
                foreach (var dataItem in positionMFs)
                {
                    info.AddValue(string.Format("DataItem{0}", i), dataItem, typeof(KeyValuePair<string, string>));
                    i++;
                }
            }
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            positionMFs = new Dictionary<string, string>();
            // The loop reads MemberCount - 1 entries, assuming one non-item member is present. For
            // example, a MemberCount of 3 reads DataItem0 and DataItem1.
            for (int i = 1; i < info.MemberCount; i++)
            {
                var dataItem = (KeyValuePair<string, string>)info.GetValue(string.Format("DataItem{0}", i - 1), typeof(KeyValuePair<string, string>));
                positionMFs.Add(dataItem);
            }
        }

        #endregion
    }
}
