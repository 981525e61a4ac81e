using System.Collections.Generic;
using KernelInterfaces.Techno;
using GUILibraryInterfaces.LinkerWidgetToPM;
using GUILibraryInterfaces.Architecture;

namespace GUILibraryInterfaces.UIPresenter
{
    using DelegateAsyncUIEventOccured = System.Delegate;

    /// <summary>
    /// Delegate to send external requests
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="requests"></param>
    /// <param name="callback"></param>
    /// <returns></returns>
    public delegate System.IAsyncResult ISendUIRequestHandler(object sender, UiRequestMessage[] requests, DelegateAsyncUIEventOccured callback);
    /// <summary>
    /// Delegae to wait external response
    /// </summary>
    /// <param name="sender"></param>
    /// <param name="asyncResult"></param>
    /// <returns></returns>
    public delegate UiResponseMessage[] IWaitUIResponseHandler(object sender, System.IAsyncResult asyncResult);

    /// <summary>
    /// Display-side presenter. Requests go out through sendUIRequestHandler, and answers are
    /// collected through waitUIResponseHandler using the IAsyncResult that the send returned.
    /// </summary>
    public interface IHMIPresenter
    {
        /// <summary>
        /// Help manager  
        /// </summary>
        IHelpManager HelpManager { get; set; }

        /// <summary>
        /// Allow to register Hmi properties
        /// </summary>
        /// <returns></returns>
        bool Initialize(Dictionary<WidgetProperty, string> psPropertiesList);

        /// <summary>
        /// Counterpart of Initialize.
        /// </summary>
        bool Release();

        bool SetPSProperty(string propertyName, object propertyValue);

        /// <summary>
        /// Send instance buffer asynchronous.
        /// </summary>
        void SetMessagesFromExternal(UiEventMessage[] eventMessages);

        /// <summary>
        /// Handlers return an IAsyncResult, which is then passed to waitUIResponseHandler to get
        /// the responses.
        /// </summary>
        event ISendUIRequestHandler sendUIRequestHandler;

        /// <summary>
        /// Provides function to send external request to the framework
        /// </summary>
        event IWaitUIResponseHandler waitUIResponseHandler;

        /// <summary>
        /// Allows to set off screen informations regarding the screen for the presenter.
        /// That means the HMI resources can change the Info of the presenter used for display.
        /// </summary>
        void SetInfo(string infoId, object value);

        void ShowHelp(string context);

        string ExtractDisplayHelpParams(string TagValue);
    }
}
