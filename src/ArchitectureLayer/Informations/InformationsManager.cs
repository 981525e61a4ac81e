/*
 * Keeps the local domain's registered and public informations and routes change notifications to
 * local subscribers, to remote domains through an IRemoteInformationProvider, and to
 * kernel.ModulesManager. The central state is two InformationsData sets: workingData always takes
 * writes, and backupData is a snapshot taken when notifications are blocked. currentTKData selects
 * which set the getters and public subscription counters read. AllowNotifications(false) takes the
 * snapshot and points reads at it; the matching AllowNotifications(true) diffs working against
 * snapshot and sends one batch of notifications for everything that changed. Every public entry
 * point locks on the instance, and Initialize must run before any method that reads currentTKData.
 */
using System;
using System.Collections.Generic;
using System.Xml;

using KernelInterfaces.Techno;
using ArchitectureLayer.Architecture;

using KernelInterfaces.Architecture;
using ArchitectureLayer.Architecture.ElementsProvider;

namespace ArchitectureLayer.Informations
{
    /// <summary>
    /// Internal implementation for Individual's {@link IInformationsManager}
    /// </summary>
    internal class InformationsManager
        : IInformationsManager, IInformationsProvider, IAccessible
    {
        /// <summary>
        /// XML names shared by BuildInformationListDocument (writer) and BuildInformationList
        /// (reader), so both sides agree on the list format.
        /// </summary>
        private const string _INFORMATIONLIST_ELEMENT_NAME = "InformationList";
        private const string _INFORMATION_ELEMENT_NAME = "Information";
        private const string _INFORMATION_INFORMATIONID_ATTRIBUTE_NAME = "id";


        /// <summary>
        /// Supplies the local DomainId and the ModulesManager that receives list and domain
        /// notifications; set to null by Release, so no notifying call may follow Release.
        /// </summary>
        private IKernel kernel;
        private IRemoteInformationProvider remoteInformationProvider;

        /// <summary>
        /// Last known information ids of each connected remote domain, keyed by domain id; filled
        /// by NotifyDomainAdded and diffed in NotifyRemoteInformationListChanged.
        /// </summary>
        private readonly Dictionary<string, List<string>> remoteInformationsList =
            new Dictionary<string, List<string>>();

        /// <summary>
        /// workingData always receives registrations and subscriptions; backupData holds the
        /// snapshot taken when a block begins; currentTKData is workingData when unblocked and
        /// backupData while blocked, and stays null until Initialize.
        /// </summary>
        private readonly InformationsData workingData = new InformationsData();
        private readonly InformationsData backupData = new InformationsData();
        private InformationsData currentTKData;

        /// <summary>
        /// Starts blocked with a count of zero, so nothing is notified for the local domain until
        /// the first AllowNotifications(true), which finds the count at zero and lifts this initial
        /// block.
        /// </summary>
        private volatile bool notificationsAreBlocked = true;
        private volatile int notificationBlocksCount = 0;

        /// <summary>
        /// Constructs a new InformationsManager.
        /// </summary>
        /// <param name="kernelInstance">Kernel instance of this DTK</param>
        /// <param name="externalInformationProvider">Object that provides
        /// the IInformationsManager interfaces of other individuals.</param>
        public InformationsManager(IKernel kernelInstance,
                                   IRemoteInformationProvider externalInformationProvider)
        {
            kernel = kernelInstance;
            remoteInformationProvider = externalInformationProvider;
        }

        /// <summary>
        /// Initialises the Manager {@link IInformationsManager}.
        /// </summary>
        public void Initialize()
        {
            // Only points reads at workingData; it does not lift the initial notification block.
            currentTKData = workingData;
        }

        /// <summary>
        /// Drops the kernel and provider references and empties both data sets; afterwards
        /// currentTKData is null, so any getter would fail.
        /// </summary>
        public void Release()
        {
            kernel = null;
            workingData.Clear();
            backupData.Clear();
            currentTKData = null;
            remoteInformationProvider = null;
        }


        /// <summary>
        /// Compares the difference between the current workingData chained list of informations
        /// and the backup chained list of informations
        /// </summary>
        /// <param name="currentList">Object that provides the currently defined List</param>
        /// <param name="backupList">Object that provides the last backed up List</param>
        /// <param name="addedInformations">Object that contains
        /// the list of Informations added since the backup</param>
        /// <param name="removedInformations">Object that contains
        /// the list of Informations removed since the backup</param>
        /// <param name="changedValues">Object that contains
        /// the list of new Values for the changed Informations</param>
        private void CompareCurrentListToBackupList(IDictionary<string, Information> currentList,
            IDictionary<string, Information> backupList,
            ICollection<string> addedInformations, ICollection<string> removedInformations,
            IDictionary<string, string> changedValues)
        {
            // First pass walks the backup: an id missing from the current list is removed, and an
            // id present in both with a different Value is recorded with its current value.
            // Example: backup {a:"1", b:"2"} and current {a:"3", c:"4"} give removed [b] and
            // changed {a:"3"}.
            foreach (Information backupInfo in backupList.Values)
            {
                string infoId = backupInfo.Id;
                if (!currentList.ContainsKey(infoId))
                {
                    removedInformations.Add(infoId);
                }
                else
                {
                    string backupValue = backupInfo.Value;
                    string currentValue = currentList[infoId].Value;
                    if (!backupValue.Equals(currentValue))
                        changedValues.Add(infoId, currentValue);
                }
            }
            // Second pass finds ids only in the current list; with the example above, added is
            // [c].
            foreach (Information currentInfo in currentList.Values)
            {
                string infoId = currentInfo.Id;
                if (!backupList.ContainsKey(infoId))
                {
                    addedInformations.Add(infoId);
                }
            }
        }


        /// <summary>
        /// Rebuilds the snapshot from scratch: informations are wrapped in BackupInformation under
        /// the same ids, subscription counts are copied by value, and local subscriber maps are
        /// rebuilt level by level.
        /// </summary>
        private void BackupData()
        {
            backupData.Clear();

            BackupInformation backupInformation;
            // Backup public informations
            foreach (Information publicInfo in workingData.publicInformations.Values)
            {
                backupInformation = new BackupInformation(publicInfo);
                backupData.publicInformations.Add(backupInformation.Id, backupInformation);
            }
            // Backup registered informations
            foreach (Information registeredInfo in workingData.registeredInformations.Values)
            {
                backupInformation = new BackupInformation(registeredInfo);
                backupData.registeredInformations.Add(backupInformation.Id, backupInformation);
            }
            // Backup public subscriptions
            foreach (KeyValuePair<string, long> subscription in workingData.publicSubscriptions)
            {
                backupData.publicSubscriptions.Add(subscription.Key, subscription.Value);
            }
            // Backup local subscribers
            foreach (KeyValuePair<string, Dictionary<string, List<IInformationSubscriber>>>
                fullKey in workingData.localSubscribers)
            {
                // New inner dictionaries and new lists are built so that later subscribe or
                // unsubscribe calls on workingData do not change the snapshot's subscriber lists.
                string remoteId = fullKey.Key;
                Dictionary<string, List<IInformationSubscriber>> subKeys =
                    new Dictionary<string, List<IInformationSubscriber>>();
                backupData.localSubscribers.Add(remoteId, subKeys);
                foreach (KeyValuePair<string, List<IInformationSubscriber>>
                    subKey in fullKey.Value)
                {
                    string infoId = subKey.Key;
                    List<IInformationSubscriber> subscribers =
                        new List<IInformationSubscriber>(subKey.Value);
                    subKeys.Add(infoId, subscribers);
                }
            }
        }

        /// <summary>
        /// Copies counts back only for ids still present in workingData. Subscriptions made while
        /// blocked went to backupData through currentTKData, so this carries them into working
        /// data, while ids unregistered during the block are not added back.
        /// </summary>
        private void RestoreData()
        {
            foreach (KeyValuePair<string, long> subscription in backupData.publicSubscriptions)
            {
                if (workingData.publicSubscriptions.ContainsKey(subscription.Key))
                {
                    workingData.publicSubscriptions[subscription.Key] = subscription.Value;
                }
            }
        }

        private void NotifyDomainInformationChanged(string domainId, string infoId, string newValue)
        {
            // While blocked, changes of the local domain are dropped because
            // AllowNotifications(true) resends them from the diff; changes of remote domains are
            // always delivered.
            if ( notificationsAreBlocked && domainId.Equals(kernel.DomainId) )
            {
                return;
            }
            // Only subscribers listed in workingData for this exact domain and info pair are
            // called, in the order they subscribed.
            if (workingData.localSubscribers.ContainsKey(domainId))
            {
                Dictionary<string, List<IInformationSubscriber>> subscribersList =
                    workingData.localSubscribers[domainId];
                if (subscribersList.ContainsKey(infoId))
                {
                    List<IInformationSubscriber> subscribers = subscribersList[infoId];
                    foreach (IInformationSubscriber subscriber in subscribers)
                    {
                        subscriber.NotifyDomainInformationChanged(domainId, infoId, newValue);
                    }
                }
            }
        }

        private void NotifyPublicInformationChanged(string infoId, string newValue)
        {
            // Sends nothing while blocked or when nobody subscribed; a count of zero, which
            // RegisterInformation sets, means no remote subscriber wants this value.
            if (!notificationsAreBlocked && workingData.publicSubscriptions.ContainsKey(infoId))
            {
                long numberOfSubscribers = workingData.publicSubscriptions[infoId];
                if (numberOfSubscribers >= 1)
                {
                    remoteInformationProvider.NotifyInformationChanged(infoId, newValue);
                }
            }
        }

        /// <summary>
        /// Local list changes are dropped while blocked and rebuilt by AllowNotifications(true).
        /// Otherwise subscribers of removed ids are removed from both data sets before the modules
        /// are told, so no subscriber is later called for an id that no longer exists.
        /// </summary>
        private void NotifyDomainInformationsListChanged(string domainId,
            List<string> addedInformations, List<string> removedInformations)
        {
            // Don't notify the kernel manager if we are building it up.
            if (notificationsAreBlocked && domainId.Equals(kernel.DomainId))
            {
                return;
            }
            // Clean subscribers from removed informations            
            workingData.RemoveInformationsFromSubscribers(domainId, removedInformations);
            // Kept in step with workingData so that a later RestoreData or snapshot read does not
            // bring back subscriber entries for removed ids.
            backupData.RemoveInformationsFromSubscribers(domainId, removedInformations);

            // Notify other elements            
            kernel.ModulesManager.NotifyDomainInformationsListChanged(domainId,
                addedInformations, removedInformations);
        }

        /// <summary>
        /// Sends the full current public id list, not a delta, to the remote side, and only when
        /// not blocked.
        /// </summary>
        private void NotifyPublicInformationsListChanged()
        {
            if (!notificationsAreBlocked)
            {
                XmlDocument informationListDocument =
                    BuildInformationListDocument(workingData.publicInformations.Keys);
                remoteInformationProvider.NotifyInformationListChanged(
                    informationListDocument.InnerXml);
            }
        }

        /// <summary>
        /// Parses a list produced by BuildInformationListDocument and appends each Information
        /// element's id attribute to the collection. Text that fails to parse adds nothing and
        /// raises no error.
        /// </summary>
        private void BuildInformationList(string newInfoList, ICollection<string> informations)
        {
            XmlDocument doc = new XmlDocument();
            // Any parse exception is swallowed and treated as an empty list.
            try
            {
                doc.InnerXml = newInfoList;
            }
            catch (Exception)
            {
                doc = null;
            }
            if (doc != null)
            {
                XmlNodeList informationsListNodes = doc.GetElementsByTagName(
                    _INFORMATIONLIST_ELEMENT_NAME);
                // Only the first InformationList element is read; GetElementsByTagName matches
                // Information elements at any depth below it.
                if (informationsListNodes.Count > 0)
                {
                    XmlElement informationListElement = informationsListNodes[0] as XmlElement;
                    XmlNodeList informationsElements = informationListElement.GetElementsByTagName(
                        _INFORMATION_ELEMENT_NAME);
                    foreach (XmlElement informationElement in informationsElements)
                    {
                        string infoId = informationElement.GetAttribute(
                            _INFORMATION_INFORMATIONID_ATTRIBUTE_NAME);
                        informations.Add(infoId);
                    }
                }
            }
        }

        /// <summary>
        /// Builds an InformationList root with one Information element per id. Example: ids [a, b]
        /// give an InformationList holding two Information elements whose id attributes are a and
        /// b.
        /// </summary>
        private XmlDocument BuildInformationListDocument(IEnumerable<string> informationsToList)
        {
            XmlDocument doc = new XmlDocument();

            XmlElement informationsListElement =
                doc.CreateElement(_INFORMATIONLIST_ELEMENT_NAME);
            doc.AppendChild(informationsListElement);

            XmlElement informationElement;
            foreach (string informationId in informationsToList)
            {
                informationElement =
                    doc.CreateElement(_INFORMATION_ELEMENT_NAME);
                informationElement.SetAttribute
                    (_INFORMATION_INFORMATIONID_ATTRIBUTE_NAME, informationId);
                informationsListElement.AppendChild(informationElement);
            }

            return doc;
        }

        /// <summary>
        /// Internal callbacks that catches the Information changes events
        /// of Domain Informations
        /// </summary>
        /// <param name="infoId">Id of the changed Information</param>
        /// <param name="newValue">New value of the Information</param>
        protected void DomainInformation_InformationChanged(string infoId,
            string newValue)
        {
            // Raised by each registered Information. It goes to local subscribers of this domain
            // and, if public and subscribed, to remote domains; both calls return early while
            // blocked.
            lock (this)
            {
                NotifyDomainInformationChanged(kernel.DomainId, infoId, newValue);
                NotifyPublicInformationChanged(infoId, newValue);
            }
        }

        /// <summary>
        /// Returns the value of public Information.
        /// </summary>
        /// <param name="infoId">ID of the Information</param>
        /// <returns>Value of the Information</returns>
        public string GetInformation(string infoId)
        {
            // An unknown or non-public id returns this initial value; while blocked the value
            // comes from the snapshot.
            string value = "";
            lock (this)
            {
                if (currentTKData.publicInformations.ContainsKey(infoId))
                {
                    value = currentTKData.publicInformations[infoId].Value;
                }
            }
            return value;
        }

        /// <summary>
        /// Returns the list of public Informations
        /// </summary>
        /// <returns></returns>
        public string GetInformationList()
        {
            // Lists the public ids of currentTKData, so during a block callers see the list as it
            // was when the block began.
            string informationList;
            lock (this)
            {
                informationList = BuildInformationListDocument(
                    currentTKData.publicInformations.Keys).InnerXml;
            }
            return informationList;
        }


        /// <summary>
        /// Method called to notify locally a call that came from the network of an information with a certain Domain ID
        /// </summary>
        /// <param name="infoId">ID of the changed Information</param>
        /// <param name="newValue">New value of the Information</param>
        /// <param name="domainId">ID of the Domain the information changed from</param>
        public void NotifyARemoteInformationChanged(string infoId, string newValue, string domainId)
        {
            // No blocking applies, because domainId is a remote domain here;
            // NotifyDomainInformationChanged only suppresses the local domain.
            lock (this)
            {
                NotifyDomainInformationChanged(domainId, infoId, newValue);
            }
        }

        /// <summary>
        /// Method called to notify the kernels that the list of informations on another domain has changed.
        /// </summary>
        /// <param name="domainId"></param>
        /// <param name="newInfoList"></param>
        public void NotifyRemoteInformationListChanged(string domainId, string newInfoList)
        {
            // Diffs the new remote list against the stored one. Example: stored [a, b] and new [b,
            // c] give added [c] and removed [a]; the stored list becomes [b, c], and the modules
            // are notified only when either difference is non-empty.
            lock (this)
            {
                List<string> newInformations = new List<string>();
                BuildInformationList(newInfoList, newInformations);

                // Expects NotifyDomainAdded to have run for this domain first; the dictionary
                // indexer throws KeyNotFoundException for a domain that was never added.
                List<string> oldInformations = remoteInformationsList[domainId];
                List<string> addedInformations = new List<string>(newInformations);
                List<string> removedInformations = new List<string>(oldInformations);
                foreach (string infoId in newInformations)
                {
                    removedInformations.Remove(infoId);
                }
                foreach (string infoId in oldInformations)
                {
                    addedInformations.Remove(infoId);
                }
                // The stored list is replaced before notifying, so later diffs start from this
                // list.
                remoteInformationsList[domainId] = newInformations;

                if (addedInformations.Count > 0 || removedInformations.Count > 0)
                {
                    NotifyDomainInformationsListChanged(domainId,
                    addedInformations, removedInformations);
                }
            }
        }

        /// <summary>
        /// Notifies that we remotely connected to the domain which ID is given as a parameter.
        /// </summary>
        /// <param name="remoteDomainId">ID of the remote domain</param>
        public void NotifyDomainAdded(string remoteDomainId)
        {
            // Fetches and stores the remote domain's full list, replacing any earlier entry, then
            // passes the same list to the modules.
            lock (this)
            {
                // Initialize list of informations
                string informationList =
                    remoteInformationProvider.GetRemoteInformationList(remoteDomainId);
                List<string> informations = new List<string>();
                BuildInformationList(informationList, informations);
                remoteInformationsList[remoteDomainId] = informations;
                kernel.ModulesManager.NotifyDomainAdded(remoteDomainId, informations);
            }
        }

        /// <summary>
        /// Notifies that a remote domain is no longer connected to this kernel.
        /// </summary>
        /// <param name="remoteDomainId">ID of the domain</param>
        public void NotifyDomainRemoved(string remoteDomainId)
        {
            // Drops every local subscription to the domain in both data sets and forgets its
            // stored list before telling the modules, so no further remote change is routed to old
            // subscribers.
            lock (this)
            {
                // Remove Informations and subscribers of this domain
                workingData.RemoveInformationsBelongingToDomainFromSubscribers(remoteDomainId);
                backupData.RemoveInformationsBelongingToDomainFromSubscribers(remoteDomainId);
                if (remoteInformationsList.ContainsKey(remoteDomainId))
                {
                    remoteInformationsList.Remove(remoteDomainId);
                }
                // Notify other elements
                kernel.ModulesManager.NotifyDomainRemoved(remoteDomainId);
            }
        }

        /// <summary>
        /// Called by the Architecture Element that wants to subscribe to the value changed notification of a public information.<para />
        /// By default we subscribe to all the value changes of a public informations, so we don't actually have to look at
        /// the domain ID at this time.
        /// </summary>
        public bool SubscribeToInformationChange(string infoId)
        {
            // Returns false for an id that is not public; otherwise increments its count. While
            // blocked this changes the snapshot's count, which RestoreData later copies into
            // workingData.
            lock (this)
            {
                // Subscribe to a public information
                if (currentTKData.publicSubscriptions.ContainsKey(infoId))
                {
                    currentTKData.publicSubscriptions[infoId]++;
                    return true;
                }
                return false;
            }
        }

        /// <summary>
        /// Called by the Architecture Element that wants to unsubscribe to the value changed notification of a public information.
        /// </summary>
        public bool UnsubscribeToInformationChange(string infoId)
        {
            // Never lets a count drop below zero; returns false when the id is unknown or already
            // at zero.
            var ok = false;
            lock (this)
            {
                // Unsubscribe to a public information
                if (currentTKData.publicSubscriptions.ContainsKey(infoId) &&
                    currentTKData.publicSubscriptions[infoId] >= 1)
                {
                    currentTKData.publicSubscriptions[infoId]--;
                    ok = true;
                }
            }
            return ok;
        }

        /// <summary>
        /// Blocks nest through a counter. false increments it, takes a fresh snapshot and points
        /// reads at it; true decrements it (never below zero), and only when it reaches zero are
        /// the notifications released and sent as one batch. A call with true while the count is
        /// already zero still runs the diff.
        /// </summary>
        public void AllowNotifications(bool allow)
        {
            lock (this)
            {
                if (allow)
                {
                    // Guards against going below zero when true is passed more often than false.
                    if (notificationBlocksCount >= 1)
                    {
                        notificationBlocksCount--;
                    }
                    // We can remove the blocking
                    if (notificationBlocksCount == 0)
                    {
                        // Cleared before notifying, because the Notify helpers below would
                        // otherwise return early.
                        notificationsAreBlocked = false;
                        // First we have to determine the changes & call event handlers
                        List<string> addedRegisteredInformations = new List<string>();
                        List<string> removedRegisteredInformations = new List<string>();
                        Dictionary<string, string> changedRegisteredValues =
                            new Dictionary<string, string>();
                        // Registered informations are diffed first, public ones second; both
                        // compare workingData against the snapshot taken when the outermost block
                        // began.
                        CompareCurrentListToBackupList(
                            workingData.registeredInformations, backupData.registeredInformations,
                            addedRegisteredInformations, removedRegisteredInformations,
                            changedRegisteredValues);

                        List<string> addedPublicInformations = new List<string>();
                        List<string> removedPublicInformations = new List<string>();
                        Dictionary<string, string> changedPublicValues =
                            new Dictionary<string, string>();
                        CompareCurrentListToBackupList(workingData.publicInformations
                            , backupData.publicInformations, addedPublicInformations,
                                removedPublicInformations, changedPublicValues);

                        // Then we restore things that were supposed to be
                        // the same as at the time of the block
                        // Mainly: public subscriptions
                        RestoreData();

                        // Then we make sure that we notify for the changes
                        // that occurred between the desactivation and the reactivation
                        currentTKData = workingData;
                        // The subscription counts from the snapshot have been restored and reads
                        // point at workingData again. Notifications go out in this order: local
                        // value changes, the local list change, public value changes, then the
                        // public list if any public id was added or removed.
                        foreach (KeyValuePair<string, string> changedValue in
                                changedRegisteredValues)
                        {
                            NotifyDomainInformationChanged(kernel.DomainId, changedValue.Key,
                                                     changedValue.Value);
                        }
                        if (addedRegisteredInformations.Count > 0 ||
                            removedRegisteredInformations.Count > 0)
                        {
                            NotifyDomainInformationsListChanged(kernel.DomainId,
                                addedRegisteredInformations, removedRegisteredInformations);
                        }
                        foreach (KeyValuePair<string, string> changedValue in
                                changedPublicValues)
                        {
                            NotifyPublicInformationChanged(changedValue.Key,
                                changedValue.Value);
                        }
                        if (addedPublicInformations.Count > 0 ||
                            removedPublicInformations.Count > 0)
                        {
                            NotifyPublicInformationsListChanged();
                        }
                    }
                }
                else
                {
                    // Each nested block takes a new snapshot, so the diff made when the count
                    // returns to zero compares against the state at the last false call.
                    notificationBlocksCount++;
                    notificationsAreBlocked = true;

                    // Preserve a copy of our data
                    BackupData();
                    // From here on, getters and public subscription counters act on the snapshot
                    // while writes keep going to workingData.
                    currentTKData = backupData;
                }
            }
        }

        /// <summary>
        /// Called by the Modules. <para />
        /// Return the value of an Information of an Architecture Element (even on a remote Domain)
        /// </summary>
        /// <param name="domainId">ID of the Domain</param>
        /// <param name="infoId">ID of the Information</param>
        public string GetDomainInformation(string domainId, string infoId)
        {
            string value = "";
            lock (this)
            {
                // The local domain is read from currentTKData, so during a block the value seen is
                // the one captured when the block began; other domains are queried through the
                // remote provider.
                if (domainId.Equals(kernel.DomainId))
                {
                    if (currentTKData.registeredInformations.ContainsKey(infoId))
                    {
                        value = currentTKData.registeredInformations[infoId].Value;
                    }
                }
                else
                {
                    value = remoteInformationProvider.GetRemoteInformation(domainId, infoId);
                }
            }
            return value;
        }

        /// <summary>
        /// Called by the Architecture Element that wants to get a list of the names of all its Informations.<para />
        /// Return the list of a Domain's informations (locally or remotely)
        /// </summary>
        public string GetDomainInformationList(string domainId)
        {
            string informationList;
            lock (this)
            {
                // Local lists come from registered (public and private) informations, unlike
                // GetInformationList, which lists public ones only.
                if (domainId.Equals(kernel.DomainId))
                {
                    informationList = BuildInformationListDocument(
                        currentTKData.registeredInformations.Keys).InnerXml;
                }
                else
                {
                    informationList =
                        remoteInformationProvider.GetRemoteInformationList(domainId);
                }
            }
            return informationList;
        }

        /// <summary>
        /// Called by the Architecture Element that wants to register all of its Informations<para />
        /// Registers an information for public or private informations.
        /// </summary>
        public void RegisterInformation(Information informationToRegister)
        {
            lock (this)
            {
                string informationId = informationToRegister.Id;
                // Registering an id twice is ignored, with no error and no notification.
                if (!workingData.registeredInformations.ContainsKey(informationId))
                {
                    workingData.registeredInformations.Add(informationId, informationToRegister);
                    informationToRegister.InformationChangedEvent
                        += DomainInformation_InformationChanged;

                    // Announces the single added id to the local list; while blocked this is
                    // dropped and later rebuilt from the diff.
                    List<string> newInformations = new List<string>(new string[]
                                                                        {informationId});
                    List<string> removedInformations = new List<string>();
                    NotifyDomainInformationsListChanged(kernel.DomainId,
                                                   newInformations, removedInformations);

                    // Public informations also get a subscription count starting at zero, so
                    // NotifyPublicInformationChanged stays silent until a remote side subscribes.
                    if (informationToRegister.Visibility == InformationVisibility.Public)
                    {
                        workingData.publicInformations.Add(informationId, informationToRegister);
                        workingData.publicSubscriptions.Add(informationId, 0);
                        NotifyPublicInformationsListChanged();
                    }
                }
            }
        }

        /// <summary>
        /// Called by the Architecture Element that wants to subscribe to the Event Handler <see cref="IInformationSubscriber.NotifyDomainInformationChanged"/> 
        /// or to <see cref="IInformationSubscriber.NotifyDomainInformationsListChanged"/>
        /// </summary>
        public bool SubscribeToDomainInformationChange(string domainId, string infoId,
            IInformationSubscriber subscriber)
        {
            bool ok = false;
            lock (this)
            {
                // Written to workingData, and also to the snapshot while blocked, so a snapshot
                // that is read or diffed during the block includes the subscriber.
                workingData.SubscribeToDomainInformationChange(domainId, infoId, subscriber);
                if (notificationsAreBlocked)
                {
                    backupData.SubscribeToDomainInformationChange(domainId, infoId, subscriber);
                }

                // Notify other kernels of the subscription
                if (!domainId.Equals(kernel.DomainId))
                {
                    // Returns the remote provider's answer for other domains; for the local domain
                    // the subscription is still stored but the method returns false.
                    ok = remoteInformationProvider.SubscribeToRemoteInformationChange(
                        domainId, infoId);
                }
            }
            return ok;
        }

        /// <summary>
        /// Removes in this order: local subscribers of the id, its subscription count, its public
        /// entry (with a public list notification), then its registered entry (with a local list
        /// notification). Ids that are not present are skipped at each step.
        /// </summary>
        public void UnregisterInformation(string infoId)
        {
            lock (this)
            {
                // Only subscribers registered under the local domain id are removed; the
                // snapshot's entries are left unchanged.
                if (workingData.localSubscribers.ContainsKey(kernel.DomainId))
                {
                    Dictionary<string, List<IInformationSubscriber>> subscribers =
                        workingData.localSubscribers[kernel.DomainId];
                    if (subscribers.ContainsKey(infoId))
                    {
                        subscribers.Remove(infoId);
                    }
                }
                if (workingData.publicSubscriptions.ContainsKey(infoId))
                {
                    workingData.publicSubscriptions.Remove(infoId);
                }
                if (workingData.publicInformations.ContainsKey(infoId))
                {
                    workingData.publicInformations.Remove(infoId);
                    NotifyPublicInformationsListChanged();
                }
                if (workingData.registeredInformations.ContainsKey(infoId))
                {
                    workingData.registeredInformations.Remove(infoId);
                    List<string> newInformations = new List<string>();
                    List<string> removedInformations = new List<string>(
                                                            new string[]{infoId});
                    NotifyDomainInformationsListChanged(kernel.DomainId,
                                                   newInformations, removedInformations);
                }
            }
        }

        /// <summary>
        /// Wraps the removals in a block so the many single-id notifications become one diffed
        /// batch when the block is released. The lock is re-entrant, so the nested
        /// AllowNotifications calls run on the same thread.
        /// </summary>
        public void UnregisterInformations(IArchitectureElement owner)
        {
            lock (this)
            {
                AllowNotifications(false);

                // Ids are collected first because UnregisterInformation removes entries from the
                // dictionary being enumerated, which would invalidate the enumeration.
                List<string> infoIDList = new List<string>();
                foreach (Information information in workingData.registeredInformations.Values)
                {
                    if (information.Owner == owner)
                    {
                        infoIDList.Add(information.Id);
                    }
                }

                foreach (string infoId in infoIDList)
                {
                    UnregisterInformation(infoId);
                }
                // Sends the batch only if this call brings the block count back to zero; under an
                // outer block the changes wait for that block's release.
                AllowNotifications(true);
            }
        }

        public bool UnsubscribeFromDomainInformationChange(string domainId, string infoId,
            IInformationSubscriber subscriber)
        {
            // Starts true, so the local domain returns true even when nothing was subscribed;
            // other domains return the remote provider's answer.
            bool ok = true;
            lock (this)
            {
                workingData.UnsubscribeFromDomainInformationChange(domainId, infoId, subscriber);
                if (notificationsAreBlocked)
                {
                    backupData.UnsubscribeFromDomainInformationChange(domainId, infoId, subscriber);
                }

                // Notify other kernels of the unsubscription
                if (!domainId.Equals(kernel.DomainId))
                {
                    ok = remoteInformationProvider.UnsubscribeToRemoteInformationChange(
                        domainId, infoId);
                }
            }
            return ok;
        }

        /// <summary>
        /// Removes the owner's subscribers from every domain and id in workingData, and from the
        /// snapshot while blocked.
        /// </summary>
        public void UnsubscribeInformationChanges(IArchitectureElement owner)
        {
            lock (this)
            {
                workingData.UnsubscribeInformationChanges(owner);
                if (notificationsAreBlocked)
                {
                    backupData.UnsubscribeInformationChanges(owner);
                }
            }
        }

        /// <summary>
        /// Passes the call to the remote provider; it does not lock.
        /// </summary>
        public string GetDtmId()
        {
            return remoteInformationProvider.GetDtmID();
        }
    }

