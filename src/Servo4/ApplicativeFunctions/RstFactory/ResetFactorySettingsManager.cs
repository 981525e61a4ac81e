/*
 * Runs the reset-to-factory-settings function for a device. ExecuteFunction first asks for
 * confirmation in a yes/no dialog. On an answer of 1 it calls ShowDialog, which opens the message
 * panel with the device, the RstFactoryService id and the parameter's long-label path, then
 * reports success or failure in an OK dialog based on the panel's result. Both dialogs go through
 * the FunctionManager of the device's parent SystemDeviceBrick, so nothing is shown when the
 * parent is not a SystemDeviceBrick. The parameter path constant is public because
 * ResetToFactorySettingsService builds its value attribute path from it.
 */
using System;
using RENLAVO.FM;
using RENLAVO.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using GUILibraryInterfaces.DialogBox;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Servo4.ApplicativeFunctions.Interfaces;
using Servo4.ApplicativeFunctions.Properties;
using Servo4Debug;
using Servo4utils;


namespace Servo4.ApplicativeFunctions.RstFactory {
    class ResetFactorySettingsManager : FunctionService, ISpecificFunction // coincidence with modified service name !!
        {
        // constants
        private const string _FunctionId = "RstFactoryFunction";
        
        /// <summary>
        /// The long-label path below is this same parameter path with "|ATB#LongLabel" appended,
        /// and the service appends "|ATB#Value".
        /// </summary>
        public const string _PARAM_DEFAULTS_ParameterPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_09";
        private const string _RelatedParameterLongLabelPath = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_09|ATB#LongLabel";
        private const string _RstToFactoryServiceId = "RstFactoryService";
        private const string _ServiceId = "RstFactoryFunction";

        // attributes
        private readonly IDeviceBrick deviceBrick;
        private readonly SystemDeviceBrick systemDeviceBrick;
        
        // constructor
        public ResetFactorySettingsManager(ArchitectureLayer.Architecture.IArchitectureElement serviceOwner) : base(_ServiceId, _FunctionId, serviceOwner) {
            this.deviceBrick = (IDeviceBrick) serviceOwner;
            // The cast throws if serviceOwner is not an IDeviceBrick. ParentDevice becomes null
            // when it is not a SystemDeviceBrick, and both dialog methods then do nothing.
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
                return _RstToFactoryServiceId;
            }
        }

        /// <summary>
        /// The deviceBrick argument, not the field, goes to the panel. The success text is shown
        /// only when result[0] is the boolean true. A null, empty or non-boolean result shows the
        /// failure text. Exceptions are logged, and whatever result was obtained before the
        /// exception is returned.
        /// </summary>
        public object[] ShowDialog(IDeviceBrick deviceBrick, string serviceToLaunch) {
            object[] result = null;
            try {
                IFunctionsProvider functionsManager = systemDeviceBrick != null ? systemDeviceBrick.FunctionManager : null;
                if (functionsManager != null) {
                    result = functionsManager.DisplayComplexDialogBox("MessagePanelId", new object[] {
                        deviceBrick, serviceToLaunch, _RelatedParameterLongLabelPath });
                    
                    if (result != null && result.Length > 0 && result[0] is bool && (bool) result[0]) {
                        functionsManager.DisplayComplexDialogBox("YesNoDialogBoxPanel", new object[] {
                            Resources.RstFactorySuccessed_Text, DialogBoxStyle.OK });
                    }
                    else {
                        functionsManager.DisplayComplexDialogBox("YesNoDialogBoxPanel", new object[] {
                            Resources.RstFactoryFailed_Text, DialogBoxStyle.OK });
                    }
                }
            }
            catch (Exception ex) {
                DebugOutput.WriteException(ex);
            }
            return result;
        }
        #endregion

        /// <summary>
        /// Returns true whenever the user confirmed with 1, whether or not the reset then
        /// succeeded, and false for any other answer. That includes the case where no dialog could
        /// be shown.
        /// </summary>
        protected override bool ExecuteFunction() {
            object[] confirmationResult = null;
            try {
                if (systemDeviceBrick != null) {
                    IFunctionsProvider functionsManager = systemDeviceBrick.FunctionManager;
                    if (functionsManager != null) {
                        confirmationResult = functionsManager.DisplayComplexDialogBox("YesNoDialogBoxPanel", new object[] { 
                            Resources.RstFactory_AskConfirmation_Text });
                    }
                }
            }
            catch (Exception ex) {
                DebugOutput.WriteException(ex);
            }

            // The answer is read through CheckArgumentAs from element 0 of the dialog result, with
            // 0 as the last argument.
            int userAnswer = ServoUtils.CheckArgumentAs<int>(confirmationResult, 0, 0);
            if (userAnswer == 1) {
                ShowDialog(deviceBrick, ServiceToLaunch);
                return true;
            }
            return false;
        }
    }
}
