/*
 * Answers a stop-acquisition request for one device with a two-element result, a success flag
 * followed by an error text, chosen from the scope type named in the scope configuration. The
 * scope attributes come from the first argument of the first call and are kept for every later
 * call.
 */
#region Using directives

using System;

using RENLAVO.SysDev.Architecture;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;

using RENLAVO.SysDev.Scope.ScopeInterface;

using ParametersManager.Architecture;

using ParametersManager.Valorizations.Attributes;

#endregion

namespace RENLAVO.SysDev.Scope.Device
{
	// Add attribute in order to say that service is by default accessible from the SystemDevice, if definned
	[DefaultService(true)]
	public class DeviceStopAcquisition : SynchronousService
	{
		/// This constant must be synchronized with the services.xml file
		protected const string SERVICE_ID = "DeviceStopAcquisition";
		
		/// Reference on the device        
		protected readonly IDeviceBrick deviceBrick;

		private ScopeInterfaceAttributes scopeInterfaceAttrs = null;
		public ScopeInterfaceAttributes ScopeInterfaceAttrs
		{
			get { return scopeInterfaceAttrs; }
		}

		protected bool bInitialized = false;

		
		public DeviceStopAcquisition(DeviceBrick serviceOwner) : base(SERVICE_ID, serviceOwner)
		{
			deviceBrick = serviceOwner;
		}
		

		protected override object[] DoExecute(params object[] arguments)
		{
			// Only the first call reads arguments[0]; later calls reuse the cached attributes
			// whatever they pass.
			if (!bInitialized)
			{
				scopeInterfaceAttrs = arguments[0] as ScopeInterfaceAttributes;
				bInitialized = true;
			}

			object[] retVal = null;

			// For "SlowScope" the method reports success with an empty error text; the comparison
			// is exact and case-sensitive, so "slowscope" falls through to the unknown-type
			// branch.
			if (scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString().Equals("SlowScope"))
			{
				bool bStopAcquisitionSuccess = true;
				string strError = "";
				retVal = new object[2] { bStopAcquisitionSuccess, strError };
			}
			else if (scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString().Equals("FastScope"))
			{
				// not supported yet
				bool bStopAcquisitionSuccess = false;
				string strError = "Fast Scope Not Supported";
				retVal = new object[2] { bStopAcquisitionSuccess, strError };
			}
			else
			{
				bool bStopAcquisitionSuccess = false;
				string strError = "DeviceStopAcquisition: Unknown Scope Type";
				retVal = new object[2] { bStopAcquisitionSuccess, strError };
			}
			return retVal;
		}
	}
}
