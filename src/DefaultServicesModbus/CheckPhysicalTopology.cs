namespace DefaultServicesModbus
{
	using System;
	using RENLAVO.SysDev.Architecture;
	using ArchitectureLayer.Services;
	using ArchitectureLayer;
  using ArchitectureLayer.Architecture;


	/// <summary>
	/// Default service to check the physical topology.
	/// </summary>
	[ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
	class CheckPhysicalTopology : SynchronousService
	{
		const string SERVICE_ID = "CheckPhysicalTopology";
		
		/// <summary>
		/// Create a new instance of CheckPhysicalTopology.
		/// </summary>
		/// <param name="serviceOwner">The device in which the service sample is declared.</param>
		public CheckPhysicalTopology(IDeviceBrick serviceOwner)
			: base(SERVICE_ID, serviceOwner)
		{
		}
		
		/// <summary>
		/// Always reports success without talking to the device.
		/// </summary>
		protected override object[] DoExecute(params object[] arguments)
		{  
      return new Object[] { true };
		}
	}
}
