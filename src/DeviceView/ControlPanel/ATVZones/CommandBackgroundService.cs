using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace DeviceView.ControlPanel.ATVZones
{
	//
	// Summary:
	//     Management of AtvRun zone
	internal class CommandBackgroundService : AsynchronousServiceLoop
	{
		//
		// Summary:
		//     Management of AtvRun zone
		private const string SERVICE_ID = "CommandBackGroundManager";

		//
		// Summary:
		//     Management of AtvRun zone
		private object[] arguments;

		//
		// Summary:
		//     Management of AtvRun zone
		private ushort speedFrequency = 500;

		//
		// Summary:
		//     Management of AtvRun zone
		public CommandBackgroundService(IDeviceBrick serviceOwner)
			: base("CommandBackGroundManager", serviceOwner)
		{
		}

		//
		// Summary:
		//     Management of AtvRun zone
		public override bool BeforeRun(params object[] arguments)
		{
			// Sets the loop wait time to speedFrequency (500) and keeps the arguments for every
			// step.
			base.ChangeWaitTime(speedFrequency);
			this.arguments = arguments;
			return true;
		}

		//
		// Summary:
		//     Management of AtvRun zone
		public override object[] AfterRun(bool interupted, params object[] arguments)
		{
			// Always reports true, whether or not the loop was interrupted.
			return new object[1]
			{
				   true
			};
		}

		//
		// Summary:
		//     Management of AtvRun zone
		protected override void DoOneStep()
		{
			// Each step runs the internal service with the same arguments. The loop stops only
			// when it returns boolean false; null or non-boolean results keep it going.
			object[] serviceResults = kernel.ServicesManager.ExecuteInternalService("CommandBackGroundManager", arguments);
			if (serviceResults != null && serviceResults[0] is bool)
			{
				bool keepRunning = (bool)serviceResults[0];
				if (!keepRunning)
				{
					Stop();
				}
			}
		}
	}
}
