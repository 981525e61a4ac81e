/*
 * Opens the global gain adjustment auto-tune dialog for the owning device. The constructor caches
 * the owning device brick, its parent system device and that system device's extra-data parameters
 * manager. ExecuteFunction passes the device's configuration for the AutoTuneTabPanelGlobalGainAdj
 * panel to the function manager and always reports success.
 */
using RENLAVO.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using GUILibraryInterfaces.DialogBox;
using ParametersManager.Architecture;

namespace Servo4.ApplicativeFunctions.GlobalGainAdj
{
    public class GlobalGainAdjFunction : FunctionService
    {
        public const string _FunctionModelId = "GlobalGainAdjFunction";

        public const string _ServiceId = "GlobalGainAdjFunction";
        private readonly IDeviceBrick deviceBrick;
        private readonly SystemDeviceBrick systemDeviceBrick;
        private readonly IParametersManagerPort systemExtraDataPm;

        public GlobalGainAdjFunction(ArchitectureLayer.Architecture.IArchitectureElement serviceOwner) :
            base(GlobalGainAdjFunction._FunctionModelId, GlobalGainAdjFunction._ServiceId, serviceOwner)
        {
            this.deviceBrick = (IDeviceBrick)serviceOwner;
            // Null when the parent is not a SystemDeviceBrick, in which case the next line throws
            // NullReferenceException during construction.
            this.systemDeviceBrick = this.DeviceBrick.ParentDevice as SystemDeviceBrick;
            this.systemExtraDataPm = this.SystemDeviceBrick.extraDataParametersManager;
        }

        public IDeviceBrick DeviceBrick
        {
            get { return this.deviceBrick; }
        }

        public SystemDeviceBrick SystemDeviceBrick
        {
            get { return this.systemDeviceBrick; }
        }

        public IParametersManagerPort SystemExtraDataPm
        {
            get { return this.systemExtraDataPm; }
        }

        protected override bool ExecuteFunction()
        {
            object[] dialogReturnResult;
            // Casts to the concrete DeviceBrick to reach FunctionManager. The configuration
            // argument is null when the path does not resolve to an IConfiguration, and the
            // dialog's return values are not used.
            dialogReturnResult = ((RENLAVO.SysDev.Architecture.DeviceBrick)this.DeviceBrick).FunctionManager.DisplayComplexDialogBox("AutoTuneTabPanelGlobalGainAdjDlg",
                                                                                          this.DeviceBrick.ParametersManager.GetElement("MDL#DeviceParameters|CFG#Main|CFG#CommandPanel|CFG#Additional panels|CFG#AutoTuneTabPanelGlobalGainAdj") as ParametersManager.Valorizations.Configurations.IConfiguration);

            return true;
        }
    }
}
