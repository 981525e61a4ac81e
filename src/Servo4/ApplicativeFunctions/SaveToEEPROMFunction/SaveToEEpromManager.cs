/*
 * Runs the save-to-EEPROM function for a device. ExecuteFunction calls ShowDialog, which waits
 * 1300 ms and then opens the message panel through the FunctionManager of the parent
 * SystemDeviceBrick, passing the device, the SaveToEEPROM service id and the long-label path of
 * the related parameter. The panel's result is returned as it comes, with no success or failure
 * message afterwards, and ExecuteFunction reports true either way.
 */
using System;
using RENLAVO.FM;
using RENLAVO.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using Servo4.ApplicativeFunctions.Interfaces;
using Servo4Debug;
using System.Threading;
using System.Windows.Forms;

namespace Servo4.ApplicativeFunctions.SaveToEEPROMFunction {
    class SaveToEEpromManager : FunctionService, ISpecificFunction  // coincidence with modified service name !!
        {
        // constants
        private const string _FunctionId = "SaveEEPROMFunction";
        private const string _RelatedParameterLongLabelPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_08|ATB#LongLabel";
        private const string _SaveToEEPROMServiceId = "SaveToEEPROM";
        private const string _ServiceId = "SaveEEPROMFunction";

        // attributes
        private readonly IDeviceBrick deviceBrick;
        private readonly SystemDeviceBrick systemDeviceBrick;

        // constructor
        public SaveToEEpromManager(ArchitectureLayer.Architecture.IArchitectureElement serviceOwner) : base(_ServiceId, _FunctionId, serviceOwner) {
            this.deviceBrick = (IDeviceBrick) serviceOwner;
            // Left null when the device's parent is not a SystemDeviceBrick, in which case
            // ShowDialog only logs an error.
            this.systemDeviceBrick = deviceBrick.ParentDevice as SystemDeviceBrick;
        }

        #region ISpecificFunction Members
 
        public string RelatedServiceParameterLongLabelPath {
            get {
                return _RelatedParameterLongLabelPath;
            }
        }

        public string ServiceToLaunch {
            get {
                return _SaveToEEPROMServiceId;
            }
        }

        /// <summary>
        /// The panel receives the ServiceToLaunch and RelatedServiceParameterLongLabelPath
        /// properties. The call blocks the calling thread for the 1300 ms sleep before the panel
        /// opens. It returns null when no panel was shown or an exception was caught and logged.
        /// </summary>
        public object[] ShowDialog(IDeviceBrick deviceBrick, string ServiceToLaunchId) {
            object[] result = null;
            try {
                IFunctionsProvider functionsManager = systemDeviceBrick != null ? systemDeviceBrick.FunctionManager : null;
                if (functionsManager != null) {
                    DebugOutput.WriteDebug("SaveToEEpromManager.ShowDialog : XXO 10: BeforeSleep");
                    Thread.Sleep(1300);
                    DebugOutput.WriteDebug("SaveToEEpromManager.ShowDialog : XXO 10: SleepAfter");

                    DebugOutput.WriteDebug("SaveToEEpromManager.ShowDialog : XXO 10 - functionsManager != null ServiceToLaunch: " + ServiceToLaunch);
                    result = functionsManager.DisplayComplexDialogBox("MessagePanelId", new object[] { deviceBrick, ServiceToLaunch, RelatedServiceParameterLongLabelPath });
                }
                else {
                    DebugOutput.WriteError("SaveToEEpromManager.ShowDialog : XXO 11 - functionsManager == null");
                }
            }
            catch (Exception ex) {
                DebugOutput.WriteError("SaveToEEpromManager.ShowDialog : XXO 12 - Catch exception");
                DebugOutput.WriteException(ex);
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Returns true whether or not the panel could be shown.
        /// </summary>
        protected override bool ExecuteFunction() {
            ShowDialog(deviceBrick, ServiceToLaunch);
            return true;
        }
    }
}
