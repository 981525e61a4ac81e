/*
 * Bridges the kernel's information provider and a CET frame: the frame registers itself through
 * SetFrameCallback, then reads local information with GetProperty and subscribes to changes, while
 * the kernel reads and subscribes to the frame's properties through the IRemoteInformationProvider
 * methods. Property ids crossing the boundary are either bare names or "domain::name", and the
 * domain part is added or stripped on each side. SetInformationProvider must be called before the
 * frame callback is set or any property is read or subscribed, since those paths call the provider
 * directly. Local subscribers are kept per property id and receive Event calls when
 * NotifyInformationChanged is raised.
 */
using System;
using System.Collections.Generic;
using ZallanexElectric.Cet.FrameDtm;
using KernelInterfaces.Architecture;
using KernelInterfaces.Techno;
using Jigfdt.Fdt100;
using CommonTools.IO;

namespace TechnologicalKernel.Information
{
    internal class InformationManager : FdtDtmInterfaceManager, ICetDtmCore, ICetPropertyServer, ICetEventable, IRemoteInformationProvider
    {
        /// <summary>
        /// Domain of frame-level properties; ids for this domain are always sent bare, without a
        /// "domain::" prefix.
        /// </summary>
        private const string CET_FRAME_INFORMATION_DOMAIN_NAME = "Cet.FrameDtm";
        private const string DOMAIN_ID_SEPARATOR = "::";
        private string zallanexDtmId;
        private string fdtDomainId;
        /// <summary>
        /// Holds the frame-reported domain id only when it was replaced by "FDT" in
        /// SetFrameCallback, so outgoing ids can still use it and incoming events from it can be
        /// mapped back to "FDT".
        /// </summary>
        private string fdtOldDomainId;
        private ICetFrame cetFrame;
        /// <summary>
        /// Property id, then subscriber target id, then the callback to notify; an inner map is
        /// removed once its last subscriber leaves.
        /// </summary>
        private Dictionary<string, IDictionary<string, ICetEventable>> propertySubscribers;
        private IInformationsProvider informationProvider;

        public InformationManager(IFdtContainer fdt, string systemTag, FdtDtmVersion fdtVersion, FilesManager filesManagerToUse)
            : base(fdt, systemTag, fdtVersion, filesManagerToUse)
        {
            // The base class leaves the converter unset, so each derived manager chooses its own;
            // this one handles the PropertyList format.
            this.fdtDtmDataConvertor = new InformationDataConvertor(filesManagerToUse, systemTag);
            this.propertySubscribers = new Dictionary<string, IDictionary<string, ICetEventable>>();
        }

        #region FdtDtm methods
        public override string ExecuteExternalService(string serviceId, string serviceArgs)
        {
            // Every call throws; this manager works only through the CET interfaces, not the
            // generic service path.
            throw new Exception("InformationManager : No service available for this manager.");
        }

        public override void OnEvent(string eventId, string eventArgs)
        {
            throw new Exception("InformationManager : No service available for this manager.");
        }
        #endregion

        #region ICetDtmCore methods
        public int SetFrameCallback(string DtmID, ICetFrame frameCallback)
        {
            int result;

            // A frame can be attached only once; while either the id or the callback is set, later
            // calls are refused without changing state.
            if (this.zallanexDtmId != null || this.cetFrame != null)
            {
                result = 6; // DtmError.CetErrorHostAlreadyPresent
            }
            else if (DtmID == null || frameCallback == null)
            {
                result = 7; // DtmError.CetErrorHostRequired
            }
            else
            {
                this.zallanexDtmId = DtmID;
                this.cetFrame = frameCallback;
                try
                {
                    // The out argument writes straight into the field, so it holds whatever the
                    // frame returned even if a later step throws.
                    frameCallback.GetProperty("fdtDomainId", out this.fdtDomainId);
                    if (this.fdtDomainId != null)
                    {
                        // This one reported id is kept aside and replaced by "FDT", so the
                        // provider only ever sees "FDT" as the domain name for it.
                        if ("SoMachine".Equals(this.fdtDomainId))
                        {
                            this.fdtOldDomainId = this.fdtDomainId;
                            this.fdtDomainId = "FDT";
                        }

                        // When the frame reports no domain id, "FDT" is registered instead, so one
                        // FDT-side domain is always announced alongside the frame domain.
                        this.informationProvider.NotifyDomainAdded(fdtDomainId);
                    }
                    else
                    {
                        this.informationProvider.NotifyDomainAdded("FDT");
                    }
                    this.informationProvider.NotifyDomainAdded(CET_FRAME_INFORMATION_DOMAIN_NAME);
                }
                catch (Exception)
                {
                    //No domain.
                }
                // Success is returned even when reading the domain id or notifying the provider
                // threw, because the catch block discards the exception and the callback stays
                // attached.
                result = 0;
            }
            return result;
        }

