using System;
using System.Collections.Generic;
using KernelInterfaces.Techno;
using GUILibraryInterfaces.Architecture;
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.Common;
using GUILibraryInterfaces.LinkerWidgetToPM;
using UIMessagesLibrary.UISpecificMessages;

namespace GUILibraryInterfaces.UIPresenter
{
    /// <summary>
    /// Display-side presenter of a panel. It sends the panel's requests through the HMI manager's
    /// messaging (sendUIRequestHandler / waitUIResponseHandler) to the business presenter that
    /// the GUI manager holds for the same panel id, and applies the business events to the panel.
    /// </summary>
    public abstract class HMIPresenter : IHMIPresenter
    {
        protected readonly string panelId;
        protected readonly PanelContainer panel;

        public event ISendUIRequestHandler sendUIRequestHandler;
        public event IWaitUIResponseHandler waitUIResponseHandler;

        protected HMIPresenter(string id, PanelContainer panel)
        {
            this.panelId = id;
            this.panel = panel;
        }

        public IHelpManager HelpManager { get; set; }

        /// <summary>
        /// Asks the business presenter to link the attribute paths of the widgets.
        /// </summary>
        public virtual bool Initialize(Dictionary<WidgetProperty, string> psPropertiesList)
        {
            List<string> attributes = new List<string>();
            foreach (string attributePath in psPropertiesList.Values)
            {
                if (!attributes.Contains(attributePath))
                    attributes.Add(attributePath);
            }
            InitializePresenterRqst request = new InitializePresenterRqst(panelId) { listPSPropertiesAttribute = attributes };
            UiResponseMessage[] responses = SendRequestsSync(new UiRequestMessage[] { request });
            return responses != null && responses.Length > 0 && responses[0] is InitializePresenterRsp && ((InitializePresenterRsp)responses[0]).Success;
        }

        public virtual bool Release()
        {
            UiResponseMessage[] responses = SendRequestsSync(new UiRequestMessage[] { new ReleasePresenterRqst(panelId) });
            return responses == null || responses.Length == 0 || !(responses[0] is ReleasePresenterRsp) || ((ReleasePresenterRsp)responses[0]).success;
        }

        /// <summary>
        /// Sends a widget value to the attribute linked under the given path.
        /// </summary>
        public virtual bool SetPSProperty(string propertyName, object propertyValue)
        {
            SetPSPropertyRqst request = new SetPSPropertyRqst(panelId) { PropertyName = propertyName, PropertyValue = propertyValue };
            UiResponseMessage[] responses = SendRequestsSync(new UiRequestMessage[] { request });
            return responses != null && responses.Length > 0 && responses[0] is SetPSPropertyRsp && ((SetPSPropertyRsp)responses[0]).Success;
        }

        /// <summary>
        /// Applies to the panel the states that the GUI manager sends for it (Visible, Enabled,
        /// CanBeClosed, DisplayWarningBeforeClosing) and the functional properties that its
        /// business presenter sends.
        /// </summary>
        public virtual void SetMessagesFromExternal(UiEventMessage[] eventMessages)
        {
            // The GUI manager sends them from its own threads: they reach the panel on its thread.
            if (panel != null && panel.InvokeRequired)
            {
                panel.BeginInvoke((System.Windows.Forms.MethodInvoker)(() => SetMessagesFromExternal(eventMessages)));
                return;
            }
            foreach (UiEventMessage eventMessage in eventMessages)
            {
                HMIEventMessage hmiEvent = eventMessage as HMIEventMessage;
                if (hmiEvent != null && hmiEvent.PanelId == panelId && panel != null)
                    ApplyEvent(hmiEvent.HmiEvent, hmiEvent.Value);
            }
        }

        private void ApplyEvent(string hmiEvent, object value)
        {
            switch (hmiEvent)
            {
                case "Visible":
                    panel.Visible = (bool)value;
                    break;
                case "Enabled":
                    panel.Enabled = (bool)value;
                    break;
                case "CanBeClosed":
                    panel.CanBeClosed = (bool)value;
                    break;
                case "DisplayWarningBeforeClosing":
                    panel.DisplayWarningBeforeClosing = (bool)value;
                    break;
                default:
                    // A client suffix is reduced to the bare name, as when the panel opens.
                    panel.ApplyProperty(hmiEvent.Contains("UNREGISTER_CLIENT#") ? "UNREGISTER_CLIENT" : hmiEvent.Contains("REGISTER_CLIENT#") ? "REGISTER_CLIENT" : hmiEvent, value);
                    break;
            }
        }

        public virtual void SetInfo(string infoId, object value)
        {
            SetInfoRqst request = new SetInfoRqst(panelId) { InfoId = infoId, Value = value };
            SendRequestsSync(new UiRequestMessage[] { request });
        }

        public virtual void ShowHelp(string context)
        {
            if (HelpManager != null && !string.IsNullOrEmpty(context))
                HelpManager.ShowHelp(ExtractDisplayHelpParams(context) ?? context);
        }

        /// <summary>
        /// Returns the id that follows "HHID=" in a tag such as "HHID=12;other", or null.
        /// </summary>
        public virtual string ExtractDisplayHelpParams(string TagValue)
        {
            if (TagValue != null)
            {
                foreach (string param in TagValue.Split(Constants._HHID_DELIMITER))
                {
                    if (param.StartsWith(Constants._HHID, StringComparison.Ordinal) && param.Length > Constants._HHID.Length)
                        return param.Substring(Constants._HHID.Length + 1);
                }
            }
            return null;
        }

        /// <summary>
        /// Sends the requests and waits for their responses.
        /// </summary>
        protected UiResponseMessage[] SendRequestsSync(UiRequestMessage[] requests)
        {
            if (sendUIRequestHandler == null || waitUIResponseHandler == null)
                return null;
            IAsyncResult asyncResult = sendUIRequestHandler(this, requests, null);
            return waitUIResponseHandler(this, asyncResult);
        }

        /// <summary>
        /// Sends the requests; their responses are handed to NotifyAsyncRequestFinish.
        /// </summary>
        protected void SendRequestAsync(UiRequestMessage[] requests)
        {
            if (sendUIRequestHandler == null || waitUIResponseHandler == null)
                return;
            AsyncCallback callback = asyncResult => NotifyAsyncRequestFinish(waitUIResponseHandler(this, asyncResult));
            sendUIRequestHandler(this, requests, callback);
        }

        /// <summary>
        /// Called with the responses of SendRequestAsync
        /// </summary>
        protected virtual void NotifyAsyncRequestFinish(UiResponseMessage[] responseMessages)
        {
        }
    }
}