    /// <summary>
    /// One complete set of information state; InformationsManager keeps a working set and a
    /// snapshot set of this type and swaps which one is read.
    /// </summary>
    internal class InformationsData
    {
        /// <summary>
        /// publicInformations is a subset of registeredInformations holding the public ones;
        /// publicSubscriptions counts remote subscribers per public id.
        /// </summary>
        public Dictionary<string, Information> publicInformations =
            new Dictionary<string, Information>();
        public Dictionary<string, Information> registeredInformations =
            new Dictionary<string, Information>();
        public Dictionary<string, long> publicSubscriptions =
            new Dictionary<string, long>();
        /// <summary>
        /// Nested map of domain id to information id to the subscribers notified for that pair.
        /// </summary>
        public Dictionary<string, Dictionary<string, List<IInformationSubscriber>>>
            localSubscribers =
                    new Dictionary<string, Dictionary<string, List<IInformationSubscriber>>>();

        public void Clear()
        {
            publicInformations.Clear();
            registeredInformations.Clear();
            publicSubscriptions.Clear();
            localSubscribers.Clear();
        }

        /// <summary>
        /// Removes any subscriber whose Owner is the given element, across all domains and ids;
        /// empty lists and maps are left in place.
        /// </summary>
        public void UnsubscribeInformationChanges(IArchitectureElement owner)
        {
            foreach (Dictionary<string, List<IInformationSubscriber>> subscribersPerInfo
                in localSubscribers.Values)
            {
                foreach (List<IInformationSubscriber> subscribers in subscribersPerInfo.Values)
                {
                    // Iterates a copy because the real list is changed inside the loop, which
                    // would otherwise invalidate the enumeration.
                    List<IInformationSubscriber> subscribersToCheck
                        = new List<IInformationSubscriber>(
                            subscribers);
                    foreach (IInformationSubscriber subscriber in subscribersToCheck)
                    {
                        if (subscriber.Owner == owner)
                        {
                            subscribers.Remove(subscriber);
                        }
                    }
                }
            }
        }
        /// <summary>
        /// Removes every entry equal to the subscriber; a missing domain or id is ignored.
        /// </summary>
        public void UnsubscribeFromDomainInformationChange(string domainId, string infoId,
            IInformationSubscriber subscriber)
        {
            if (localSubscribers.ContainsKey(domainId))
            {
                Dictionary<string, List<IInformationSubscriber>> subscribersPerInfo =
                    localSubscribers[domainId];
                if (subscribersPerInfo.ContainsKey(infoId))
                {
                    List<IInformationSubscriber> subscribers = subscribersPerInfo[infoId];
                    subscribers.RemoveAll(
                        delegate(IInformationSubscriber informationSubscriber)
                        { return subscriber == informationSubscriber; });
                }
            }
        }