        public string GetDtmID()
        {
            return this.zallanexDtmId;
        }

        public ICetFrame GetCetFrame()
        {
            return this.cetFrame;
        }
        #endregion

        #region ICetPropertyServer methods
        public int GetProperty(string propID, out string value)
        {
            IList<string> properties = new List<string>();

            if (propID == null)
            {
                value = "";
                // A null id yields an empty string, while every other failure below sets value to
                // null.
                return 4; // CetErrorBadPropID
            }

            /**
             * This method accept a strict property id in the form : [DomainID]"::"[PropertyId]
             * Actually TKernel support only one domainId per FDT system, which is the local one
             * (locally to a system).
             * So even if the call ZallanexDTM -> FDTDTM is like this:
             * ZallanexDTM.GetProperty("FDT::PropertyName"), this method in TKernel, could also be written
             * Frame.GetProperty("PropertyName")
             * cause, TKernel is only managing one domain by definition.
             * So we have to remove the domainId part that could be sent by the FDTDTM.
             */
            string[] splitted = propID.Split(new string[] {DOMAIN_ID_SEPARATOR}, StringSplitOptions.RemoveEmptyEntries);
            string safePropertyId;
            // Split drops empty parts, so "FDT::Temp" gives two parts and "Temp" gives one;
            // "A::B::C" gives three and "::Temp" gives one, and in both those cases the whole id
            // is passed on unchanged.
            if (splitted.Length == 2)
            {
                safePropertyId = splitted[1];

                //are queries on the local domain.
                if (!DomainIsTheLocalOne(splitted[0]))
                {
                    value = null;
                    return 4; //CetErrorBadPropID
                }
            }
            else
            {
                safePropertyId = propID;
            }

            string returnValue;
            if (safePropertyId == "PropertyList")
            {
                // The provider's list string is wrapped in a one-item list so the converter can
                // turn it into the frame's PropertyList format.
                string informationListOnString = this.informationProvider.GetInformationList();

                properties.Add(informationListOnString);

                returnValue = fdtDtmDataConvertor.FromPS3ToFdtDtm(properties, InformationFormatId.PropertyList);
            }
            else
            {
                returnValue = this.informationProvider.GetInformation(safePropertyId);
            }

            int result;
            // An empty or null answer from the provider is treated as an unknown property.
            if (string.IsNullOrEmpty(returnValue))
            {
                value = null;
                result = 4;
            }
            else
            {
                value = returnValue;
                result = 0;
            }

            return result;
        }
        #endregion

        #region ICetEventable methods
        public int Subscribe(string targetID, string propID, ICetEventable target)
        {
            int result;
            try
            {
                // The provider decides whether the id can be watched; only on success is the
                // target recorded locally.
                bool success = this.informationProvider.SubscribeToInformationChange(propID);
                if (success)
                {
                    this.AddValueListToDictionnary(propID, targetID, target, this.propertySubscribers);

                    result = 0;
                }
                else
                {
                    result = 4; //CetErrorBadPropID
                }
            }
            catch (ArgumentException)
            {
                // Reached both for a null target or property id (ArgumentNullException derives
                // from ArgumentException) and when the same target already subscribed to this
                // property.
                result = 9; //CetErrorBadTarget
                CoreManager._ThrowError(1, "Unable to subscribe to this property.");
            }
            return result;
        }

        public int Unsubscribe(string targetID, string propID)
        {
            int result;

            try
            {
                bool success = this.informationProvider.UnsubscribeToInformationChange(propID);
                if (success)
                {
                    this.RemoveValueListFromDictionnary(propID, targetID, this.propertySubscribers);
                    result = 0;
                }
                else
                {
                    result = 4; //CetErrorBadPropID
                }
            }
            catch (KeyNotFoundException)
            {
                // Raised by RemoveValueListFromDictionnary when the property or the target id was
                // never registered.
                result = 5; // DtmError.CetErrorPropIDNotFound;
                CoreManager._ThrowError(1, "Unable to unsubscribe from this property.");
            }
            return result;
        }

