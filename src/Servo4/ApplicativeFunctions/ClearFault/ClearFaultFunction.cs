/*
 * Runs the clear-fault function for a drive. It asks the system device's function manager to open
 * a message dialog naming the clear-fault service and the path of that service's parameter long
 * label. ExecuteFunction must run first, because it caches the drive and reads the parent system
 * device that ShowDialog needs. Without that, ShowDialog shows nothing and returns null.
 */
using System;
using System.Windows.Forms;
using ParametersManager;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Architecture;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using Linker;
using Servo4;
using Servo4.ApplicativeFunctions.Interfaces;
using GUIDeviceLibrary;
using RENLAVO.SysDev;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using RENLAVO.FM;
using RENLAVO.FM.Architecture;

namespace Servo4.ApplicativeFunctions.ClearFault
{
    internal class ClearFaultFunction : FunctionService, ISpecificFunction
    {
        private const string _ClearFaultsServiceId = "ClearFaultService";

        private const string _ERRADM_DELALL_LongLabel_Path = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P4_10|ATB#LongLabel";

        private const string _FunctionId = "ClearFaultFunction";

        private const string _ServiceId = "ClearFaultFunction";

        /// <summary>
        /// Taken from the owner on the first ExecuteFunction and kept for every later call.
        /// </summary>
        private DeviceBrick drive;

        /// <summary>
        /// Re-read from the drive's parent on each ExecuteFunction; ShowDialog uses it to reach the
        /// function manager.
        /// </summary>
        private SystemDeviceBrick systemDeviceBrick;

        public ClearFaultFunction(IArchitectureElement serviceOwner) : base("ClearFaultFunction", "ClearFaultFunction", serviceOwner)
        {
        }

        public string RelatedServiceParameterLongLabelPath
        {
            get
            {
                return _ERRADM_DELALL_LongLabel_Path;
            }
        }

        public string ServiceToLaunch
        {
            get
            {
                return _ClearFaultsServiceId;
            }
        }

        public object[] ShowDialog(IDeviceBrick deviceBrick, string serviceToLaunch, string serviceLongLabelPath)
        {
            object[] objects = null;
            try
            {
                // With no system device or no function manager, no dialog opens and null is
                // returned.
                IFunctionsProvider functionsProvider = this.systemDeviceBrick != null ? this.systemDeviceBrick.FunctionManager : null;
                if (functionsProvider != null)
                {
                    objects = functionsProvider.DisplayComplexDialogBox("MessagePanelId", deviceBrick, serviceToLaunch, serviceLongLabelPath);
                }
            }
            catch (Exception exception)
            {
                // The exception is logged and not rethrown, so the caller also gets null in this
                // case.
                Servo4Debug.DebugOutput.WriteException(exception);
            }
            return objects;
        }

        protected override bool ExecuteFunction()
        {
            // The function reports success in every case, even when no drive or system device was
            // found and no dialog opened.
            bool flag = true;
            if (this.drive == null)
            {
                this.drive = base.owner as DeviceBrick;
            }
            if (this.drive != null)
            {
                this.systemDeviceBrick = this.drive.ParentDevice as SystemDeviceBrick;
                if (this.systemDeviceBrick != null)
                {
                    this.ShowDialog(this.drive, this.ServiceToLaunch, this.RelatedServiceParameterLongLabelPath);
                }
            }
            return flag;
        }
    }
}
