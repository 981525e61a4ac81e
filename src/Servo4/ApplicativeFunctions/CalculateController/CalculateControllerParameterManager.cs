/*
 * Shows a message dialog for controller parameter calculation through the function manager of the
 * device's parent system device. The constructor keeps the owning device brick and its parent.
 * ExecuteFunction calls ShowDialog with that brick and the CalculateControllerService id, which
 * passes the id and the long-label attribute path on to DisplayComplexDialogBox for the
 * "MessagePanelId" panel.
 */
using System;

using RENLAVO.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;

using ArchitectureLayer.Architecture;
using Servo4.ApplicativeFunctions.Interfaces;

namespace Servo4.ApplicativeFunctions.CalculateController
{
    public class CalculateControllerParameterManager : FunctionService, ISpecificFunction
    {
        private const string _CalculateControllerServiceId = "CalculateControllerService";
        private const string _FunctionId = "CalculateControlParametersFunction";
        private const string _RelatedParameterLongLabelPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PARAM_CTRLRES|ATB#LongLabel";
        private const string _ServiceId = "CalculateControlParametersFunction";
        private readonly IDeviceBrick deviceBrick;
        private readonly SystemDeviceBrick systemDeviceBrick;

        public CalculateControllerParameterManager(IArchitectureElement serviceOwner) :
            base(_FunctionId, _ServiceId, serviceOwner)
        {
            // A direct cast, so constructing with an owner that is not an IDeviceBrick throws
            // InvalidCastException.
            this.deviceBrick = (IDeviceBrick)serviceOwner;
            // The as-cast yields null when the parent is not a SystemDeviceBrick; ShowDialog then
            // returns null instead of showing anything.
            this.systemDeviceBrick = this.deviceBrick.ParentDevice as SystemDeviceBrick;
        }

        public string RelatedServiceParameterLongLabelPath
        {
            get { return _RelatedParameterLongLabelPath; }
        }

        public string ServiceToLaunch
        {
            get { return _CalculateControllerServiceId; }
        }

        public object[] ShowDialog(IDeviceBrick deviceBrick, string ServiceToLaunchId)
        {
            object[] returnArray = null;
            try
            {
                IFunctionsProvider functionManager = this.systemDeviceBrick == null ? null : this.systemDeviceBrick.FunctionManager;
                if (functionManager != null)
                {
                    returnArray = functionManager.DisplayComplexDialogBox("MessagePanelId", deviceBrick, ServiceToLaunchId, _RelatedParameterLongLabelPath);
                }
            }
            catch (Exception ex)
            {
                // Failures while displaying are only logged, and the method returns null just as
                // when no function manager exists.
                Servo4Debug.DebugOutput.WriteException(ex);
            }

            return returnArray;
        }

        protected override bool ExecuteFunction()
        {
            // The dialog result is discarded, so the function reports success even when nothing
            // was shown.
            this.ShowDialog(this.deviceBrick, this.ServiceToLaunch);
            return true;
        }
    }
}
