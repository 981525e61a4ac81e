/*
 * Base presenter that turns property changes into UI event messages and raises them to subscribers
 * of two events, one plain and one that carries an asynchronous flag. SetKernel must run first: it
 * builds the linker with this presenter as owner, and RegisterLink relies on that linker.
 * SetPropertyValue wraps a name and value in a NotificationLinkedPropertyChanged for the panel and
 * raises it through NotifyHMIEventOccured, which reports a handler failure as false instead of
 * throwing. Unload releases the linker and clears the attribute dictionary, and most property
 * queries here return defaults that subclasses override.
 */
using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using Linker;
using UIMessagesLibrary;
using KernelInterfaces.Techno;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.Common;

namespace GUILibraryInterfaces.UIPresenter
{

    public abstract class BusinessPresenter : IBusinessPresenter, Linker.ILinkerOwner, IWidgetPresenter
    {
        #region PRIVATE/PROTECTED ATTRIBUTES
        /// <summary>
        /// Null until SetKernel runs and again after Unload; RegisterLink uses it without a null
        /// check.
        /// </summary>
        private Linker.ILinker linker = null;
        protected IKernel kernel = null;

        protected string panelId = null;


        /// <summary>
        /// GetAttributesPropertiesList hands this out by reference, so callers share this instance;
        /// Unload empties it but never replaces it.
        /// </summary>
        private readonly Dictionary<String, PropertyModel> propertiesList = new Dictionary<String, PropertyModel>();

        #endregion
        #region PUBLIC ATTRIBUTES
        #endregion

        #region CONSTRUCTORS/DESTRUCTORS
        #endregion

        #region PUBLIC EVENTS

        /// <summary>
        /// Delegate fields behind the custom event accessors; NonSerialized leaves subscribers out
        /// when the presenter is serialized.
        /// </summary>
        [NonSerialized]
        private DtmEventOccuredEventHandler mBusinessEventOccured = null;
        [NonSerialized]
        private DtmEventOccuredSynchroEventHandler mSynchroBusinessEventOccured = null;

