/*
 * Opens the user-level panel modally as a function service. The constructor resolves the owning
 * device brick, its parent system brick and that brick's extra-data parameters manager, and
 * exposes them read-only through properties. ExecuteFunction passes this manager to the panel.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using ParametersManager.Architecture;

namespace Servo4.ApplicativeFunctions.SetUserLevel
{
    public class SetUserLevelManager : FunctionService
    {
        #region Members
        private readonly IDeviceBrick deviceBrick ;
        private readonly SystemDeviceBrick systemDeviceBrick ;
        private readonly IParametersManagerPort systemExtraDataPm ;

        public const string _FunctionModelId = "SetUserLevelFunction";
        public const string _ServiceId = "SetUserLevelFunction"; 
        #endregion

        public SetUserLevelManager( IArchitectureElement serviceOwner )
            : base(SetUserLevelManager._FunctionModelId, SetUserLevelManager._ServiceId, serviceOwner)
        {
            // The owner must be an IDeviceBrick, or the cast throws InvalidCastException.
            deviceBrick = ((RENLAVO.SysDev.Architecture.IDeviceBrick)serviceOwner);
            // If the parent is not a SystemDeviceBrick, the as-cast yields null and the next line
            // throws when it reads extraDataParametersManager.
            systemDeviceBrick = this.DeviceBrick.ParentDevice as RENLAVO.SysDev.Architecture.SystemDeviceBrick;
            systemExtraDataPm = this.SystemDeviceBrick.extraDataParametersManager;
        }

        public IDeviceBrick DeviceBrick
        {
            get { return deviceBrick; }
        }

        public SystemDeviceBrick SystemDeviceBrick
        {
            get { return systemDeviceBrick; }
        }

        public IParametersManagerPort SystemExtraDataPm
        {
            get { return systemExtraDataPm; }
        }

        protected override bool ExecuteFunction()
        {
            bool cancel = false;
            // ShowModal blocks until the panel closes. cancel is never changed, so this always
            // returns false, whatever the panel's outcome.
            SetUserLevelPanel.ShowModal(this);
            return cancel;
        }
     }
}
