/*
 * The request handlers that the business UI messaging calls, one for each request type it
 * recognises. Each returns the UiResponseMessage that is sent back. DtmEventOccured carries events
 * the other way. SendRequestsToBusinessPresenter takes any request that matches no other handler.
 */
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;

namespace GUIManager.Manager
{
    /// <summary>
    /// Answers the UI requests that the business UI messaging receives from the HMI manager,
    /// and raises the events to send back to it.
    /// </summary>
    public interface IGUIManager
    {
        event DtmEventOccuredEventHandler DtmEventOccured;

        UiResponseMessage RegisterView(RegisterViewRqst registerViewRqst);

        UiResponseMessage UnRegisterView(UnRegisterViewRqst unRegisterViewRqst);

        UiResponseMessage ExecuteSyncWidgetAction(ExecuteSyncActionRqst request);

        /// <summary>
        /// The request type is named OnExecuteAsyncActionRqst, unlike the synchronous
        /// ExecuteSyncActionRqst.
        /// </summary>
        UiResponseMessage ExecuteAsyncWidgetAction(OnExecuteAsyncActionRqst request);

        UiResponseMessage InitilaizeBusinessPresenter(InitializePresenterRqst request);

        UiResponseMessage ReleaseBusinessPresenter(ReleasePresenterRqst request);

        UiResponseMessage SetPSPropertyValue(SetPSPropertyRqst request);

        UiResponseMessage GetFunctionnalProperties(GetListFunctionnalPropertiesRqst request);

        UiResponseMessage GetUserData(GetUserDataRqst request);

        /// <summary>
        /// The help and extra-data handlers take the base UiRequestMessage type rather than a
        /// specific request class.
        /// </summary>
        UiResponseMessage GetHelpData(UiRequestMessage request);

        UiResponseMessage GetShowHelpData(UiRequestMessage request);

        UiResponseMessage GetFromExtraDataPM(UiRequestMessage request);

        UiResponseMessage GetHelpContextByPanelId(GetHelpContextByPanelIdRqst request);

        UiResponseMessage SetDialogResult(SetDialogResultRqst request);

        UiResponseMessage SendRequestsToBusinessPresenter(UiRequestMessage request);
    }
}
