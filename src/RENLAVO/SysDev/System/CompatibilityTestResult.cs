namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Result of the compatibility check of imported loader data with the modelling
    /// </summary>
    public enum CompatibilityTestResult
    {
        Accepted,
        Rejected
    }
}
