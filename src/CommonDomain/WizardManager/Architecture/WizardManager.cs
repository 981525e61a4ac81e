/*
 * Exposes the wizard brick as a provided port. Each IWizardManager call is forwarded unchanged to
 * the WizardManagerBrick given to the constructor, and that brick holds the registrations and does
 * the work. The port keeps no state of its own, so DoRelease has nothing to free.
 */
using ArchitectureLayer.Architecture;

namespace CommonDomain.WizardManager.Architecture
{
    public class WizardManager : FunctionalPort, IWizardManager
    {
        #region Private fields
        private WizardManagerBrick wizardManagerBrick = null;
        #endregion

        #region Constructor
        public WizardManager(WizardManagerBrick owner)
            : base(owner)
        {
            wizardManagerBrick = owner;
        }
        #endregion

        #region FunctionalPort implementation
        protected override void DoRelease()
        {
        }
        #endregion

        #region IWizardManager implementation

        public bool RegisterWizard(IArchitectureElement owner, IWizardProvider wizardProvider)
        {
            return wizardManagerBrick.RegisterWizardProvider(owner, wizardProvider);
        }

        public void UnRegisterWizard(IWizardProvider wizardProvider)
        {
            wizardManagerBrick.UnRegisterWizard(wizardProvider);            
        }

        #endregion
    }
}
