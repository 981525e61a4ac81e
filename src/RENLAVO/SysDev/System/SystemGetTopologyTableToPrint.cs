using RENLAVO.SysDev.Architecture;

using ArchitectureLayer.Architecture.Attributes;

namespace RENLAVO.SysDev.System
{
	/// <summary>
	/// Default topology table print service of the system device.
	/// </summary>
	[DefaultService(true)]
	internal class SystemGetTopologyTableToPrint : GetTopologyTableToPrint
	{
		/// <summary>
		/// Uses the base defaults: no image paths and no descriptors, so it produces an empty
		/// table.
		/// </summary>
		public SystemGetTopologyTableToPrint(IDeviceBrick serviceOwner) : base(serviceOwner)
		{
		}
	}
}
