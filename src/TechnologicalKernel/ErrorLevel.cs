namespace TechnologicalKernel
{
    /// <summary>
    ///   Severity of an error.
    /// </summary>
    public enum ErrorLevel
    {
        /// <summary>
        /// Severity rises in declaration order.
        /// </summary>
        None,
        Warning,
        SaveAndUnload,
        FatalError
    }
}
