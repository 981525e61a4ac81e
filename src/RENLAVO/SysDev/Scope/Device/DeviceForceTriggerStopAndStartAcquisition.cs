/*
 * Two synchronous services answer a scope request only from the name of the selected scope. Each
 * keeps the ScopeInterfaceAttributes object that came as the first argument of its first DoExecute
 * call. Every call then returns a two-element array holding a success flag and a message. Only
 * "SlowScope" reports success. "FastScope" and any other name report failure with a fixed text.
 * Both classes repeat the same logic and differ only in service ID, owner type and error text.
 */
using System;
using ArchitectureLayer;
using System.Resources;
using ArchitectureLayer.Architecture;
using Services = ArchitectureLayer.Services;

namespace RENLAVO.SysDev.Scope.Device
{
	#region Services
	#region DeviceForceTriggerStop
	[ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
	public class DeviceForceTriggerStop : Services.SynchronousService
	{
		#region Constants
		/// <summary>
		/// Passed to the base constructor as the identifier this service is registered under.
		/// </summary>
		private const String SERVICE_ID = "DeviceForceTriggerStop";
		#endregion

		#region Private members variables
		private readonly RENLAVO.SysDev.Architecture.DeviceBrick deviceBrick;

		private RENLAVO.SysDev.Scope.ScopeInterface.ScopeInterfaceAttributes scopeInterfaceAttrs;

		/// <summary>
		/// Set by the first DoExecute call; later calls ignore their arguments and reuse the
		/// attributes captured then.
		/// </summary>
		protected bool bInitialized = false;
		#endregion

		#region Properties
		public RENLAVO.SysDev.Scope.ScopeInterface.ScopeInterfaceAttributes ScopeInterfaceAttrs
		{
			get { return scopeInterfaceAttrs; }
		}
		
		#endregion

		#region Constructors

		public DeviceForceTriggerStop(RENLAVO.SysDev.Architecture.DeviceBrick serviceOwner)
			: base(SERVICE_ID, serviceOwner)
		{
			deviceBrick = serviceOwner;
		}

		#endregion

		#region Services

		/// <summary>
		/// Returns {success, message}: a selected scope of "SlowScope" gives {true, ""},
		/// "FastScope" gives {false, "Fast Scope Not Supported"}, anything else gives {false, the
		/// unknown-type text}.
		/// </summary>
		protected override object[] DoExecute(params object[] arguments)
		{


			if (!this.bInitialized)
			{
				// If the first argument is not a ScopeInterfaceAttributes, "as" stores null while
				// the flag below is still set, so the comparison that follows throws on this call
				// and on every later one; an empty argument array throws here instead.
				scopeInterfaceAttrs = arguments[0] as ScopeInterface.ScopeInterfaceAttributes;
				
				this.bInitialized = true;
			}

			object[] returnedObjects = null; 
			// String.Equals is ordinal and case-sensitive, so "slowscope" falls through to the
			// unknown-type branch.
			if (this.scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString().Equals("SlowScope"))
			{
				returnedObjects = new object[2] { true, string.Empty };

			}
			else if (this.scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString().Equals("FastScope"))
			{
				returnedObjects = new object[2] { false, "Fast Scope Not Supported" };

			}
			else
			{
				String strErreur = "DeviceForceTriggerStop: Unknown Scope Type";
				returnedObjects = new object[2] { false, strErreur };	
			}
			return returnedObjects;
		}
		#endregion
		
	}
	#endregion


	#region DeviceStartAcquisition
	[ArchitectureLayer.Architecture.Attributes.DefaultServiceAttribute(true)]
	public class DeviceStartAcquisition : Services.SynchronousService
	{
		#region Constants
		/// <summary>
		/// Unlike the stop service, this ID is protected, and the owner below is held through the
		/// IDeviceBrick interface rather than the concrete DeviceBrick.
		/// </summary>
		protected const String SERVICE_ID = "DeviceStartAcquisition";
		#endregion

		#region Private members variables
		protected readonly RENLAVO.SysDev.Architecture.IDeviceBrick deviceBrick;

		private RENLAVO.SysDev.Scope.ScopeInterface.ScopeInterfaceAttributes scopeInterfaceAttrs;

		protected bool bInitialized = false;
		#endregion

		#region Properties
		public RENLAVO.SysDev.Scope.ScopeInterface.ScopeInterfaceAttributes ScopeInterfaceAttrs
		{
			get { return scopeInterfaceAttrs; }
		}

		#endregion

		#region Constructors

		public DeviceStartAcquisition(RENLAVO.SysDev.Architecture.IDeviceBrick serviceOwner)
			: base(SERVICE_ID, serviceOwner)
		{
			this.deviceBrick = serviceOwner;
		}

		#endregion

		#region Services

		/// <summary>
		/// Same first-call capture and scope-name branching as the stop service, with its own error
		/// text.
		/// </summary>
		protected override object[] DoExecute(params object[] arguments)
		{


			if (!this.bInitialized)
			{
				this.scopeInterfaceAttrs = arguments[0] as ScopeInterface.ScopeInterfaceAttributes;
				
				this.bInitialized = true;
			}

			object[] returnedObjects = null;
			if (this.scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString().Equals("SlowScope"))
			{
				returnedObjects = new object[2] { true, string.Empty };
				
			}
			else if (this.scopeInterfaceAttrs.ScopeConfig.SelectedScopeAttr.AsString().Equals("FastScope"))
			{
				returnedObjects = new object[2] { false, "Fast Scope Not Supported" };

			} 
			else 
			{
				// The service name is part of the message, so a caller can tell which of the two
				// services rejected the scope type.
				String strErreur = "DeviceStartAcquisition: Unknown Scope Type";
				returnedObjects = new object[2] { false, strErreur };	
			}
			return returnedObjects;
		}
		#endregion
		
	}
	#endregion

	#endregion

}
