/*
 * Defines the contract the UI uses to talk to a DTM, following the Begin/End asynchronous pattern.
 * The UI registers its IDtmUICallbackMessaging and starts a batch of requests with
 * BeginSendMessages. It may cancel that batch, and it either blocks in EndSendMessages to collect
 * the responses or waits for the registered callback. Progress arrives through ProgressCallback as
 * ProgressInfo. Requests and responses travel as byte-serialized UIComMessage wrappers so they can
 * cross COM.
 */
using System;
using System.Runtime.InteropServices;

namespace IDTMUIMessaging
{

    /// <summary>
    /// This delegate is used to implement function which should invoked by the dtm and will run in the caller's thread
    /// </summary>
    /// <param name="progressInfo">progressinfo data which the dtm report to the ui</param>
    [ComVisible(true)]
    [Guid("485E7AB6-2E97-48fb-91A6-03E027C974C7")]
    public delegate void ProgressCallback(ProgressInfo progressInfo);

    /// <summary>
    /// The IAsyncResult returned by BeginSendMessages is the only link between one batch and the
    /// later CancelSendMessages and EndSendMessages calls, so that same handle must be passed to
    /// both. Cancel only signals and returns, so End is still the place where the outcome is
    /// collected. Responses come back typed as IUIComMessage rather than the request type, and the
    /// UI unpacks each one with Deserialize.
    /// </summary>
    [ComVisible(true)]
    [Guid("292A33B6-516B-4f54-A442-01D62B449D92")]
    public interface IDtmUiMessaging
    {
        /// <summary>
        /// This function is used to send several requests to the dtm in an asychronous way.
        /// The caller may register a progress callback which will be called when the used function implementation "ReportProgress" is called.
        /// The caller gets a result handle which he may use to wait upon for the finishing of the asynchronous request.
        /// </summary>
        /// <param name="requests">an array of requests, that will be send to the dtm</param>
        /// <param name="progress">a progress callback which should be invoked by the dtm (optional)</param>
        /// <param name="callbackSendCompleteIsNeeded">true, a method call via the IDtmUICallbackMessaging interface will be done when the processing is finished.</param>
        /// <param name="asyncState">a commong-object for both sides, can be used to identify the operation</param>
        /// <returns>a result handle </returns>
        [DispId(1)]
        IAsyncResult BeginSendMessages(UiComRequestMessage[] requests, ProgressCallback progress, bool callbackSendCompleteIsNeeded, object asyncState);

        /// <summary>
        /// This function just sends the cancel information to the dtm and will return immediatley.
        /// </summary>
        /// <param name="asyncResult">handle which references the previous started asynchronous invocation.</param>
        [DispId(2)]
        void CancelSendMessages(IAsyncResult asyncResult);

        /// <summary>
        /// The caller may wait upon the finishing of the dtm (in an blocked mode).
        /// </summary>
        /// <param name="asyncResult">handle which references the previous started asynchronous invocation.</param>
        /// <param name="responses">an array of the responses</param>
        [DispId(3)]
        void EndSendMessages(IAsyncResult asyncResult, out IUIComMessage[] responses);

        /// <summary>
        /// This function is used to register the callback interface which will be invoked by the dtm.
        /// The ui interface supports 2 possibilities. 1. to receive events by the dtm and 2. to finish an asychronous request.
        /// </summary>
        /// <param name="callbackMessaging">The reference on the callback interface.</param>
        [DispId(4)]
        void RegisterUICallbackMessaging(IDtmUICallbackMessaging callbackMessaging);

        /// <summary>
        /// This function is used to unregister the callback interface.
        /// </summary>
        /// <param name="callbackMessaging">The reference on the callback interface.</param>
        [DispId(5)]
        void UnRegisterUICallbackMessaging(IDtmUICallbackMessaging callbackMessaging);
    }
}
