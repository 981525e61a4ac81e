using System;

using RENLAVO.SysDev.Architecture ;
using ParametersManager.Valorizations.Attributes;

using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture;

namespace RENLAVO.SysDev.System
{	
	/// <summary>
	/// Service storing the list of supported protocols.
	/// </summary>
	[DefaultService(true)]
	internal class SetSupportedProtocols : SynchronousService
	{
		private SystemDeviceBrick systemDevice;
		
		private string SUPPORTED_PROTOCOLS_PATH = "MDL#Environment|CFG#ApplicativeStates|ATB#SupportedProtocols";
		
		
		public SetSupportedProtocols(IServiceOwner serviceOwner) : base("SetSupportedProtocols", serviceOwner)
		{
			// Becomes null when the owner is not a SystemDeviceBrick, and DoExecute would then
			// throw.
			systemDevice = serviceOwner as SystemDeviceBrick;
		}
		
		/// <summary>
		/// Store the supported protocols list
		/// </summary>
		/// <param name="arguments">
		/// Arg[0] (string) = supported protocols list in AML logical format without the aml header.
		/// 
		/// </param>
		/// <returns>result[0] = "true" if the list was stored, an empty string otherwise</returns>		
		protected override object[] DoExecute(params object[] arguments)
		{
			string result = string.Empty;
			// A non-string argument becomes null and is still stored.
			string protocols = arguments[0] as string;
			IAttribute supportedProtocolsAttribute = this.systemDevice.extraDataParametersManager.GetAttribute(SUPPORTED_PROTOCOLS_PATH);
			if(supportedProtocolsAttribute != null)
			{
				supportedProtocolsAttribute.ChangeFrom(this, protocols);
				// Empty string, not "false", means the attribute path was not found.
				result = "true";
			}

			return new object[] { result };
		}
	}
}
