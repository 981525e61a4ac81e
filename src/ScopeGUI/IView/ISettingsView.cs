using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;
using ScopeGUI.ScopeData;

namespace ScopeGUI.IView
{
    /// <summary>
    /// The parameter settings widget: the parameters whose values are kept with the trace.
    /// </summary>
    public interface ISettingsView
    {
        SettingsController Presenter { get; set; }

        bool IsVisible { get; }

        void LoadData(SettingsData settingsData, IScopeConfiguration iScopeConfiguration, DeviceScopeAttributeMapping scopeAttribMapping);
    }
}
