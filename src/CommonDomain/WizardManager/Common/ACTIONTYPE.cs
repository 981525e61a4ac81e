namespace CommonDomain.WizardManager.Common
{
    /// <summary>
    /// Wizard button actions, handed to the wizard provider
    /// </summary>
    public enum ACTIONTYPE
    {
        Init,
        Back,
        Next,
        Finish,
        Cancel,
        Help
    }
}
