/*
 * Publishes a local attribute's value as a public information. Build creates an
 * ExternalLinkInformation named by the link data's published paths and registers it with the
 * informations manager from the tools provider. It then attaches that information to the
 * attribute's ValueChanged event, so each later change is pushed as a notification. Release
 * detaches and unregisters it and clears the state, after which Build can link again. Build,
 * Release and the state getters all lock on the instance, so isLinked, linkedAttribute and
 * kernelInformation change together.
 */
using ParametersManager.Descriptors.RemoteAccess;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Informations;

namespace ParametersManager.Valorizations.RemoteAccess
{
    /// <summary>
    /// This class is responsible to build an information based on an attribute and publish it public access.
    /// </summary>
    internal sealed class ExternalLinkManagerPublic : IExternalLinkManager
    {
        #region LinkToolsProviderDefault

        /// <summary>
        /// Minimal provider that only hands out the informations manager given at construction; the
        /// manager reads it again on each Build and Release.
        /// </summary>
        public class LinkToolsProviderDefault : ILinkToolsProvider
        {
            #region Attributes Block 1

            private readonly IInformationsManager informationsManager;

            #endregion

            #region Properties Block 1

            public IInformationsManager InformationsManager
            {
                get { return informationsManager; }
            }

            #endregion

            #region Constructors Block 1

	        public LinkToolsProviderDefault(IInformationsManager myInformationsManager)
            {
                informationsManager = myInformationsManager;
            }

            #endregion
        }

        #endregion

        #region ILinkToolsProvider

        public interface ILinkToolsProvider
        {
            #region Properties Block 1

            IInformationsManager InformationsManager { get; }

            #endregion
        }

        #endregion

        #region ExternalLinkInformation

        private class ExternalLinkInformation : Information
        {
            #region Constructors Block 1

            /// <summary>
            /// The base constructor is given Public visibility, and the attribute's current string
            /// is then sent through NotifyInformationChanged, so the information starts out with
            /// the value the attribute had when Build ran.
            /// </summary>
            public ExternalLinkInformation(string informationId, string fullInformationId, string initialValue)
	            : base(informationId, fullInformationId, InformationVisibility.Public, "")
            {
                NotifyInformationChanged(initialValue);
            }

            #endregion

            #region Methods Block 1

            /// <summary>
            /// Attached to the linked attribute's ValueChanged event; it ignores the sender and
            /// republishes the attribute's new value in string form.
            /// </summary>
            public void AttributeValueChangedDelegate(object sender, IAttribute attribute)
            {
                NotifyInformationChanged(attribute.AsString());
            }

            #endregion
        }

        #endregion

        #region Attributes Block 1

        private readonly ILinkToolsProvider linkToolsProvider;

        private readonly ExternalLinkDataPublic linkData;
        /// <summary>
        /// Non-null only while linked; Build and Release set it together with linkedAttribute and
        /// isLinked.
        /// </summary>
        private ExternalLinkInformation kernelInformation = null;

        private bool isLinked = false;
        private Attribute linkedAttribute = null;

        #endregion

        #region Constructors Block 1

        public ExternalLinkManagerPublic(ILinkToolsProvider myLinkToolsProvider, ExternalLinkDataPublic myLinkData)
        {
            lock (this)
            {
                linkToolsProvider = myLinkToolsProvider;
                linkData = myLinkData;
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
                // Repeated Build calls do nothing: a second call with another attribute keeps the
                // first link and ignores the new argument.
                if (!isLinked)
                {
                    ExternalLinkDataPublic linkData;

                    linkedAttribute = myLinkedAttribute;
                    linkData = this.linkData;

                    kernelInformation
		                = new ExternalLinkInformation(linkData.PublishedPath, linkData.PublishedFullPath, myLinkedAttribute.AsString());

                    // Publish it.
                    linkToolsProvider.InformationsManager.RegisterInformation(kernelInformation);

                    // Prepare notification link.
                    linkedAttribute.ValueChanged += kernelInformation.AttributeValueChangedDelegate;

                    // Set only after registration and subscription have both returned; if either
                    // throws, the flag stays false and a later Build runs every step again.
                    isLinked = true;
                }
            }
        }

        public void Release()
        {
            
            lock (this)
            {
                if (isLinked) 
                {
                    // Removal only matches a delegate bound to the same kernelInformation instance
                    // that was subscribed, so it has to run before the next lines set
                    // kernelInformation to null.
                    linkedAttribute.ValueChanged -= kernelInformation.AttributeValueChangedDelegate;
                    linkToolsProvider.InformationsManager.UnregisterInformation(kernelInformation.Id);
                    kernelInformation = null;
                    linkedAttribute = null;

                    isLinked = false;
                }
            }
        }

        #endregion
    }
}
