namespace CommonDomain.WizardManager.Common
{
    /// <summary>
    /// Link followed from a page to the next one shown
    /// </summary>
    public enum PAGEACTION
    {
        Next,
        Previous
    }
}
