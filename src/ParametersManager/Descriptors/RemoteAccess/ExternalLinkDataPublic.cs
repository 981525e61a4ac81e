/*
 * Represents a public external link by its published path and by a full path that places it under
 * a domain node.
 */
using System;

using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Files;

namespace ParametersManager.Descriptors.RemoteAccess
{
    internal sealed class ExternalLinkDataPublic : ExternalLinkData
    {
        #region fields

        private readonly string publishedPath;
        private readonly string publishedFullPath;
        
        #endregion

        #region class constructors
        
        /// <summary>
        /// Builds the full path once, by joining a "DMN" node for the domain id with the published
        /// path, and stores it in a readonly field.
        /// </summary>
        public ExternalLinkDataPublic(string myDomainId, string myPublishedPath)
            : base(LinkType.Public)
        {
            lock (this)
            {
                publishedPath = myPublishedPath;
                string domainPath = ElementPath._CreateNode("DMN", myDomainId);
                publishedFullPath = ElementPath._ConcatenatePaths(domainPath, publishedPath);
            }
        }
        #endregion

        public string PublishedPath
        {
            get
            {
                string result;
                lock (this)
                {
                    result = publishedPath;
                }
                return result;
            }
        }

        public string PublishedFullPath
        {
            get
            {
                string result;
                lock (this)
                {
                    result = publishedFullPath;
                }
                return result;
            }
        }

        #region methods

        /// <summary>
        /// Equal only to another ExternalLinkDataPublic with the same full path, so one published
        /// path under two domains compares unequal. A null or other-typed argument fails the is
        /// test and gives false.
        /// </summary>
        public override bool GetEquals(object obj)
        {
            if (!(obj is ExternalLinkDataPublic))
            {
                // they are not of the same type: :
                // => return false:
                return false;
            }
            return publishedFullPath.Equals(((ExternalLinkDataPublic)obj).PublishedFullPath);
        }
        #endregion
    }
}
