namespace CommonDomain.WizardManager.HMI
{
    /// <summary>
    /// The user data that a wizard carries from page to page.
    /// </summary>
    public interface IWizardData
    {
        object[] GetUserData();
    }
}