        public int Event(string sourceID, string eventID, string value)
        {
            IList<string> properties = new List<string>();
            properties.Add(value);

            if (eventID == "PropertyList")
            {
                if (!string.IsNullOrEmpty(fdtOldDomainId) && fdtOldDomainId.Equals(sourceID))
                {
                    // Events from the replaced domain are reported to the provider under "FDT",
                    // matching the name given in SetFrameCallback.
                    sourceID = "FDT";
                }
                string updatedProperties = fdtDtmDataConvertor.FromFdtDtmToPS3(properties, InformationFormatId.PropertyList);
                this.informationProvider.NotifyRemoteInformationListChanged(sourceID, updatedProperties);
            }
            else
            {
                // The prefix is stripped using the original source id before any remapping, so for
                // source "Dev1" the event "Dev1::Temp" becomes "Temp", while "Other::Temp" is
                // passed on unchanged.
                string safePrefix = sourceID + DOMAIN_ID_SEPARATOR;
                if (eventID.StartsWith(safePrefix))
                {
                    eventID = eventID.Remove(0, safePrefix.Length);
                }

                if(!string.IsNullOrEmpty(fdtOldDomainId) && fdtOldDomainId.Equals(sourceID))
                {
                    sourceID = "FDT";
                }


                this.informationProvider.NotifyARemoteInformationChanged(eventID, value, sourceID);
            }
            // Always reports success; failures from the provider or converter surface as
            // exceptions instead.
            return 0;
        }
        #endregion

        private bool DomainIsFdt(string domainId)
        {
            return domainId == this.fdtDomainId;
        }

        private bool DomainIsTheLocalOne(string domainId)
        {
            return domainId == this.zallanexDtmId;
        }

        public void SetInformationProvider(KernelInterfaces.Architecture.IInformationsProvider informationProvider)
        {
            this.informationProvider = informationProvider;
        }

        public string GetFdtDomainId()
        {
            return this.fdtDomainId;
        }

        /// <summary>
        /// Adds the value under the primary then secondary key, creating the inner map when the
        /// primary key is absent or maps to null; a repeated secondary key throws ArgumentException
        /// rather than overwriting.
        /// </summary>
        private void AddValueListToDictionnary<Key1, Key2, Value>(Key1 primaryKey, 
                                                                    Key2 secundaryKey, 
                                                                    Value valueToAdd,
                                                                    IDictionary<Key1, IDictionary<Key2, Value>> dictionary)
        {
            if(dictionary == null || primaryKey == null || secundaryKey == null)
            {
                throw new ArgumentNullException("One of the argument is null.");
            }

            if (dictionary.ContainsKey(primaryKey))
            {
                IDictionary<Key2, Value> valueList = dictionary[primaryKey];
                if (valueList == null)
                {
                    valueList = new Dictionary<Key2, Value>();
                    valueList.Add(secundaryKey, valueToAdd);
                    dictionary[primaryKey] = valueList;
                }
                else
                {
                    if (valueList.ContainsKey(secundaryKey))
                    {
                        throw new ArgumentException("The secundary key '" + secundaryKey + "' is allready present in the dictionary.");
                    }
                    else
                    {
                        valueList.Add(secundaryKey, valueToAdd);
                    }
                }
            }
            else
            {
                IDictionary<Key2, Value> valueList = new Dictionary<Key2, Value>();
                valueList.Add(secundaryKey, valueToAdd);
                dictionary[primaryKey] = valueList;
            }
        }

        /// <summary>
        /// Removes the secondary key and then drops the inner map when it becomes empty, so
        /// propertySubscribers holds no empty lists; a missing primary or secondary key throws
        /// KeyNotFoundException.
        /// </summary>
        private void RemoveValueListFromDictionnary<Key1, Key2, Value>(Key1 primaryKey,
                                                                        Key2 secundaryKey,
                                                                        IDictionary<Key1, IDictionary<Key2, Value>> dictionary)
        {
            if(!dictionary.ContainsKey(primaryKey))
            {
                throw new KeyNotFoundException("Unable to find the primary key is the dictionary.");
            }

            IDictionary<Key2, Value> collection = dictionary[primaryKey];
            if(!collection.ContainsKey(secundaryKey))
            {
                throw new KeyNotFoundException("Unable to find the secundary key in the dictionary.");
            }
            else
            {
                collection.Remove(secundaryKey);
                if(collection.Count == 0)
                {
                    dictionary.Remove(primaryKey);
                }
            }
        }

