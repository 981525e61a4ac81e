/*
 * Declares shared enumerations: the reason a topology update runs, where a configuration came
 * from, whether a module is supported, and the fill state of a proxy.
 */
using ParametersManager.Valorizations.Attributes;

namespace RENLAVO.Servo4Modbus
{
    public enum UpdateTopologyContext {
        CREATE_MODIFY_TOPOLOGY,
        RESTART_DRIVE,
        TriggeredByPhysicalTopologyGridRefresher,
        SynchronousCall
    }

    public enum SourceConfiguration {
        None,
        configuration,
        drive,
        TopologyInFile
    }

    public enum ModuleSuportStatus
    {
        Empty,
        Supported,
        NotSupported        
    }
    

}//end namespace

namespace Servo4Modbus
{
    public enum ProxyState
    {
        empty,
        filling,
        valid
    }
}
