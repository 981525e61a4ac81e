/*
 * Keeps a local attribute in step with an information held in a remote domain. Build makes the
 * attribute the slave of a LinkInformationSubscriber, starts listening to the tools provider's
 * DomainChangedEvent and tries to subscribe to the remote path. When the subscription succeeds,
 * the attribute is set at once from the domain's current value, and later remote changes reach it
 * through the subscriber. Domain events then link or unlink as the remote information appears or
 * disappears, so a built manager may stay unlinked until the domain publishes the path. Release
 * drops the handler, the subscription and the slave attribute; every state change happens under a
 * lock on the instance.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Descriptors.RemoteAccess;
using ArchitectureLayer.Architecture;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Informations;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;


namespace ParametersManager.Valorizations.RemoteAccess
{
	/// <summary>
	/// This class is responsible to build the link between a remote domain information and a local attribute.
	/// </summary>
	public sealed class ExternalLinkManagerRemote : IExternalLinkManager
    {
        #region DomainChangedBaseEventArgs

        /// <summary>
        /// Event data for a domain change: what happened, in which domain and, for information
        /// changes, which paths are concerned; DomainChangeDelegate matches these against the
        /// link's DomainId and RemotePath.
        /// </summary>
        public abstract class DomainChangedBaseEventArgs : EventArgs
        {
            #region Enum

            /// <summary>
            /// Only InformationsAdded, InformationsRemoved and DomainRemoved change the link state
            /// in DomainChangeDelegate; None and DomainAdded fall to its default branch and are
            /// ignored.
            /// </summary>
            public enum ChangeType
            {
                None,                   // Default value.
                DomainAdded,            // A domain has been added, so maybe new informations are avaible.
                DomainRemoved,          // A domain has been removed and we could not accss informations into it anymore.
                InformationsAdded,      // Some informations have been added to a domain, so maybe some of them fit with our links.
                InformationsRemoved,    // Some informations have been removed from a domain, so we have to check for unlink.
            }

            #endregion

            #region Properties Block 1

            public abstract ChangeType Type { get; }
            public abstract string DomainId { get; }

            public abstract IList<string> Informations { get; }

            #endregion
        }

        #endregion

        #region LinkToolsProviderBaseConstants

        public class LinkToolsProviderBaseConstants
        { 
            public const string _DebugErrorMsgNullArgumentNotAllowed
                = "{0}-{1} : argument \"{2}\" must not be null.";

            public const string _FunctionNameExternalLinkManager = "ExternalLinkManagerRemote";
            public const string _FunctionNameBuildLink = "BuildLink";

            public const string _ParameterNameMyLinkToolsProvider       = "myLinkToolsProvider";
            public const string _ParameterNameMyLinkData                = "myLinkData";
            public const string _ParameterNameMyLinkedAttribute         = "myLinkedAttribute";
        }

        #endregion

        #region LinkToolsProviderBase

        /// <summary>
        /// Keeps the owner and informations manager given at construction and leaves the source of
        /// DomainChangedEvent to derived classes.
        /// </summary>
        public abstract class LinkToolsProviderBase : ILinkToolsProvider
        {
            #region Attributes Block 1

            private readonly IArchitectureElement linkOwner;
            private readonly IInformationsManager informationsManager;

            #endregion

            #region Constructors Block 1

            public LinkToolsProviderBase(IArchitectureElement theOwner, IInformationsManager theInformationManager)
            {
                linkOwner = theOwner;
                informationsManager = theInformationManager;
            }
 
            #endregion

            #region Properties Block 1

            public IArchitectureElement LinkOwner
            {
                get { return linkOwner; }
            }

            public IInformationsManager InformationsManager
            {
                get { return informationsManager; }
            }

            public abstract event DomainChangedHandler DomainChangedEvent;

            #endregion
        }

        #endregion

        #region LinkInformationSubscriber

        /// <summary>
        /// Object handed to the informations manager as the subscriber for the remote path; it
        /// forwards each pushed value to the slave attribute.
        /// </summary>
        private class LinkInformationSubscriber : IInformationSubscriber
        {
            #region Attributes Block 1

            private readonly IArchitectureElement owner;
            /// <summary>
            /// Assigned by Build before BuildLink subscribes, and set back to null by Release only
            /// after ReleaseLink has unsubscribed.
            /// </summary>
            private Attribute slaveAttribute;

            #endregion

            #region Constructors Block 1

            public LinkInformationSubscriber(IArchitectureElement myOwner)
            {
                owner = myOwner;
            }
            
            #endregion

            #region Methods Block 1

            /// <summary>
            /// domainId and infoId are not checked, because each subscriber serves one manager and
            /// one remote path; the value is applied with this subscriber as the source of the
            /// change.
            /// </summary>
            public void NotifyDomainInformationChanged(string domainId, string infoId, string newValue)
            {
                slaveAttribute.ChangeFromMasterString(this, newValue);
            }

            #endregion

            #region Properties Block 1

            public IArchitectureElement Owner
            {
                get { return owner; }
            }

            public Attribute SlaveAttribute
            {
                get { return slaveAttribute; }
                set { slaveAttribute = value; }
            }

            #endregion
        }

        #endregion

        #region DomainChangedDefaultEventArgs

        /// <summary>
        /// Event data fixed at construction; the informations list reference is stored as passed.
        /// </summary>
        public class DomainChangedDefaultEventArgs : DomainChangedBaseEventArgs
        {
            #region Attributes Block 1

            private readonly ChangeType changeType;
            private readonly string domainId;
            private readonly IList<string> informations;

            #endregion

            #region Constructors Block 1

            public DomainChangedDefaultEventArgs(ChangeType myChangeType, string myDomainId, IList<string> myInformations)
            {
                changeType = myChangeType;

                domainId = myDomainId;

                informations = myInformations;
            }

            #endregion

            #region Properties Block 1

            public override ChangeType Type
            {
                get { return changeType; }
            }

            public override string DomainId
            {
                get { return domainId; }
            }

            public override IList<string> Informations
            {
                get { return informations; }
            }

            #endregion
        }

        #endregion

        #region Delegate

        public delegate void DomainChangedHandler(object sender, DomainChangedBaseEventArgs eventArguments);

        #endregion

        #region Attributes Block 1

        private readonly ILinkToolsProvider linkToolsProvider;

        private readonly LinkInformationSubscriber linkInformationSubscriber;

        private readonly ExternalLinkDataRemote linkData;
        
        /// <summary>
        /// isBuild means Build ran and the domain handler is attached; isLinked means the remote
        /// subscription is active. A built manager can be unlinked while it waits for its path to
        /// appear.
        /// </summary>
        private bool isBuild = false;
        private bool isLinked = false;

        #endregion

        #region ILinkToolsProvider

        public interface ILinkToolsProvider
        {
            #region Properties Block 1

            IArchitectureElement LinkOwner { get; }
            IInformationsManager InformationsManager { get; }

            #endregion

            #region Events

            event DomainChangedHandler DomainChangedEvent;

            #endregion
        }

        #endregion

        #region Constructors Block 1

        public ExternalLinkManagerRemote(ILinkToolsProvider myLinkToolsProvider, ExternalLinkDataRemote myLinkData)
        {
            lock(this)
            {
                linkToolsProvider = myLinkToolsProvider;

                linkData = myLinkData;
                // Created once per manager and reused across Build and Release cycles, so
                // subscribe and unsubscribe always pass the informations manager the same
                // subscriber object.
                linkInformationSubscriber = new LinkInformationSubscriber(linkToolsProvider.LinkOwner);
            }
        }
        #endregion

        #region Properties Block 1

        public ExternalLinkData.LinkType LinkType
        {
            get
            {
                ExternalLinkData.LinkType type;

                lock (this)
                {
                    type = linkData.Type;
                }

                return type;
            }
        }

        public ExternalLinkData LinkData
        {
            get { return linkData; }
        }

        public bool IsLinked
        {
            get
            {
                bool bIsLinked;

                lock (this)
                {
                    bIsLinked = isLinked;
                }

                return bIsLinked;
            }
        }

        #endregion

        #region Methods Block 1

        public void Build(Attribute myLinkedAttribute)
        {
            lock(this)
            {
                // Repeated Build calls do nothing; an attribute passed on a second call is
                // ignored.
                if (!isBuild)
                {
                    // Register as domain changed listener.
                    linkToolsProvider.DomainChangedEvent += DomainChangeDelegate;

                    // The slave must be set before BuildLink, which writes the current remote
                    // value into it as soon as the subscription succeeds.
                    linkInformationSubscriber.SlaveAttribute = myLinkedAttribute;

                    BuildLink();

                    isBuild = true;
                }
            }
        }

        public void Release()
        {
            lock(this)
            {
                // Unregister as domain changed listener.
                linkToolsProvider.DomainChangedEvent -= DomainChangeDelegate;

                // ReleaseLink does nothing when not linked, so releasing a manager whose
                // subscription never succeeded only detaches the domain handler.
                ReleaseLink();

                // Cleared after unsubscribing, so a domain event already waiting for the lock
                // finds no slave and does nothing.
                linkInformationSubscriber.SlaveAttribute = null;
                isBuild = false;
            }
        }

        #endregion

        #region Internal Mechanism Block 1

        /// <summary>
        /// Runs with the lock held, reached from Build or DomainChangeDelegate. A failed
        /// subscription leaves isLinked false, so a later InformationsAdded event naming the same
        /// path tries again.
        /// </summary>
        private void BuildLink()
        {
            if (!isLinked)
            {
                // Suscribe.
                bool subscribeSuccess = linkToolsProvider.InformationsManager.SubscribeToDomainInformationChange(linkData.DomainId, linkData.RemotePath, linkInformationSubscriber);

                if (subscribeSuccess)
                {
                    // Set before the value is read, so the link counts as active even if reading
                    // or applying the value throws.
                    isLinked = true;

                    // Update our value accordly to link.
                    string newValue = linkToolsProvider.InformationsManager.GetDomainInformation(linkData.DomainId, linkData.RemotePath);
                    // Example: subscribing to RemotePath in DomainId succeeds and the attribute
                    // takes the domain's current value at once instead of waiting for the next
                    // remote change; here the manager, not the subscriber, is passed as the
                    // source.
                    linkInformationSubscriber.SlaveAttribute.ChangeFromMasterString(this, newValue);
                }
            }
        }

        private void ReleaseLink()
        {
            if (isLinked)
            {
                // Unsuscribe.
                linkToolsProvider.InformationsManager.UnsubscribeFromDomainInformationChange(linkData.DomainId, linkData.RemotePath, linkInformationSubscriber);

                isLinked = false;
            }
        }

        /// <summary>
        /// Always runs under the lock, whether reached from Build or Release or from an event
        /// raised on another thread. It does nothing once the slave attribute has been cleared.
        /// </summary>
        private void DomainChangeDelegate(object sender, DomainChangedBaseEventArgs eventArguments)
        {
            lock (this)
            {
                // Null event data is ignored as well.
                if (null != eventArguments && null != linkInformationSubscriber.SlaveAttribute)
                {
                    // Compared with string Equals, so the ids must match exactly, case included;
                    // the event's DomainId must not be null.
                    bool isSameDomain = eventArguments.DomainId.Equals(linkData.DomainId);

                    if (isSameDomain)
                    {
                        switch (eventArguments.Type)
                        {
                            default:
                                break;

                            // Example: the link names domain D and path P, and the first
                            // subscription failed. D now reports InformationsAdded with P in its
                            // list, so BuildLink subscribes again and copies P's current value
                            // into the attribute.
                            case DomainChangedBaseEventArgs.ChangeType.InformationsAdded:
                                if (!isLinked)
                                {
                                    bool containsMyInformation = eventArguments.Informations.Contains(linkData.RemotePath);

                                    if (containsMyInformation)
                                    {
                                        BuildLink();
                                    }
                                }
                                break;

                            // Unlinks only when the removed list names this link's path; the slave
                            // attribute keeps the last value it received.
                            case DomainChangedBaseEventArgs.ChangeType.InformationsRemoved:
                                if (isLinked)
                                {
                                    bool containsMyInformation = eventArguments.Informations.Contains(linkData.RemotePath);

                                    if (containsMyInformation)
                                    {
                                        ReleaseLink();
                                    }
                                }
                                break;

                            // Removing the whole domain unlinks whatever the list holds; isBuild
                            // stays true, so a later InformationsAdded on the same domain can
                            // relink.
                            case DomainChangedBaseEventArgs.ChangeType.DomainRemoved:
                                if (isLinked)
                                {
                                    ReleaseLink();
                                }
                                break;
                        }
                    }
                }
            }
        }

        #endregion
    }

}
