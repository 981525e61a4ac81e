/*
 * Turns the requests that BusinessUIMessaging receives into responses by sending each one to the
 * matching guiManager handler, based on its runtime type. The array method keeps one response per
 * request in the same order. The single-request method tests the known types in a fixed sequence
 * and sends anything else to the business presenter.
 */
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;

namespace GUIManager.UIMessenger
{
    /// <summary>
    /// The request side of BusinessUIMessaging: each request that the HMI manager sends is
    /// answered by the GUI manager; any other request goes to the business presenter of its panel.
    /// </summary>
    public partial class BusinessUIMessaging
    {
        /// <summary>
        /// The business side runs in the same process as the HMI.
        /// </summary>
        public bool IsMultiProc
        {
            // Always false, whatever the configuration.
            get { return false; }
        }

        private UiResponseMessage[] TreatUiRequestMessages(UiRequestMessage[] requests)
        {
            // The response at index i answers request i; a null array throws at requests.Length.
            UiResponseMessage[] responses = new UiResponseMessage[requests.Length];
            // Requests are handled one after another, in order, on the calling thread.
            for (int i = 0; i < requests.Length; i++)
            {
                responses[i] = TreatUiRequestMessage(requests[i]);
            }
            return responses;
        }

        private UiResponseMessage TreatUiRequestMessage(UiRequestMessage request)
        {
            // The is-tests run top to bottom, so if one listed type derives from another, the
            // first match in this order decides the handler.
            if (request is RegisterViewRqst)
                return guiManager.RegisterView((RegisterViewRqst)request);
            if (request is UnRegisterViewRqst)
                return guiManager.UnRegisterView((UnRegisterViewRqst)request);
            if (request is ExecuteSyncActionRqst)
                return guiManager.ExecuteSyncWidgetAction((ExecuteSyncActionRqst)request);
            if (request is OnExecuteAsyncActionRqst)
                return guiManager.ExecuteAsyncWidgetAction((OnExecuteAsyncActionRqst)request);
            if (request is InitializePresenterRqst)
                return guiManager.InitilaizeBusinessPresenter((InitializePresenterRqst)request);
            if (request is ReleasePresenterRqst)
                return guiManager.ReleaseBusinessPresenter((ReleasePresenterRqst)request);
            if (request is SetPSPropertyRqst)
                return guiManager.SetPSPropertyValue((SetPSPropertyRqst)request);
            if (request is GetListFunctionnalPropertiesRqst)
                return guiManager.GetFunctionnalProperties((GetListFunctionnalPropertiesRqst)request);
            if (request is GetUserDataRqst)
                return guiManager.GetUserData((GetUserDataRqst)request);
            // These three handlers take the base type, so the request is passed on without a cast.
            if (request is GetHelpDataRqst)
                return guiManager.GetHelpData(request);
            if (request is GetShowHelpRqst)
                return guiManager.GetShowHelpData(request);
            if (request is GetFromExtraDataPMRqst)
                return guiManager.GetFromExtraDataPM(request);
            if (request is GetHelpContextByPanelIdRqst)
                return guiManager.GetHelpContextByPanelId((GetHelpContextByPanelIdRqst)request);
            if (request is SetDialogResultRqst)
                return guiManager.SetDialogResult((SetDialogResultRqst)request);
            // Every unmatched request ends up here, including a null one, because each is-test is
            // false for null.
            return guiManager.SendRequestsToBusinessPresenter(request);
        }
    }
}
