using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using ParametersManager.Tools;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Properties;

namespace RENLAVO.SysDev.System
{
	/// <summary>
	/// Class SystemTopologyService : Subservice to manage the topology 
	/// </summary>
	[ArchitectureLayer.Architecture.Attributes.DefaultService(true)]
	internal class SystemTopologyService : TopologyService
	{
			/// <summary>
			/// Create a new instance of the class.
			/// </summary>
			/// <param name="serviceOwner">The service's owner</param>
			public SystemTopologyService(IDeviceBrick serviceOwner)
				:
				base(serviceOwner)
			{
			}
	}
}
