using ArchitectureLayer.Architecture;

namespace CommonDomain.WizardManager.Architecture
{
    /// <summary>
    /// Port through which modules register and remove their wizard sets.
    /// </summary>
    public interface IWizardManager
    {
        /// <summary>
        /// Register WizardSet to WizardManager. This method should be used by externam framework to register wizardset information to wizassitant framework
        /// </summary>
        /// <param name="owner">Current architecture element (Ex: Brick) itself</param>
        /// <param name="wizardProvider">Instance of IWizardProvider interface type implemented by the consumer</param>
        /// <returns></returns>
        bool RegisterWizard(IArchitectureElement owner, IWizardProvider wizardProvider);

        /// <summary>
        /// Unregister the wizardest provider.
        /// </summary>
        /// <param name="wizardProvider"></param>
        void UnRegisterWizard(IWizardProvider wizardProvider);
    }
}
