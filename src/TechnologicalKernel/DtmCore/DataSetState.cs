namespace TechnologicalKernel.DtmCore
{
    /// <summary>
    ///   State of the data set of the DTM.
    /// </summary>
    internal enum DataSetState
    {
        /// <summary>
        /// Zombie marks data that is no longer usable.
        /// </summary>
        Null,
        Default,
        ValidModified,
        InvalidModified,
        AllDataLoaded,
        Zombie
    }
}
