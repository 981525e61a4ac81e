/*
 * Carries the drive's mechanical functions as a dictionary that maps a string key to a pair of
 * strings. When it is written, the dictionary is flattened into numbered entries named DataItem0,
 * DataItem1 and so on, each holding a whole key/value pair. On the read side a new dictionary is
 * rebuilt from those entries, in index order.
 */
using System;
using System.Collections.Generic;
using System.Runtime.Serialization;
using UIMessagesLibrary.UIBaseMessages;

namespace Servo4UIMessagesLibrary.ScalingSpecificMessages
{
    /// <summary>
    /// Response with available mechanical functions
    /// for currently connected drive.
    /// </summary>
    /// \ingroup Scaling
    [Serializable]
    public class GetMechanicalFunctionsResponse : UIDtmResponseMessage
    {
        #region Field declaration

        /// <summary>
        /// May be null. A null dictionary is written as no entries at all.
        /// </summary>
        public IDictionary<string, KeyValuePair<string,string>> mechanicalFunctions;

        #endregion

        #region Constructor

        protected GetMechanicalFunctionsResponse(SerializationInfo info, StreamingContext context) : base(info, context)
        {
        }

        public GetMechanicalFunctionsResponse(string panelId) : base(panelId)
        {
        }

        #endregion

        #region Protected methods

        protected override void BuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            int i = 0;
            if (mechanicalFunctions != null)
            {
                foreach (var dataItem in mechanicalFunctions)
                {
                    // The index counts up from 0 in the order the dictionary enumerates. This is
                    // the order in which the read loop asks for the entries back.
                    info.AddValue(string.Format("DataItem{0}", i), dataItem, typeof(KeyValuePair<string, KeyValuePair<string, string>>));
                    i++;
                }
            }
        }

        protected override void UnbuildSerializedSpecificData(SerializationInfo info, StreamingContext context)
        {
            mechanicalFunctions = new Dictionary<string, KeyValuePair<string, string>>();
            // Reads MemberCount - 1 entries, so it counts on exactly one other member besides the
            // numbered items. For example, a MemberCount of 4 reads DataItem0 through DataItem2.
            for (int i = 1; i < info.MemberCount; i++)
            {
                var dataItem = (KeyValuePair<string, KeyValuePair<string, string>>)info.GetValue(string.Format("DataItem{0}", i - 1), typeof(KeyValuePair<string, KeyValuePair<string, string>>));
                
                // The keys came out of a dictionary, so they are unique and Add never meets a
                // duplicate.
                mechanicalFunctions.Add(dataItem);
            }
        }

        #endregion
    }
}
