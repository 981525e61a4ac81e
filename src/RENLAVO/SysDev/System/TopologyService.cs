using System.Collections.Generic;

using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture;

namespace RENLAVO.SysDev.System
{
	/// <summary>
	/// Service allowing to update the topology after a user action, in order to reflect changes.
	/// </summary>
	public class TopologyService : SynchronousService
	{
		public const string SERVICE_ID = "TopologyService";
		
		public TopologyService (IServiceOwner serviceOwner) : base(SERVICE_ID, serviceOwner)
		{
		}
		
		/// <summary>
		/// Perform the topology service
		/// </summary>
		/// <param name="arguments">Arg[0] (TopologyServiceType) = indicate which service to perform among "before", "after" topology update</param>
		/// <param name="arguments">Arg[1] (Dictionary of topology elements) = A list of key/value : the key is the device or extra module type, the value the absolute channel offset</param>
		/// <returns> </returns>		
		protected override object[] DoExecute(params object[] arguments)
		{
			// Any first argument that is not a TopologyServiceType is treated as None and the call
			// does nothing.
			TopologyServiceType servType = TopologyServiceType.None;
			
			if(typeof(TopologyServiceType).IsInstanceOfType(arguments[0])) {
				servType = (TopologyServiceType)arguments[0];
			}
			
			switch(servType)
			{
				case TopologyServiceType.None :
				{
					return new object[0];
				}
				case TopologyServiceType.BeforeTopologyUpdate :
				{
					// The "as" cast yields null when an argument is missing its expected type, so
					// overrides must handle null dictionaries.
					Dictionary<string, string> toBeUnloaded = arguments[1] as Dictionary<string, string>;
					Dictionary<string, string> toBeLoaded = arguments[2] as Dictionary<string, string>;
					this.BeforeTopologyUpdate (toBeUnloaded, toBeLoaded);
					return new object[0];
			    }
				case TopologyServiceType.AfterTopologyUpdate :
				{
					Dictionary<string, string> unloaded = arguments[1] as Dictionary<string, string>;
					Dictionary<string, string> loaded = arguments[2] as Dictionary<string, string>;
					this.AfterTopologyUpdate (unloaded, loaded);
					return new object[0];
			    }
				default :
				{
					return new object[0];
				}
			}
		}
		
		/// <summary>
		/// Empty hooks; subclasses override the ones they need.
		/// </summary>
		protected virtual void BeforeTopologyUpdate (Dictionary<string, string> devicesToBeUnloaded, Dictionary<string, string> devicesToBeLoaded)
		{
		}

		protected virtual void AfterTopologyUpdate (Dictionary<string, string> unloadedDevices, Dictionary<string, string> loadedDevices)
		{
		}
	}
}
