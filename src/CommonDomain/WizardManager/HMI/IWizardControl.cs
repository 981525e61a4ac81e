using System.Collections.Generic;
using CommonDomain.WizardManager.Architecture;
using GUILibraryInterfaces.FunctionalPanel;
using ParametersManager.Valorizations.Configurations;

namespace CommonDomain.WizardManager.HMI
{
    /// <summary>
    /// The wizard dialog: it loads the pages of a wizard configuration and unloads them.
    /// </summary>
    public interface IWizardControl
    {
        void InitializeWizardControl(IConfiguration configuration, IWizardProvider iWizardProvider);

        void LoadWizardPanel(Dictionary<string, FunctionalPanel> wizardScreenCollection);

        Dictionary<string, string> GetWizardScreens();

        void UnLoadWizardControl(IConfiguration configuration);
    }
}
