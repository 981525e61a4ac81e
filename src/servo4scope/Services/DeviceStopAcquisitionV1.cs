/*
 * Stops scope acquisition on the drive device by writing 0 to the scope command parameter and
 * downloading it. The constructor resolves that attribute only for a non-system owner whose
 * DeviceId is "DEV#Drive", and DoExecute returns success without writing for any other DeviceId.
 */
using System.Diagnostics;


namespace servo4scope.Services
{
	public class DeviceStopAcquisitionV1 : ArchitectureLayer.Services.SynchronousService
	{
		protected const string SERVICE_ID = "DeviceStopAcquisition";
		protected readonly RENLAVO.SysDev.Architecture.IDeviceBrick deviceBrick;
		protected bool bInitialized = false;

		ParametersManager.Valorizations.Attributes.IAttribute fScopeCommandAttr;

		Stopwatch stopwatch = new Stopwatch();
		Stopwatch globalStopwatch = new Stopwatch();

		RENLAVO.SysDev.Scope.ScopeInterface.ScopeInterfaceAttributes scopeInterfaceAttrs;

		public DeviceStopAcquisitionV1(RENLAVO.SysDev.Architecture.IDeviceBrick serviceOwner)
			: base("DeviceStopAcquisition", serviceOwner)
		{
			// deviceBrick is assigned before the early returns so DoExecute can always check
			// DeviceId.
			this.deviceBrick = serviceOwner;

			if (serviceOwner is RENLAVO.SysDev.Architecture.SystemDeviceBrick)
				return;

			if (serviceOwner.DeviceId != "DEV#Drive")
				return;

			fScopeCommandAttr = deviceBrick.ParametersManager.GetElement(
				"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_11|ATB#Value") as
					ParametersManager.Valorizations.Attributes.IAttribute;
		}

		public RENLAVO.SysDev.Scope.ScopeInterface.ScopeInterfaceAttributes ScopeInterfaceAttrs
		{
			get { return scopeInterfaceAttrs; }
		}

		public override bool BeforeExecute()
		{
			return true;
		}

		public override void EndExecute()
		{

		}

		protected override object[] DoExecute(params object[] arguments)
		{
			object[] resultArray;

			if (deviceBrick.DeviceId != "DEV#Drive")
			{
				return new object[]{true, string.Empty};
			}

			if (!bInitialized)
			{
				// Captured from the first drive call only; later calls ignore their arguments.
				scopeInterfaceAttrs = arguments[0] as RENLAVO.SysDev.Scope.ScopeInterface.ScopeInterfaceAttributes;
				bInitialized = true;
			}

			fScopeCommandAttr.ChangeFrom(this, 0);
			// DownloadParameter is given the attribute's parent parameter, which pushes the new
			// value to the device.
			resultArray = deviceBrick.ExecuteSynchronousDeviceService("DownloadParameter",fScopeCommandAttr.Parent);
			if (resultArray != null)
			{
				// A failed download is reported to the caller as a failure.
				bool result = (bool)resultArray[0];
				// A null result from the download counts as success; only an explicit false fails.
				if (!result)
					return new object[]{false, string.Empty};
			}

			return new object[]{true, string.Empty};
		}



	}


}
