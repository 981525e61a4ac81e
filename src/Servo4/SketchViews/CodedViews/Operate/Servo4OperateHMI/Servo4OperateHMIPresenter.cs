/*
 * Links the operate panel to the kernel through UI messages, in both directions. Incoming
 * EventInfo messages are routed by their info id to setters on the panel. Outgoing perform-action,
 * get-info and set-info requests are sent synchronously, and only the first response is unwrapped.
 * An action can also be sent asynchronously, but its response is ignored. The panel passed to the
 * constructor goes to the base and is also kept here to receive the routed values.
 */
using System;
using KernelInterfaces;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;
using Servo4GraphicControls;
using Servo4UIMessagesLibrary;

namespace Servo4.SketchViews.CodedViews.Operate.Servo4OperateHMI
{
    class Servo4OperateHMIPresenter : GenericSketchViewHMIPresenter
    {
        private readonly Servo4OperatePanel _operatePanel;

        public Servo4OperateHMIPresenter(Servo4OperatePanel operatePanel)
            : base(operatePanel)
        {
            _operatePanel = operatePanel;
        }

        /// <summary>
        /// Asynchronous responses are discarded, so a caller of SendPerformActionRequestAsync never
        /// learns the outcome.
        /// </summary>
        protected override void NotifyAsyncRequestFinish(UiResponseMessage[] responseMessages)
        {
            //nothing
        }

        public override void SetMessagesFromExternal(UiEventMessage[] eventMessages)
        {
            // Messages that are not EventInfo are skipped. The rest are applied in array order, so
            // when two messages carry the same id, the later value is the one left on the panel.
            for(int i = 0; i < eventMessages.Length; i ++ )
            {
                EventInfo eventOccurrece = eventMessages[i] as EventInfo;
                if (eventOccurrece != null)
                    SetEventInfoIdValue(eventOccurrece.InfoId, eventOccurrece.Value);
            }
        }

        public object SendPerformActionRequest(string actionId, object arguments)
        {
            // Only the first response counts; a missing response, or one of another type, gives
            // null, the same as a null Result.
            PerformActionRqst request = new PerformActionRqst(panelId) {ActionId = actionId, Arguments = arguments};
            UiResponseMessage[] responses = SendRequestsSync(new UiRequestMessage[] { request });
            if (responses != null && responses.Length > 0)
            {
                PerformActionRspExt response = responses[0] as PerformActionRspExt;
                if (response != null)
                    return ((PerformActionRspExt)responses[0]).Result;
            }
            return null;
        }

        public object SendGetInfoRequest(string infoId)
        {
            GetInfoRqst request = new GetInfoRqst(panelId) { InfoId = infoId }; 
            UiResponseMessage[] responses = SendRequestsSync(new UiRequestMessage[] { request });
            if (responses != null && responses.Length > 0)
            {
                GetInfoRsp response = responses[0] as GetInfoRsp;
                if (response != null)
                    return ((GetInfoRsp)responses[0]).Value;
            }
            return null;
        }

        /// <summary>
        /// Returns false both when the kernel reports failure and when no SetInfoRsp comes back.
        /// </summary>
        public bool SendSetInfoRequest(string infoId, object arguments)
        {
            SetInfoRqst request = new SetInfoRqst(panelId) { InfoId = infoId, Value = arguments };
            UiResponseMessage[] responses = SendRequestsSync(new UiRequestMessage[] { request });
            if (responses != null && responses.Length > 0)
            {
                SetInfoRsp response = responses[0] as SetInfoRsp;
                if (response != null)
                    return ((SetInfoRsp)responses[0]).Success;
            }
            return false;
        }

        /// <summary>
        /// Sends the action without waiting, and no value is returned.
        /// </summary>
        public void SendPerformActionRequestAsync(string actionId, object arguments)
        {
            PerformActionRqst request = new PerformActionRqst(panelId) { ActionId = actionId, Arguments = arguments };
            base.SendRequestAsync(new UiRequestMessage[] { request });
        }

        /// <summary>
        /// Ids are matched exactly and case-sensitively, and unmatched ids are ignored. The two
        /// boolean ids unbox newValue, so a null or non-bool value throws.
        /// </summary>
        private void SetEventInfoIdValue(string infoId, object newValue)
        {
            if (string.Equals(infoId, "SetControlValue"))
            {
                _operatePanel.SetControlValue(newValue);
            }

            if (string.Equals(infoId, "SetDirectWriteAccess"))
            {
                _operatePanel.SetDirectWriteAccess((bool) newValue);
            }

            if (string.Equals(infoId, "SetDirectAccessZoneVisibiltiy"))
            {
                _operatePanel.SetDirectAccessZoneVisibility((bool) newValue);
            }
        }
    }
}
