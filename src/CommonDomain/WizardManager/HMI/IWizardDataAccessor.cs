namespace CommonDomain.WizardManager.HMI
{
    /// <summary>
    /// A wizard page, given the data of its wizard.
    /// </summary>
    public interface IWizardDataAccessor
    {
        IWizardData WizardData { get; set; }
    }
}
