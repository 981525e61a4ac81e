namespace RENLAVO.DefaultServicesModbus
{
	using System;

	using RENLAVO.SysDev.Architecture;

  using ArchitectureLayer.Services;
	using ArchitectureLayer;
	using ArchitectureLayer.Architecture;

	/// <summary>
	/// DefaultService for download system
	/// </summary>
	[ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
	public class DefaultDownloadDrive: AsynchronousService
	{
		private readonly IDeviceBrick systemDevice;
		bool downloadSuceeded;
		private delegate object [] ExecSyncService(string serviceId, params Object[] arguments);
    const string SERVICE_ID = "DownloadSystem";
		/// <summary>
		/// Create a new instance of DefaultDownloadDrive.
		/// </summary>
		/// <param name="serviceOwner">The system in which the service sample is declared.</param>
		public DefaultDownloadDrive(RENLAVO.SysDev.Architecture.IDeviceBrick serviceOwner): base(SERVICE_ID, serviceOwner)
		{
			this.systemDevice = serviceOwner;
		}
		

		public override bool BeforeRun(params object[] arguments)
		{
		//we do not check services before running this service
			return (true);
		}
	    
		public override object[] AfterRun(bool interupted, params object[] arguments)
		{
			return new object[]{downloadSuceeded};
		}
		
		/// <summary>
		/// The result is kept in a field and returned by AfterRun.
		/// </summary>
		protected override void OnRun(params object[] arguments)
		{
			downloadSuceeded = LaunchDownload(systemDevice);
		}
		
		/// <summary>
		/// Recursive method that execute the download of the physical device
		/// </summary>
		/// <param name="device">The device that need to be downloaded</param>
		private bool LaunchDownload(RENLAVO.SysDev.Architecture.IDeviceBrick device )
		{
			object [] results = new object[1]{true};
			//check if the device has a service called DOWNLOAD to execute this service instead of default download implementation
			if(device.SynchronousServiceExists("DownloadDevice") == true)
			{
				//call this service
				results = device.ExecuteSynchronousDeviceService("DownloadDevice");
			}
			//call Download method on its subdevices
			bool globalResult = (bool)results[0];
			foreach(IDeviceBrick subDevice in device.SubDevices.Values)
			{
				globalResult &= LaunchDownload(subDevice);
			}
			return globalResult;
		}
	}
}
