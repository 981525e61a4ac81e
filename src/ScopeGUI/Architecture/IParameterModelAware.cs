using ParametersManager.Architecture;
using ScopeGUI.Services;

namespace ScopeGUI.Architecture
{
    /// <summary>
    /// A settings object that loads itself from a device's parameters model.
    /// </summary>
    public interface IParameterModelAware
    {
        bool LoadFromModel(IParametersManagerPort parametersManagerPort, ServiceManager serviceManager);
    }
}