        public event DtmEventOccuredEventHandler BusinessEventOccured
        {
            // Synchronized makes each accessor lock the instance, so concurrent subscribes and
            // unsubscribes cannot lose a handler while Delegate.Combine or Remove rebuilds the
            // list.
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { mBusinessEventOccured = (DtmEventOccuredEventHandler)System.Delegate.Combine(mBusinessEventOccured, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { mBusinessEventOccured = (DtmEventOccuredEventHandler)System.Delegate.Remove(mBusinessEventOccured, value); }
        }

        public event DtmEventOccuredSynchroEventHandler SynchroBusinessEventOccured
        {
            [MethodImpl(MethodImplOptions.Synchronized)]
            add { mSynchroBusinessEventOccured = (DtmEventOccuredSynchroEventHandler)System.Delegate.Combine(mSynchroBusinessEventOccured, value); }
            [MethodImpl(MethodImplOptions.Synchronized)]
            remove { mSynchroBusinessEventOccured = (DtmEventOccuredSynchroEventHandler)System.Delegate.Remove(mSynchroBusinessEventOccured, value); }
        }


        #endregion

        #region PUBLIC METHODS

        #region PUBLIC VIRTUALS
        /// <summary>
        /// Each call builds a new Linker with this presenter as owner, then stores the kernel that
        /// the Kernel property returns.
        /// </summary>
        public virtual void SetKernel(IKernel kernel)
        {
            this.linker = new Linker.Linker(this, kernel);
            this.kernel = kernel;
        }

        /// <summary>
        /// Raises the plain event; an exception from any handler is caught and becomes a false
        /// result, and with no subscribers the result stays true.
        /// </summary>
        public bool NotifyHMIEventOccured(params UiEventMessage[] eventMessages)
        {
            bool res = true;
            try
            {
                if (mBusinessEventOccured != null)
                    mBusinessEventOccured(eventMessages);
            }
            catch (Exception)
            {
                res = false;
            }
            return res;
        }

        /// <summary>
        /// Same contract as the params overload, but it raises SynchroBusinessEventOccured and
        /// passes asynchronousCall to the handlers unchanged.
        /// </summary>
        public bool NotifyHMIEventOccured(UiEventMessage[] eventMessages, bool asynchronousCall)
        {
            bool res = true;
            try
            {
                if (mSynchroBusinessEventOccured != null)
                    mSynchroBusinessEventOccured(eventMessages, asynchronousCall);
            }
            catch (Exception)
            {
                res = false;
            }
            return res;
        }

        public virtual Dictionary<string, object> GetFunctionnalProperties()
        {
            return null;
        }

        /// <summary>
        /// Goes through the virtual SetPropertyValue, so a subclass override decides what applying
        /// a property does.
        /// </summary>
        public virtual void ApplyProperty(string panelId, string propertyName, object propertyValue)
        {
            SetPropertyValue(panelId, propertyName, propertyValue);
        }
        /// <summary>
        /// define the property which will be processed by the widget
        /// </summary>
        /// <param name="panelId">the panel id</param>
        /// <param name="propertyName">the name of the property</param>
        /// <param name="propertyValue">the value of the property</param>
        public virtual void SetPropertyValue(string panelId, string propertyName, object propertyValue)
        {
            // The message is addressed by the panelId argument rather than the presenter's own
            // PanelId, and the result of NotifyHMIEventOccured is discarded.
            UIMessagesLibrary.UISpecificMessages.NotificationLinkedPropertyChanged property = new UIMessagesLibrary.UISpecificMessages.NotificationLinkedPropertyChanged(panelId);
            property.PropertyName = propertyName;
            property.PropertyValue = propertyValue;
            this.NotifyHMIEventOccured(new UiEventMessage[] { property });
        }

        /// <summary>
        /// Reading is not supported at this level; FunctionalBusinessPresenter overrides this with
        /// a dictionary lookup.
        /// </summary>
        public virtual object GetPropertyValue(string propertyName)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// give Hmi attributes
        /// </summary>
        /// <returns>Hmi attributes</returns>
        public Dictionary<string, PropertyModel> GetAttributesPropertiesList()
        {
            return this.propertiesList;
        }

        public virtual bool IsPropertySupported(string propertyName)
        {
            return false;
        }

        public virtual bool UpdatePropertyValue(string propertyName, object propertyValue)
        {
            return false;
        }

        public virtual Dictionary<string, object> GetPropertiesValues()
        {
            return null;
        }

        /// <summary>
        /// The linker gets its own Unload call before the reference is cleared; the null check lets
        /// this run before SetKernel or a second time.
        /// </summary>
        public virtual void Unload()
        {
            if (this.linker != null)
                this.linker.Unload();

            this.propertiesList.Clear();
            this.linker = null;
        }

        #endregion

        #region PUBLIC ABSTRACTS
        public abstract UiResponseMessage TreatCurrentRequest(UiRequestMessage request);
        public abstract bool InitializePresenter(string panelId);
        public abstract bool ReleasePresenter();
        #endregion
        #endregion

        #region PROTECTED/PRIVATE METHODS

        #region PROPERTIES
        /// <summary>
        /// Kernel given by SetKernel
        /// </summary>
        public IKernel Kernel
        {
            get { return kernel; }
        }

        /// <summary>
        /// Id of the panel the presenter serves
        /// </summary>
        public string PanelId
        {
            get { return panelId; }
        }

        /// <summary>
        /// Links an object to an attribute path ("pmId|MDL#...|ATB#..."); its changes come back
        /// through NotificationLinkedDataHasChanged. SetKernel must have been called.
        /// </summary>
        public void RegisterLink(object objectId, string attributePath)
        {
            linker.RegisterLink(objectId, attributePath);
        }

        public void UnRegisterLink(object objectId)
        {
            if (linker != null)
                linker.UnRegisterLink(objectId);
        }

        /// <summary>
        /// Lets subclasses read or replace the linker; Unload, RegisterLink and UnRegisterLink all
        /// act on whatever instance is set here.
        /// </summary>
        protected ILinker Linker
        {
            get
            {
                return linker;
            }
            set
            {
                linker = value;
            }
        }
        #endregion

        /// <summary>
        /// Empty by default, so linked changes are ignored unless a subclass overrides this;
        /// BusinessPresenterGeneric forwards them as NotificationLinkedPropertyChanged events.
        /// </summary>
        public virtual void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
        }
        #endregion
    }
}
