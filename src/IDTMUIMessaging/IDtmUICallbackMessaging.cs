/*
 * Declares the container-side callback through which the DTM pushes events and finishes
 * asynchronous requests back to the UI.
 */
using System;
using System.Runtime.InteropServices;

namespace IDTMUIMessaging
{
    /// <summary>
    /// This interface will be provided by the container 
    /// </summary>
    [ComVisible(true)]
    [Guid("2E7661F7-9C83-46d8-A75A-A609894C34DF")]
    public interface IDtmUICallbackMessaging
    {
        /// <summary>
        /// This callback method will be used by the DTM member to send any event to the UI,
        /// if any event occured 
        /// </summary>
        /// <param name="eventMessages">eventMessages which will be raised</param>
        [DispId(1)]
        void DtmEventOccured(IUIComMessage[] eventMessages);

        /// <summary>
        /// Per the IDtmUiMessaging contract, this is the completion path for requests begun with
        /// callbackSendCompleteIsNeeded set to true.
        /// </summary>
        [DispId(2)]
        void DtmAsynchronousResponseOccured(IUIComMessage asynchronousResponseMessage);

        [DispId(3)]
        string Id { get;}
    }
}
