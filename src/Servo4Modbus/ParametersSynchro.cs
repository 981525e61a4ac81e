using RENLAVO.Servo4Modbus;

namespace Servo4Modbus
{
	/// <summary>
	/// Looping service for the parameters synchronisation.
	/// </summary>
	[ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)] 
	public class ParametersSynchro : Servo4AsynchronousServiceLoop
	{
		/// <summary>
		/// Default Id for the ParametersSynchro
		/// </summary>
		public const string SERVO3_MODBUS_PARAMETERS_SYNCHRO_ID = "ParametersSynchro";
		
		/// <summary>
		/// Path to the WaitTime parameter of the parameters synchronisation service
		/// </summary>
		string ParameterSynchroWaitTimePath = "MDL#ConnectionDatabase|CFG#Times|PRM#ParametersSynchroService|ATB#WaitTime" ;
		
		public ParametersSynchro(RENLAVO.SysDev.Architecture.IDeviceBrick serviceOwner)
			: base(SERVO3_MODBUS_PARAMETERS_SYNCHRO_ID, serviceOwner)
		{
			Servo4Debug.DebugOutput.WriteDebug("ParametersSynchro:" + serviceOwner.FullId);
		}
		
		public override string WaitTimeParameterPath {
			get { return this.ParameterSynchroWaitTimePath;}
		}
		
		public override object[] AfterRun(bool interupted, params object[] arguments)
		{
			base.AfterRun(interupted, arguments);
			return new object[] { true };
		}
		
		public override bool BeforeRun(params object[] arguments)
		{
			// Provide a default "WaitTime" time
			base.ChangeWaitTime(10000);
			base.BeforeRun(arguments);
			// Always true, as this service has no sub-devices to initialize.
			return true;
		}
		
		/// <summary>
		/// Each step only writes a debug line; no parameters are synchronized here.
		/// </summary>
		protected override void DoOneStep()
		{
			Servo4Debug.DebugOutput.WriteDebug("ParametersSynchro:DoOneStep()");
		}
	}
}
