namespace RENLAVO.DefaultServicesModbus
{
	using System;
	using RENLAVO.SysDev.Architecture;
  using ArchitectureLayer.Services;
	using ArchitectureLayer;
	using ArchitectureLayer.Architecture;

	/// <summary>
	/// DefaultService for Uploading system
	/// </summary>
	[ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
	public class DefaultUploadDrive: AsynchronousService
	{
		private readonly IDeviceBrick systemDevice;
		bool uploadSuceeded;
		private delegate object [] ExecSyncService(string serviceId, params Object[] arguments);
    const string SERVICE_ID = "UploadSystem";	
		
		/// <summary>
		/// Create a new instance of DefaultUploadDrive.
		/// </summary>
		/// <param name="serviceOwner">The system in which the service sample is declared.</param>
		public DefaultUploadDrive(RENLAVO.SysDev.Architecture.IDeviceBrick serviceOwner): base(SERVICE_ID, serviceOwner)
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
			return new object[]{uploadSuceeded};
		}
		
		/// <summary>
		/// The result is kept in a field and returned by AfterRun.
		/// </summary>
		protected override void OnRun(params object[] arguments)
		{
			uploadSuceeded = LaunchUpload(systemDevice);
		}
		
		/// <summary>
		/// Recursive method that execute the upload of the physical device
		/// </summary>
		/// <param name="device">The device that need to be uploaded</param>
		private bool LaunchUpload(RENLAVO.SysDev.Architecture.IDeviceBrick device )
		{
			object [] results = new object[1]{true};
			//check if the device has a service called UPLOAD to execute this service instead of default upload implementation
			if(device.SynchronousServiceExists("UploadDevice") == true)
			{
				//call this service
				results = device.ExecuteSynchronousDeviceService("UploadDevice");
			}
			//call Upload method on its subdevices
			bool globalResult = (bool)results[0];
			foreach(IDeviceBrick subDevice in device.SubDevices.Values)
			{
				globalResult &= LaunchUpload(subDevice);
			}
			return globalResult;
		}
	}
}
