namespace TechnologicalKernel
{
    /// <summary>
    ///   Identifiers of the core xml formats.
    /// </summary>
    internal enum CoreFormatId
    {
        /// <summary>
        /// Order matters wherever values are used as indices.
        /// </summary>
        DeviceInfo,
        UserInfo,
        StdError,
        ZallanexError,
        DeviceIdentInfo,
        DtmInfo,
        Parameters,
        DtmDocumentation
    }
}
