/*
 * Restarts the drive by running the owning device brick's restart service synchronously.
 */
using RENLAVO.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture;

namespace Servo4.ApplicativeFunctions.RestartDrive
{
	public class RestartDriveManager :RENLAVO.SysDev.Device.FunctionService
	{
		IDeviceBrick deviceBrick;
		SystemDeviceBrick systemDeviceBrick;
        private const string _FunctionId = "RestartDriveFunction";

        private const string _ServiceId = "RestartDriveFunction"; 

		private const string _RestartDriveServiceId = "RestartDriveService";

		public RestartDriveManager(IArchitectureElement serviceOwner)
			: base(ApplicativeFunctions.RestartDrive.RestartDriveManager._FunctionId, ApplicativeFunctions.RestartDrive.RestartDriveManager._ServiceId, serviceOwner)
		{
            // The owner must be an IDeviceBrick, or this cast throws InvalidCastException.
            deviceBrick = ((RENLAVO.SysDev.Architecture.IDeviceBrick)serviceOwner);
            systemDeviceBrick = this.deviceBrick.ParentDevice as RENLAVO.SysDev.Architecture.SystemDeviceBrick;		
		}

		protected override bool ExecuteFunction()
		{
            // Blocks until the service call returns, then reports true without checking any
            // result.
            deviceBrick.ExecuteSynchronousDeviceService(_RestartDriveServiceId, true);
            return true;
		}
	}
}
