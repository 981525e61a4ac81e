using System;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Architecture;

namespace RENLAVO.SysDev.System
{
	/// <summary>
	/// Service that checks whether a warm start of the device is in progress.
	/// </summary>
	[ArchitectureLayer.Architecture.Attributes.DefaultService(true)]
	public class CheckDeviceInReBootState : SynchronousService
	{
        #region Constants

		private const string _WARM_START_IN_PROGRESS = "MDL#Environment|CFG#ApplicativeStates|ATB#WarmStartInProgress";
        #endregion

        #region Members
		private SystemDeviceBrick systemDevice;
        #endregion // Members

		///<summary>
		/// Create a new instance of the class.
		///</summary>
		///<param name="serviceOwner">Service owner</param>
		public CheckDeviceInReBootState(IServiceOwner serviceOwner)
			:
			base("CheckDeviceInReBootState", serviceOwner)
		{
			this.systemDevice = serviceOwner as SystemDeviceBrick;
		}


        ///<summary>
        /// Executes service's underlying code. Either by a thread or method call.</summary>
        ///<overrides>ArchitectureLayer.Services.SynchronousService.DoExecute</overrides>
        ///<param name="parameters">Execution parameters</param>
        ///<returns>Execution results</returns>
		protected override object[] DoExecute(params object[] arguments)
		{
            bool bIsInReboot = false;
            // A missing attribute, or one that is not boolean, is treated as not rebooting.
            BooleanAttribute warmStart = this.systemDevice.extraDataParametersManager.GetAttribute(_WARM_START_IN_PROGRESS) as BooleanAttribute;
            if (warmStart != null)
            {
                bIsInReboot = warmStart.AsBoolean();
            }
            return new object[] { bIsInReboot };
		}
    }
}