        /// <summary>
        /// Creates the domain map and the id list when they are missing, then adds the subscriber
        /// once; subscribing the same subscriber again has no effect.
        /// </summary>
        public void SubscribeToDomainInformationChange(string domainId, string infoId,
                                                        IInformationSubscriber subscriber)
        {
            Dictionary<string, List<IInformationSubscriber>> subscribersPerInfo;
            if (!localSubscribers.ContainsKey(domainId))
            {
                subscribersPerInfo = new Dictionary<string, List<IInformationSubscriber>>();
                localSubscribers.Add(domainId, subscribersPerInfo);
            }
            else
            {
                subscribersPerInfo = localSubscribers[domainId];
            }
            List<IInformationSubscriber> subscribers;
            if (!subscribersPerInfo.ContainsKey(infoId))
            {
                subscribers = new List<IInformationSubscriber>();
                subscribersPerInfo.Add(infoId, subscribers);
            }
            else
            {
                subscribers = subscribersPerInfo[infoId];
            }
            if (!subscribers.Contains(subscriber))
            {
                subscribers.Add(subscriber);
            }
        }

        /// <summary>
        /// Drops the whole subscriber list of each removed id under one domain; ids and domains
        /// that are not present are skipped.
        /// </summary>
        public void RemoveInformationsFromSubscribers(string domainId,
            IEnumerable<string> removedInformations)
        {
            if (localSubscribers.ContainsKey(domainId))
            {
                Dictionary<string, List<IInformationSubscriber>> subscribersPerInfo =
                    localSubscribers[domainId];
                foreach (string infoId in removedInformations)
                {
                    if (subscribersPerInfo.ContainsKey(infoId))
                    {
                        subscribersPerInfo.Remove(infoId);
                    }
                }
            }
        }

        /// <summary>
        /// Drops every subscription held for the domain, whatever the information id.
        /// </summary>
        public void RemoveInformationsBelongingToDomainFromSubscribers(
            string domainId)
        {
            if (localSubscribers.ContainsKey(domainId))
            {
                localSubscribers.Remove(domainId);
            }
        }
    }
}
