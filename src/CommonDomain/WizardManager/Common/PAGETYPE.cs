namespace CommonDomain.WizardManager.Common
{
    /// <summary>
    /// Place of a page in the wizard, read from its PageType parameter
    /// </summary>
    public enum PAGETYPE
    {
        None,
        Initial,
        Central,
        Terminal
    }
}
