#region Using Directives

using System;

#endregion

namespace TechnologicalKernel
{
    /// <summary>
    /// Describes an Standard FDT Version composed on :
    /// major.minor.release (build).
    /// </summary>
    internal class FdtDtmVersion
    {
        #region Public methods

        /// <summary>
        /// The FDT Spec major version.
        /// </summary>
        public int major;

        /// <summary>
        /// The FDT Spec minor version.
        /// </summary>
        public int minor;

         /// <summary>
        /// The FDT Spec release.
        /// </summary>
        public int release;

        /// <summary>
        /// If there is a release, the build
        /// </summary>
        public int build;

        #endregion

        #region Constructors

        /// <summary>
        /// Constructs a new FdtDtmVersion
        /// </summary>
        public FdtDtmVersion(int major,
                              int minor,
                              int release,
                              int build)
        {
            // No range check; negative or zero parts are stored as given.
            this.major = major;
            this.minor = minor;
            this.release = release;
            this.build = build;
        }

        #endregion
    }
}
