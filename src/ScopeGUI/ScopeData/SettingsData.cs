/*
 * Gives scope widgets the number of configurable parameters that the active scope allows, read
 * from the device service's merged capabilities, or 0 while no scope is active.
 */
using System.Windows.Forms;
using ScopeGUI.Architecture;
using ScopeGUI.Controller;
using ScopeGUI.Services;

namespace ScopeGUI.ScopeData
{
    public class SettingsData : WidgetData
    {
        public SettingsData(ServiceManager serviceManager) : base(serviceManager) { }

        public int ScopeMaxParameters
        {
            get
            {
                if (DeviceParameterService.ActiveScopeCapabilities == null)
                {
                    return 0;
                }
                return DeviceParameterService.ActiveScopeCapabilities.MaxSupportedSettings;
            }
        }

    }
}
