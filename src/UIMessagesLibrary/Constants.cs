namespace UIMessagesLibrary
{
    /// <summary>
    /// These values are const, so compilers copy them into every assembly that uses them, and
    /// changing one means rebuilding those callers. RQST_ERROR and RSP_ERROR repeat the literals
    /// passed by the error message constructors.
    /// </summary>
    public class Constants
    {
        #region Presenter constants
        /// <summary>
        /// Error Request
        /// </summary>
        public const string RQST_ERROR = "errorRqst";

        /// <summary>
        /// Error Response
        /// </summary>
        public const string RSP_ERROR = "errorRsp";

        /// <summary>
        /// Suspend UI event
        /// </summary>
        public const string EVNT_SUSPEND_UI = "suspendUIEvent";
        /// <summary>
        /// Resume UI event
        /// </summary>
        public const string EVNT_RESUME_UI = "resumeUIEvent";
        /// <summary>
        /// Change culture UI event
        /// </summary>
        public const string EVNT_CHANGE_CULTURE_UI = "changeUICultureEvent";
        /// <summary>
        /// Remove screen collection from uiOwner event
        /// </summary>
        public const string EVNT_REMOVE_SCREEN_COLLECTION = "RemoveScreenCollectionFromUIOwner";
        /// <summary>
        /// UI Asynchronous response event
        /// </summary>
        public const string EVNT_ASYNC_RESP = "UIDtmAsyncResponseEvent";

        #endregion
    }
}
