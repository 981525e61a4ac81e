/*
 * Sends requests to the UI layer through an IAKUIMessaging object and relays its DTM-specific
 * events. Each Send or Set method wraps its arguments in a one-element request array and starts an
 * asynchronous send, returning the IAsyncResult. Some methods use the main channel through
 * SendUIRequestAsync; others use the no-com channel of the same object, cast to INoComUIMessaging.
 * The caller must finish each result with the matching method: WaitUIResponseAsync for the main
 * channel, WaitUINoComResponseAsync for the no-com channel. The constructor subscribes to
 * DtmSpecificEventOccured, and Release removes that subscription.
 */
using System;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;

namespace HMIManager.UIMessenger
{
    class HMIUIMessaging
    {
        IAKUIMessaging akUiMessaging;
        /// <summary>
        /// This is the same object as akUiMessaging, seen through its no-com interface. It is null
        /// when that object does not implement INoComUIMessaging, so the no-com methods need that
        /// interface to be present.
        /// </summary>
        INoComUIMessaging noComUIMessaging;
        public event DtmEventOccuredEventHandler DtmEventOccured;

        public HMIUIMessaging(IAKUIMessaging akUiMessaging)
        {
            this.akUiMessaging = akUiMessaging;
            noComUIMessaging = akUiMessaging as INoComUIMessaging;
            // Incoming DTM events are forwarded to DtmEventOccured until Release is called.
            akUiMessaging.DtmSpecificEventOccured += OnSpecificEventOccuredFromDtm;
        }

        public IAsyncResult SendUIViewRequestAsync(string panelId, int uiFunctionId)
        {
            UiRequestMessage[] requests = new RegisterViewRqst[] { new RegisterViewRqst(panelId, uiFunctionId) };
            return SendUIRequestAsync(this, requests, null);
        }
        public IAsyncResult SendUIReleaseViewRequestAsync(string panelId, int uiFunctionId)
        {
            UiRequestMessage[] requests = new UiRequestMessage[] { new UnRegisterViewRqst(panelId, uiFunctionId) };
            return SendUIRequestAsync(this, requests, null);
        }

        /// <summary>
        /// The given delegate is passed as the completion callback of the main-channel send.
        /// </summary>
        public IAsyncResult SendUIExecuteSyncAction(string eventName, string serviceId, Delegate del)
        {
            UiRequestMessage[] requests = new UiRequestMessage[] {
                new ExecuteSyncActionRqst(null) { 
                    EventName = eventName, 
                    ServiceId = serviceId } };
            return SendUIRequestAsync(this, requests, del);
        }

        public IAsyncResult SendUIExecuteAsyncAction(string eventName, string synchronousServiceId, string asynchronousServiceId, Delegate del)
        {
            UiRequestMessage[] requests = new UiRequestMessage[] {
                new OnExecuteAsyncActionRqst(null) { 
                    EventName = eventName, 
                    AsynchronousServiceId = asynchronousServiceId,
                    SynchronousServiceId = synchronousServiceId } };
            return SendUIRequestAsync(this, requests, del);
        }

        /// <summary>
        /// This goes over the no-com channel, so finish it with WaitUINoComResponseAsync, not
        /// WaitUIResponseAsync. SetDialogResult and SendRetreiveUserData work the same way.
        /// </summary>
        public IAsyncResult SendUIRetreiveFunctionnalProperties(string panelId)
        {
            UiRequestMessage[] requests = new UiRequestMessage[] { new GetListFunctionnalPropertiesRqst(panelId) };
            return noComUIMessaging.BeginSendNoComMessages(requests);
        }

        public IAsyncResult SetDialogResult(string panelId, object[] dialogResult)
        {
            UiRequestMessage[] requests = new UiRequestMessage[] { new SetDialogResultRqst(panelId) { DialogResult = dialogResult } };
            return noComUIMessaging.BeginSendNoComMessages(requests);
        }

        public IAsyncResult SendRetreiveUserData(string panelId)
        {
            UiRequestMessage[] requests = new UiRequestMessage[] { new GetUserDataRqst(panelId) };
            return noComUIMessaging.BeginSendNoComMessages(requests);
        }

        public IAsyncResult SendRetreiveHelpData(string deviceId)
        {
            // The request gets an empty identifier in its constructor; the device is named only
            // through DeviceID.
            UiRequestMessage[] requests = new UiRequestMessage[] { new GetHelpDataRqst(String.Empty) { DeviceID = deviceId } };
            return SendUIRequestAsync(this, requests, null);
        }

        public IAsyncResult SendGetFromExtraDataPM(string attributeFullPath)
        {
            UiRequestMessage[] requests = new UiRequestMessage[] { new GetFromExtraDataPMRqst(String.Empty) { AttributeFullPath = attributeFullPath } };
            return SendUIRequestAsync(this, requests, null);
        }
        public IAsyncResult SendRetreiveShowHelpData()
        {
            UiRequestMessage[] requests = new UiRequestMessage[] { new GetShowHelpRqst(String.Empty) };
            return SendUIRequestAsync(this, requests, null);
        }
        public IAsyncResult SendGetHHIDFromPM(string parameterId)
        {
            UiRequestMessage[] requests = new UiRequestMessage[] { new GetHHIDFromPMRqst(String.Empty) { ParameterId = parameterId } };
            return SendUIRequestAsync(this, requests, null);
        }

        public IAsyncResult SendGetHelpContextByPanelId(string panelId)
        {
            UiRequestMessage[] requests = new UiRequestMessage[] { new GetHelpContextByPanelIdRqst(panelId) };
            return SendUIRequestAsync(this, requests, null);
        }


        /// <summary>
        /// When requests is null, nothing is sent and null is returned. The Wait methods then
        /// return null for that result.
        /// </summary>
        public IAsyncResult SendUIRequestAsync(object sender, UiRequestMessage[] requests, Delegate callback)
        {
            IAsyncResult asyncResult = null;
            if (requests != null)
            {
                asyncResult = akUiMessaging.BeginSendMessages(requests, callback, null);
            }
            return asyncResult;
        }

        /// <summary>
        /// Completes a main-channel send through EndSendMessages. A null result, as
        /// SendUIRequestAsync returns for null requests, gives null responses and no call.
        /// </summary>
        public UiResponseMessage[] WaitUIResponseAsync(object sender, IAsyncResult asyncResult)
        {
            UiResponseMessage[] responses = null;
            if (asyncResult != null)
            {
                responses = akUiMessaging.EndSendMessages(asyncResult);
            }
            return responses;
        }

        /// <summary>
        /// The no-com counterpart of WaitUIResponseAsync. It also depends on the no-com interface
        /// being present.
        /// </summary>
        public UiResponseMessage[] WaitUINoComResponseAsync(object sender, IAsyncResult asyncResult)
        {
            UiResponseMessage[] responses = null;
            if (asyncResult != null)
            {
                responses = noComUIMessaging.EndSendNoComMessages(asyncResult);
            }
            return responses;
        }

        /// <summary>
        /// Undoes the constructor's subscription, so events stop reaching DtmEventOccured.
        /// </summary>
        public void Release()
        {
            akUiMessaging.DtmSpecificEventOccured -= OnSpecificEventOccuredFromDtm;
        }

        public void OnSpecificEventOccuredFromDtm(UiEventMessage[] eventMessages)
        {
            // With no subscribers the event is null, and the incoming messages are simply dropped.
            if (DtmEventOccured != null)
            {
                DtmEventOccured(eventMessages);
            }
        }

    }

}
