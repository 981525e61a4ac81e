/*
 * Exposes wizard registration as a synchronous service. The first argument picks the operation and
 * the second carries the provider. The provider is handed to the IWizardManager set by Initialize,
 * with the service owner as the registering element.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using CommonDomain.WizardManager.Architecture;

namespace CommonDomain.WizardManager.Services
{
    using ArchitectureLayer.Services;

    [DefaultService(true)]
    public class WizardRegistrationService : SynchronousService
    {
        public const string SERVICE_ID = "WizardRegistrationService";
        private IWizardManager wizardManager = null;

        public enum WizardRegistrationServiceType
        {
            None,
            RegisterWizard,
            UnregisterWizard
        }

        public WizardRegistrationService(IServiceOwner serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
        }

        /// <summary>
        /// Must run before any register or unregister request; otherwise the call on wizardManager
        /// throws NullReferenceException.
        /// </summary>
        public void Initialize(IWizardManager wizardManager)
        {
            this.wizardManager = wizardManager;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // Null when the owner is not an IArchitectureElement. WizardManagerBrick rejects a
            // null owner with ArgumentNullException.
            IArchitectureElement architectureElement = owner as IArchitectureElement;
            WizardRegistrationServiceType wizardRegistrationServiceType = WizardRegistrationServiceType.None;

            // Anything other than a WizardRegistrationServiceType in the first slot leaves the
            // type at None, which returns an empty array.
            if (typeof(WizardRegistrationServiceType).IsInstanceOfType(arguments[0]))
            {
                wizardRegistrationServiceType = (WizardRegistrationServiceType) arguments[0];
            }

            switch (wizardRegistrationServiceType)
            {
                case WizardRegistrationServiceType.None:
                    return new object[0];

                case WizardRegistrationServiceType.RegisterWizard:
                    // A second argument that is not an IWizardProvider becomes null, and
                    // WizardManagerBrick returns false for a null provider.
                    IWizardProvider iWizardProvider = arguments[1] as IWizardProvider;
                    bool result = wizardManager.RegisterWizard(architectureElement, iWizardProvider);
                    // The boolean result is returned as the only element of the array.
                    return new object[] { result };
                
                case WizardRegistrationServiceType.UnregisterWizard:
                    IWizardProvider provider = arguments[1] as IWizardProvider;
                    wizardManager.UnRegisterWizard(provider);
                    return new object[0];


                default:
                    return new object[0];
            }
        }
    }
}
