namespace TechnologicalKernel.Information
{
    /// <summary>
    ///   Identifiers of the information xml formats.
    /// </summary>
    internal enum InformationFormatId
    {
        /// <summary>
        /// Only one information format exists.
        /// </summary>
        PropertyList
    }
}
