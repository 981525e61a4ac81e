namespace TechnologicalKernel.DtmCore
{
    /// <summary>
    ///   Storage state of the DTM data.
    /// </summary>
    public enum StorageState
    {
        /// <summary>
        /// Null is the default value 0.
        /// </summary>
        Null,
        Persistent,
        Transient
    }
}
