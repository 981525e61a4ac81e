namespace TechnologicalKernel
{
    /// <summary>
    ///   Kind of an error raised by the technological kernel.
    /// </summary>
    public enum TechnologicalKernelExceptionType
    {
        XmlError,
        XsltError,
        FmkError
    }
}
