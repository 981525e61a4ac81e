/*
 * Implements a synchronous service that never touches the device. BeforeExecute always lets
 * execution proceed, and DoExecute always reports success with an empty message.
 */
using System.Diagnostics;

namespace servo4scope.Services
{
	public class DeviceConfigureAcquisitionV1 : ArchitectureLayer.Services.SynchronousService
	{
		protected const string SERVICE_ID = "DeviceConfigureScope";
		protected readonly RENLAVO.SysDev.Architecture.IDeviceBrick deviceBrick;
		protected bool bInitialized = false;

		Stopwatch stopwatch = new Stopwatch();
		Stopwatch globalStopwatch= new Stopwatch();

		RENLAVO.SysDev.Scope.ScopeInterface.ScopeInterfaceAttributes scopeInterfaceAttrs;

		public DeviceConfigureAcquisitionV1(RENLAVO.SysDev.Architecture.IDeviceBrick serviceOwner)
			: base("DeviceConfigureScope", serviceOwner)
		{
			// For a SystemDeviceBrick owner the constructor returns before the assignment, so
			// deviceBrick keeps its default null.
			if (serviceOwner is RENLAVO.SysDev.Architecture.SystemDeviceBrick)
				return;

			deviceBrick = serviceOwner;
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
			// The result layout matches the other scope services: element 0 is the success flag
			// and element 1 the message.
			return new object[]{true, string.Empty};
		}



	}




}