        public string GetRemoteInformation(string domainId, string infoId)
        {
            string requestedId;
            // With the remapped domain set, the frame is asked with its own reported id, e.g.
            // "X::Temp" for domain "FDT" and info "Temp" when X was the reported id; this builds
            // the same id as GetSafePropertyName.
            if(domainId != CET_FRAME_INFORMATION_DOMAIN_NAME  && !string.IsNullOrEmpty(this.fdtOldDomainId))
            {
                requestedId = this.fdtOldDomainId + DOMAIN_ID_SEPARATOR + infoId;
            }
            else if(domainId != CET_FRAME_INFORMATION_DOMAIN_NAME && !string.IsNullOrEmpty(this.fdtDomainId))
            {
                requestedId = domainId + DOMAIN_ID_SEPARATOR + infoId;
            }
            else
            {
                requestedId = infoId;
            }

            string value = null;
            if (this.cetFrame != null)
            {
                // If the prefixed id is refused, the bare id is tried; any non-zero status after
                // both attempts yields null, as does having no frame attached.
                int notFound = this.cetFrame.GetProperty(requestedId, out value);
                if (notFound != 0)
                {
                    notFound = this.cetFrame.GetProperty(infoId, out value);
                }

                if (notFound != 0)
                {
                    value = null;
                }
            }
            return value;
        }

        public string GetRemoteInformationList(string domainId)
        {
            string result = null;

            if (this.cetFrame != null)
            {
                // The prefixed list id is tried first and the bare "PropertyList" second; the
                // result is converted from the frame format and stays null when both fail or no
                // frame is attached.
                string safePropId = GetSafePropertyName(domainId, "PropertyList");
                string propertyList;
                int notFound = this.cetFrame.GetProperty(safePropId, out propertyList);

                if (notFound != 0)
                {
                    notFound = this.cetFrame.GetProperty("PropertyList", out propertyList);
                }

                if (notFound == 0)
                {
                    IList<String> properties = new List<String>();
                    properties.Add(propertyList);
                    result = fdtDtmDataConvertor.FromFdtDtmToPS3(properties, InformationFormatId.PropertyList);
                }
            }
            return result;
        }

        private string GetSafePropertyName(string domainId, string propertyName)
        {
            string safeDomainName;
            // Bare names are used for the frame domain and when no FDT domain id is known;
            // otherwise the remapped original id takes priority over the caller's domain id.
            if (string.IsNullOrEmpty(this.fdtDomainId) || CET_FRAME_INFORMATION_DOMAIN_NAME.Equals(domainId))
            {
                safeDomainName = propertyName;
            }
            else if(!string.IsNullOrEmpty(this.fdtOldDomainId))
            {
                safeDomainName = this.fdtOldDomainId + DOMAIN_ID_SEPARATOR + propertyName;
            }
            else
            {
                safeDomainName = domainId + DOMAIN_ID_SEPARATOR + propertyName;
            }
            return safeDomainName;
        }

        public void NotifyInformationChanged(string infoId, string newValue)
        {
            // Only properties with a registered subscriber are forwarded; each subscriber receives
            // the DTM id as the event source.
            if (this.propertySubscribers.ContainsKey(infoId))
            {
                IDictionary<string, ICetEventable> subscribers = this.propertySubscribers[infoId];

                if(subscribers != null)
                {
                    foreach(ICetEventable ieventable in subscribers.Values)
                    {
                        ieventable.Event(this.zallanexDtmId, infoId, newValue);
                    }
                }
            }
        }

        public void NotifyInformationListChanged(string newValue)
        {
            IList<string> properties = new List<string>();

            properties.Add(newValue);
            // The list is converted before checking the frame, so the conversion runs even when no
            // frame is attached.
            string updatedProperties = fdtDtmDataConvertor.FromPS3ToFdtDtm(properties, InformationFormatId.PropertyList);
            if (this.cetFrame != null)
            {
                cetFrame.Event(this.zallanexDtmId, "PropertyList", updatedProperties);
            }
        }

        public bool SubscribeToRemoteInformationChange(string domainId, string infoId)
        {
            bool success = false;
            if (this.cetFrame != null)
            {
                string safeDomainName = GetSafePropertyName(domainId, infoId);
                // This manager registers itself as the target, so the frame's change notifications
                // come back through Event.
                int result = this.cetFrame.Subscribe(this.zallanexDtmId, safeDomainName, this);
                success = (result == 0);
            }
            return success;
        }

        public bool UnsubscribeToRemoteInformationChange(string domainId, string infoId)
        {
            bool success = false;
            if (this.cetFrame != null)
            {
                string safeDomainName = GetSafePropertyName(domainId, infoId);
                int result = this.cetFrame.Unsubscribe(this.zallanexDtmId, safeDomainName);
                success = (result == 0);
            }
            return success;
        }
    }
}
