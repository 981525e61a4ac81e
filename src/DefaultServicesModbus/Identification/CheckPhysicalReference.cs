namespace DefaultServicesModbus.Identification
{
	using RENLAVO.SysDev.Architecture;
	using ArchitectureLayer.Services;
	using ArchitectureLayer;
  using System;
  using ArchitectureLayer.Architecture;


	/// <summary>
	/// Default service to check the drive physical reference.
	/// </summary>
	[ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
	class CheckPhysicalReference : SynchronousService
	{
		const string SERVICE_ID = "CheckPhysicalReference";
		
		/// <summary>
		/// Create a new instance of CheckPhysicalReference.
		/// </summary>
		/// <param name="serviceOwner">The device in which the service sample is declared.</param>
		public CheckPhysicalReference(IDeviceBrick serviceOwner)
			: base(SERVICE_ID, serviceOwner)
		{
		}
		
		/// <summary>
		/// Always reports success without reading the drive reference.
		/// </summary>
		protected override object[] DoExecute(params object[] arguments)
		{  
      return new Object[] { true };
		}
	}
}
