/*
 * Starts the copy named CopyOneToTwo by having the system device's function manager open a message
 * dialog. The dialog names CopyOneToTwoService and the long label of the PARASETCOPY parameter;
 * the copy itself is left to that service. On every call, ExecuteFunction reads the owner and its
 * parent system device before calling ShowDialog, which needs systemDeviceBrick to be set.
 * Exceptions from the dialog are logged and give a null result.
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

namespace Servo4.ApplicativeFunctions.CopyControllerSet
{
    public class CopyOneToTwo : FunctionService, ISpecificFunction
    {
        private const string _CopyOneToTwoLongLabel_Path = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_CTRLG_PARASETCOPY|ATB#LongLabel";

        private const string _CopyOneToTwoServiceId = "CopyOneToTwoService";

        private const string _FunctionId = "CopyOneToTwoFunction";

        private const string _ServiceId = "CopyOneToTwoFunction";

        /// <summary>
        /// Overwritten with the owner cast on each ExecuteFunction; null when the owner is not a
        /// DeviceBrick.
        /// </summary>
        private DeviceBrick deviceBrick;

        private SystemDeviceBrick systemDeviceBrick;

        public CopyOneToTwo(IArchitectureElement serviceOwner) : base("CopyOneToTwoFunction", "CopyOneToTwoFunction", serviceOwner)
        {
        }

        public string RelatedServiceParameterLongLabelPath
        {
            get
            {
                return _CopyOneToTwoLongLabel_Path;
            }
        }

        public string ServiceToLaunch
        {
            get
            {
                return _CopyOneToTwoServiceId;
            }
        }

        public object[] ShowDialog(IDeviceBrick deviceBrick, string serviceToLaunch, string serviceLongLabelPath)
        {
            object[] objects = null;
            try
            {
                // With no system device or no function manager, no dialog opens and the result is
                // null.
                IFunctionsProvider functionsProvider = this.systemDeviceBrick != null ? this.systemDeviceBrick.FunctionManager : null;
                if (functionsProvider != null)
                {
                    objects = functionsProvider.DisplayComplexDialogBox("MessagePanelId", deviceBrick, serviceToLaunch, serviceLongLabelPath);
                }
            }
            catch (Exception exception)
            {
                Servo4Debug.DebugOutput.WriteException(exception);
            }
            return objects;
        }

        protected override bool ExecuteFunction()
        {
            // Read on every call, not only the first one.
            this.deviceBrick = base.owner as DeviceBrick;
            if (this.deviceBrick != null)
            {
                this.systemDeviceBrick = this.deviceBrick.ParentDevice as SystemDeviceBrick;
            }
            // This tests the field, so a system device found on an earlier call still counts even
            // if this call's owner cast gave null.
            if (this.systemDeviceBrick != null)
            {
                this.ShowDialog(this.deviceBrick, this.ServiceToLaunch, this.RelatedServiceParameterLongLabelPath);
            }
            // Success is reported whether or not a dialog opened.
            return true;
        }
    }
}
