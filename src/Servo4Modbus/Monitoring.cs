/*
 * Runs a loop that walks the whole device tree below the owning system device and, on each step,
 * executes the synchronous "DeviceMonitoring" service of every sub-device that has one. BeforeRun
 * sets a default wait of 300 and initialises those services. AfterRun detaches the wait-time
 * handler and ends them. The three recursive helpers visit devices in the same depth-first order.
 * They skip a device without the service but still descend into its children.
 */
using RENLAVO.Servo4Modbus;

namespace Servo4Modbus
{
	/// <summary>
	/// Looping service running the device monitoring of all sub-devices.
	/// </summary>
	[ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)] 
	public class Monitoring : Servo4AsynchronousServiceLoop
	{
		/// <summary>
		/// Default Id for the Monitoring
		/// </summary>
		public const string SERVO3_MODBUS_MONITORING_ID = "Monitoring";
		const string DEVICEMONITORING_SERVICEID = "DeviceMonitoring";
		
		readonly RENLAVO.SysDev.Architecture.SystemDeviceBrick systemDevice = null;
		
		/// <summary>
		/// Path to the WaitTime parameter of the monitoring service
		/// </summary>
		string MonitoringWaitTimePath = "MDL#ConnectionDatabase|CFG#Times|PRM#MonitoringService|ATB#WaitTime" ;
		
		public Monitoring(RENLAVO.SysDev.Architecture.IDeviceBrick serviceOwner)
			: base(SERVO3_MODBUS_MONITORING_ID, serviceOwner)
		{
			Servo4Debug.DebugOutput.WriteDebug("Monitor " + serviceOwner.FullId);
			
			// The value is null when the owner is not a SystemDeviceBrick, and then every helper
			// does nothing and BeforeRun returns true.
			systemDevice = (owner as RENLAVO.SysDev.Architecture.SystemDeviceBrick);
		}
		
		public override string WaitTimeParameterPath {
			get { return this.MonitoringWaitTimePath;}
		}
		
		public override object[] AfterRun(bool interupted, params object[] arguments)
		{
			base.AfterRun(interupted, arguments);
			FinalizeSubDevices(arguments, systemDevice);
			return new object[] { true };
		}
		
		public override bool BeforeRun(params object[] arguments)
		{
			// Provide a default "WaitTime" time
			base.ChangeWaitTime(300);
			// The default is set first so that a value from the configured attribute, when the
			// base finds one, replaces it.
			base.BeforeRun(arguments);
			return InitializeSubDevices(arguments, systemDevice);
		}
		
		protected override void DoOneStep()
		{
			Servo4Debug.DebugOutput.WriteDebug("Monitoring:DoOneStep()");
			MonitorSubDevices(systemDevice);
		}
		
		static void FinalizeSubDevices(object[] arguments, RENLAVO.SysDev.Architecture.IDeviceBrick device)
		{
			if (device != null &&
			    device.SubDevices != null)
			{
				foreach (RENLAVO.SysDev.Architecture.IDeviceBrick deviceBrick in device.SubDevices.Values)
				{
					if (deviceBrick.SynchronousServiceExists(DEVICEMONITORING_SERVICEID))
					{
						// The parent's service is ended before its children are visited, mirroring
						// the order of initialisation.
						deviceBrick.EndSynchronousDeviceService(DEVICEMONITORING_SERVICEID, arguments);
					}
					FinalizeSubDevices(arguments, deviceBrick);
				}
			}
		}
		
		static bool InitializeSubDevices(object[] arguments, RENLAVO.SysDev.Architecture.IDeviceBrick device)
		{
			bool result = true;
			
			if (device != null &&
			    device.SubDevices != null)
			{
				foreach (RENLAVO.SysDev.Architecture.IDeviceBrick deviceBrick in device.SubDevices.Values)
				{
					if (deviceBrick.SynchronousServiceExists(DEVICEMONITORING_SERVICEID))
					{
						// Only results at this level are combined with &=. For example, true from
						// one child and false from another gives false.
						result &= deviceBrick.InitSynchronousDeviceService(DEVICEMONITORING_SERVICEID, arguments);
					}
					// The value this recursive call returns is not added to result.
					InitializeSubDevices(arguments, deviceBrick);
				}
			}
			return result;
		}
		
		static void MonitorSubDevices(RENLAVO.SysDev.Architecture.IDeviceBrick device)
		{
			// One empty argument array is shared by all services called at this level, and each
			// recursive call creates its own.
			object[] arguments = new object[0] { };
			
			if (device != null &&
			    device.SubDevices != null)
			{
				foreach (RENLAVO.SysDev.Architecture.IDeviceBrick deviceBrick in device.SubDevices.Values)
				{
					if (deviceBrick.SynchronousServiceExists(DEVICEMONITORING_SERVICEID))
					{
						deviceBrick.ExecuteSynchronousDeviceService(DEVICEMONITORING_SERVICEID, arguments);
					}
					MonitorSubDevices(deviceBrick);
				}
			}
		}
	}
}
