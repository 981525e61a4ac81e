using System;
using System.Collections.Generic;
using Linker;
using UIMessagesLibrary;
using KernelInterfaces.Techno;
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.Common;
using UIMessagesLibrary.UISpecificMessages;

namespace GUILibraryInterfaces.UIPresenter
{

    /// <summary>
    /// Concrete presenter that stores functional properties, keeps client registrations under
    /// REGISTER_CLIENT# keys and notifies the display layer on every set.
    /// </summary>
    public class BusinessPresenterGeneric : BusinessPresenter
    {

        #region PRIVATE/PROTECTED ATTRIBUTES

        private readonly Dictionary<string, object> functionalProperties = new Dictionary<string, object>();

        #endregion

        #region PUBLIC ATRIBUTES
        #endregion

        #region PUBLIC METHODS

        #region PUBLIC OVERRIDES

        /// <summary>
        /// This presenter handles no requests; any call throws.
        /// </summary>
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            throw new NotSupportedException();
        }

        /// <summary>
        /// initialize the presnter created through the Gui Factory
        /// </summary>
        /// <param name="panelId">the panel id associated to the presenter</param>
        /// <returns>result of the operation</returns>
        public override bool InitializePresenter(string panelId)
        {
            this.panelId = panelId;

            return true;
        }
        /// <summary>
        /// release the internal variable or any ressource hold by the presenter used in HMI
        /// </summary>
        /// <returns>result of the operation </returns>
        public override bool ReleasePresenter()
        {
            return true;
        }

        /// <summary>
        /// propertyName must be non-null, since Contains is called on it first.
        /// </summary>
        public override void SetPropertyValue(string panelId, string propertyName, object propertyValue)
        {
            //case of an unregister client; remove the listed client
            if (propertyName.Contains("UNREGISTER_CLIENT#"))
            {
                //get the full name of the client registration
                string propertyNameToRemove = propertyName.Replace("UNREGISTER_CLIENT", "REGISTER_CLIENT");
                // An unregistration is matched by replacing the prefix, e.g. UNREGISTER_CLIENT#A
                // removes REGISTER_CLIENT#A; an unknown client is ignored.
                if (functionalProperties.ContainsKey(propertyNameToRemove))
                {
                    functionalProperties.Remove(propertyNameToRemove);
                }
            }
            else
            {
                if (!this.functionalProperties.ContainsKey(propertyName))
                    this.functionalProperties.Add(propertyName, propertyValue);
                else
                    this.functionalProperties[propertyName] = propertyValue;
            }
            // The notification is sent for registrations, unregistrations and plain values alike,
            // using the original property name.
            HMIEventMessage property = new HMIEventMessage(panelId, propertyName, propertyValue);
            NotifyHMIEventOccured(new UiEventMessage[] { property});
        }

        public override Dictionary<string, object> GetFunctionnalProperties()
        {
            return this.functionalProperties;
        }

        #endregion

        #endregion

        #region PROTECTED/PRIVATE METHODS
        /// <summary>
        /// objectId must be a string or null; any other type makes the cast throw.
        /// </summary>
        public override void NotificationLinkedDataHasChanged(object objectId, object newValue)
        {
            //The new value must be propagated to client
            NotificationLinkedPropertyChanged propertyChanged = new NotificationLinkedPropertyChanged(panelId);
            propertyChanged.PropertyName = (String)objectId;
            propertyChanged.PropertyValue = newValue;
            NotifyHMIEventOccured(new UiEventMessage[] { propertyChanged });
        }
        #endregion
    }
}
