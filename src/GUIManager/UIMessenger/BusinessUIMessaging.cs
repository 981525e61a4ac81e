using System;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

using ArchitectureLayer.Messages;

using GUIManager.Manager;

using KernelInterfaces.Techno;

namespace GUIManager.UIMessenger
{
    /// <summary>
    /// Provide functions to communicate with GuiManager and execute UI directives
    /// </summary>
    public partial class BusinessUIMessaging : IAKUIMessaging
	{
		#region Delegate

        /// <summary>
        /// Signature that the worker executes; the request array goes in and the matching response
        /// array comes back through EndExecute.
        /// </summary>
        delegate UiResponseMessage[] TreatUiRequestMessageDelegate(UiRequestMessage[] param);

        #endregion

		#region Field

        readonly MessageExecutor uiMessagesExecutor;
        readonly IGUIManager guiManager;

        #endregion

        #region Constructor

        /// <summary>
        /// Initializes a new instance of the BusinessUIMessaging class
        /// </summary>
        public BusinessUIMessaging(IGUIManager theguiManager)
        {
            if (theguiManager == null)
                throw new ArgumentNullException("theguiManager");

            guiManager = theguiManager;
            // Subscribed before the executor starts, so interface events are forwarded as soon as
            // the instance exists.
            guiManager.DtmEventOccured += NotifyDtmEventOccured;

            uiMessagesExecutor = new MessageExecutor();
            // Requests are only executed after Start; BeginSendMessages relies on this worker
            // running until Stop is called.
            uiMessagesExecutor.Start("GUIManager.UIMessaging");
        }

        ~BusinessUIMessaging()
        {
            // The subscription holds a reference to this instance from the manager, so this
            // finalizer runs only once the manager itself is no longer reachable.
            guiManager.DtmEventOccured -= NotifyDtmEventOccured;
        }

        #endregion

		#region Methods
		#region Methods from IUIMessaging interface

        public void Stop()
        {
            uiMessagesExecutor.Stop();
        }

        public IAsyncResult BeginSendMessages(
            UiRequestMessage[] requests, Delegate callback, object asyncState)
        {
            IAsyncResult result = null;

            TreatUiRequestMessageDelegate treatRequest =
                new TreatUiRequestMessageDelegate(TreatUiRequestMessages);
            // A callback that is not an AsyncCallback is passed on as null rather than rejected.
            // The array is wrapped, so that it reaches the worker as its one argument.
            result = uiMessagesExecutor.ExecuteAsync(treatRequest,
                callback as AsyncCallback, asyncState, new object[] { requests });

            return result;
        }

        public void CancelSendMessages(IAsyncResult asyncResult)
        {
            uiMessagesExecutor.CancelExecute(asyncResult);
        }

        public UiResponseMessage[] EndSendMessages(IAsyncResult asyncResult)
        {
            UiResponseMessage[] result;

            object resultObject = uiMessagesExecutor.EndExecute(asyncResult);
            // The cast throws if the worker returned anything other than a response array; a null
            // result passes through as null.
            result = (UiResponseMessage[])resultObject;

            return result;
        }

        public event KernelInterfaces.Techno.DtmEventOccuredEventHandler DtmSpecificEventOccured;

        /// <summary>
        /// Be notified when there is a new event message
        /// </summary>
        /// <param name="eventMessages">Events Messages array</param>
        public void NotifyDtmEventOccured(UiEventMessage[] eventMessages)
        {
            // Checked each time, so events arriving with no subscriber are dropped silently.
            if (DtmSpecificEventOccured != null)
            {
                DtmSpecificEventOccured(eventMessages);
            }
        }

        #endregion
		#endregion Methods
	}
}
