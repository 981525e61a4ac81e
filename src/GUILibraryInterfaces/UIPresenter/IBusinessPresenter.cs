using System.Collections.Generic;
using ArchitectureLayer.Architecture;

namespace GUILibraryInterfaces.UIPresenter
{
    using KernelInterfaces.Techno;
    public delegate void CallBackSendRequestFinishedDelegate(object[] args);

    public delegate void DtmEventOccuredEventHandler(UiEventMessage[] eventMessages);
    /// <summary>
    /// The flag tells the handler whether the event was sent asynchronously. It pairs with the
    /// NotifyHMIEventOccured overload that takes the same flag.
    /// </summary>
    public delegate void DtmEventOccuredSynchroEventHandler(UiEventMessage[] eventMessages, bool asynchronousCall);


    /// <summary>
    /// Presenter contract. GUI requests arrive through TreatCurrentRequest and events leave through
    /// NotifyHMIEventOccured. The presenter is also a linker owner and a widget presenter.
    /// </summary>
    public interface IBusinessPresenter : Linker.ILinkerOwner, IWidgetPresenter
    {
        /// <summary>
        /// Treat message from GUI and eventually forwards it to the DTM 
        /// </summary>
        /// <param name="request"></param>
        /// <returns></returns>
        UiResponseMessage TreatCurrentRequest(UiRequestMessage request);

        /// <summary>
        /// Initialize presenter
        /// </summary>
        /// <param name="panelId"></param>
        /// <returns></returns>
        bool InitializePresenter(string panelId);

        /// <summary>
        /// Release presenter
        /// </summary>
        /// <returns></returns>
        bool ReleasePresenter();

        /// <summary>
        /// Send event from the presenter to the DTM 
        /// </summary>
        /// <param name="eventMessages"></param>
        bool NotifyHMIEventOccured(UiEventMessage[] eventMessages);
        /// <summary>
        /// Same as the overload above, but the caller chooses whether delivery is asynchronous.
        /// </summary>
        bool NotifyHMIEventOccured(UiEventMessage[] eventMessages, bool asynchronousCall);

        /// <summary>
        /// Event raised by the presenter when a event from the DTM occurs
        /// </summary>
        event DtmEventOccuredEventHandler BusinessEventOccured;
        /// <summary>
        /// Uses the handler with the flag, so subscribers can tell asynchronous from synchronous
        /// delivery.
        /// </summary>
        event DtmEventOccuredSynchroEventHandler SynchroBusinessEventOccured;

        /// <summary>
        /// The HMIFramework uses this method to set a property 
        /// The presenter applies it or post it later, during update phase for example
        /// </summary>
        /// <param name="panelId"></param>
        /// <param name="propertyName"></param>
        /// <param name="propertyValue"></param>
        void ApplyProperty(string panelId, string propertyName, object propertyValue);

        void SetKernel(IKernel kernel);

        /// <summary>
        /// Get all functional properties of presenter
        /// </summary>
        /// <returns></returns>
        Dictionary<string, object> GetFunctionnalProperties();
    }
}
