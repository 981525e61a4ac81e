namespace ParametersManager.Descriptors.RemoteAccess
{
    using System;

    using ParametersManager.Valorizations;

    /// <summary>
    /// Defines the data characterizing a remote link between an attribute and an external attribute  accessible.
    /// </summary>
    public sealed class ExternalLinkDataRemote : ExternalLinkData
    {
        #region Constants

        private const string _DebugErrorMsgNullArgumentNotAllowed = "{0}-{1} : argument \"{2}\" must not be null.";
        private const string _DebugErrorMsgInvalidPathNoDomainFound = "{0}-{1} : no domain id found in the path \"{2}\".";

        private const string _FunctionNameExternalLinkDataRemote = "ExternalLinkDataRemote";

        private const string _ParameterNameMyFullRemotePath = "myFullRemotePath";

        #endregion Constants

        #region Members

        /// <summary>
        /// Used to cache id of domain which contains the attribute to which link points.
        /// </summary>
        private readonly string domainId;

        /// <summary>
        /// path of the link (does not contain domainName)
        /// </summary>
        private readonly string remotePath;

        #endregion Members

        #region Constructors

        /// <summary>
        /// Builds a external link data with specified values,
        /// </summary>
        /// <param name="myFullRemotePath">External path of linked attribute (contains externalDomain name)</param>
        public ExternalLinkDataRemote(string myFullRemotePath)
            : base(LinkType.Remote)
        {
            lock (this)
            {
                string firstNodeType = ElementPath._GetFirstElementType(myFullRemotePath);
                // Only a path whose first node is a domain ("DMN") is split; otherwise both
                // domainId and remotePath stay null.
                bool isDomainNode = firstNodeType.Equals("DMN");
                if (isDomainNode) // domain node
                {
                    // The domain id is cached separately and stripped from the stored path, so
                    // RemotePath is relative to that domain.
                    this.domainId = ElementPath._GetFirstElementId(myFullRemotePath);
                    this.remotePath = ElementPath._RemoveFirstNode(myFullRemotePath);
                }
            }
        }

        #endregion Constructors

        #region Properties

        /// <summary>
        /// Gets the External path of linked attribute (does not contain domain name).
        /// </summary>
        public string RemotePath
        {
            get { lock (this) { return this.remotePath; } }
        }

        /// <summary>
        /// Gets the External domain id (Extracted from the path)
        /// </summary>
        public string DomainId
        {
            get { lock (this) { return this.domainId; } }
        }

        #endregion Properties

        #region Methods

        public override bool GetEquals(object obj)
        {
            if (!(obj is ExternalLinkDataRemote))
            {
                return false;
            }

            // Throws NullReferenceException when this link was built from a path not starting with
            // a domain node.
            if (!this.domainId.Equals(((ExternalLinkDataRemote)obj).DomainId))
            {
                return false;
            }

            return (remotePath.Equals(((ExternalLinkDataRemote)obj).remotePath));
        }

        #endregion Methods
    }
}
