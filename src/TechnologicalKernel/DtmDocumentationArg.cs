namespace TechnologicalKernel
{
    /// <summary>
    ///   Arguments of the DTM documentation.
    /// </summary>
    internal enum DtmDocumentationArg
    {
        /// <summary>
        /// Count is the number of arguments, not an argument.
        /// </summary>
        Title,
        SoftwareInfo,
        DataToPrint,
        Count
    }
}
