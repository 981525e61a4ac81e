/*
 * Connects a SIM card panel to the UI message layer. Memory card status arrives in two ways:
 * pushed as an HMI event in SetMessagesFromExternal, or pulled on request by
 * GetMemoryCardStatusBits. Both paths decode it through GetMemoryStatusValueBitwise into a map of
 * flag to bool. The other methods send one synchronous request stamped with the panel's id and
 * wait for the reply.
 */
using System;
using System.Collections.Generic;
using KernelInterfaces.Techno;
using UIMessagesLibrary.UISpecificMessages;
using GUILibraryInterfaces.UIPresenter;
using Servo4UIMessagesLibrary.UISpecificMessages;

namespace Servo4.SketchViews.CodedViews.SIMCard
{
    public class SIMCardPanelHmiPresenter : HMIPresenter
    {
        private readonly SIMCardPanel hmiPanel;

        public SIMCardPanelHmiPresenter(SIMCardPanel panel)
            : base(panel.PanelId, panel)
        {
            this.hmiPanel = panel;
        }

        public SIMCardPanel HmiPanel
        {
            get { return this.hmiPanel; }
        }

        #region Overrides of HMIPresenter

        /// <summary>
        /// Left empty because every request here goes through SendRequestsSync, so there are no
        /// async results to handle.
        /// </summary>
        protected override void NotifyAsyncRequestFinish(UiResponseMessage[] messages)
        {
        }

        public override void SetMessagesFromExternal(UiEventMessage[] eventMessages)
        {
            base.SetMessagesFromExternal(eventMessages);

            // Only the first message is decoded; all of them still reach the base call above.
            if (eventMessages[0] is HMIEventMessage)
            {
                HMIEventMessage eventMessage = (HMIEventMessage) eventMessages[0];
                switch (eventMessage.HmiEvent)
                {
                    case "NotifyMemoryCardStatusValueChange":
                        // The value is turned into a string first, so any value whose text is a
                        // decimal from 0 to 65535 decodes.
                        var response = GetMemoryStatusValueBitwise((eventMessage.Value.ToString()));
                        // Null means the value was not a valid ushort, and the panel is then not
                        // updated.
                        if (response != null)
                        {
                            hmiPanel.SetMemoryCardStatusBits(
                                (Dictionary<MemoryCardStatusBits, bool>) response);
                        }
                       break;
                }
            }

        }

        #endregion
        /// <summary>
        /// Turns an unsigned 16-bit status word into one bool per flag for bit positions 0 to 12,
        /// counted from the least significant bit. For example, "5" becomes binary
        /// 0000000000000101, giving position 0 true, position 1 false, position 2 true and the rest
        /// false. It returns null for a null input or text that does not parse.
        /// </summary>
        private object GetMemoryStatusValueBitwise(object value)
        {
            if (value != null)
            {
                Dictionary<MemoryCardStatusBits, bool> responceData = new Dictionary<MemoryCardStatusBits, bool>();

                ushort bitData;

                if (ushort.TryParse(value.ToString(), out bitData))
                {
                    //Assigning to string 
                    string ReceivedBits = Convert.ToString(bitData, 2).PadLeft(16, '0');
                    char[] ReceivedBitsArray = ReceivedBits.ToCharArray();
                    // Bits 13 to 15 are present in the string but not reported.
                    for (int position = 0; position < 13; position++)
                    {
                        // The flag chosen is the enum member whose numeric value equals the bit
                        // position.
                        MemoryCardStatusBits bitFlag = (MemoryCardStatusBits)Enum.Parse(typeof(MemoryCardStatusBits), position.ToString(), true);
                        var bit = ReceivedBitsArray[ReceivedBitsArray.Length - 1 - position].ToString()=="1"? true : false;
                        responceData.Add(bitFlag, bit);
                    }
                    return responceData;
                }
            }
            return null;
        }
        #region ClickOnButton

        internal object[] PerformTaskOnClick(string controlName)
        {
            ClickRequest[] clickRequests = new ClickRequest[1];
            clickRequests[0] = new ClickRequest(hmiPanel.PanelId)
            {
                controlId=controlName
            };
            var buttonPressResponses = base.SendRequestsSync(clickRequests);
            // The result order is fixed: index 0 holds clickSuccessful and index 1 holds status.
            object[] values = { ((ClickResponse)buttonPressResponses[0]).clickSuccessful,((ClickResponse)buttonPressResponses[0]).status};
            return values;
        }

        #endregion
        internal bool CheckPMSupportsSimCard()
        {
            var request = new UiRequestMessage[1];
            request[0] = new PMSupportsSIMCardRequest(hmiPanel.PanelId);
            var responses = base.SendRequestsSync(request);
            return ((PMSupportsSIMCardResponse) responses[0]).PMSupportsCard;
        }
        /// <summary>
        /// Returns the same dictionary as the event path, typed as object, or null if the response
        /// carries no value or the value fails to parse.
        /// </summary>
        internal object GetMemoryCardStatusBits()
        {
            object memorycardstatusbit = null;
            var request = new UiRequestMessage[1];
            request[0] = new MemoryCardStatusRequest(hmiPanel.PanelId);
            var responses = base.SendRequestsSync(request);
            if(((MemoryCardStatusResponse)responses[0]).value != null)
            {
                memorycardstatusbit = GetMemoryStatusValueBitwise((((MemoryCardStatusResponse)responses[0]).value).ToString());
            }
            return memorycardstatusbit;
        }
        # region RegisterLinks,UnregisterLinks

        /// <summary>
        /// Sends a RegisterRequest for this panel and blocks until it is answered.
        /// </summary>
        internal void RegisterLinks()
        {
            var registerRequest = new UiRequestMessage[1];
            registerRequest[0] = new RegisterRequest(hmiPanel.PanelId);
            var requestResponses = this.SendRequestsSync(registerRequest);
            return;
        }

        internal void UnregisterLinks()
        {
            var unregisterRequest = new UiRequestMessage[1];
            unregisterRequest[0] = new UnRegisterRequest(hmiPanel.PanelId);
            var requestResponses = this.SendRequestsSync(unregisterRequest);
            return;
        }
    }
        #endregion
}
