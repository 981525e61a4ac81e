/*
 * Runs an export of modified parameters to a CSV file as a user function. ExecuteFunction resolves
 * the owning drive and its parent system device, then shows a save-file dialog through that
 * device's function manager. When the user confirms, it asks the system device to run
 * ExportModifiedPararametersToCSVService on the "MDL#DeviceParameters|CFG#EEPROM" configuration
 * with a fixed attribute list and the chosen file, and a result dialog then reports success or
 * failure. The systemDeviceBrick field must be set by ExecuteFunction before the dialog helpers
 * run; otherwise FunctionManager is null and they display nothing.
 */
using System;
using ArchitectureLayer.Architecture;
using RENLAVO.FM.Architecture;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using GUILibraryInterfaces.DialogBox;
using Servo4Debug;
using TestServices.Properties;

namespace Servo4Services.DefaultValues
{
    class ExportModifiedParametersToCSVFunction:FunctionService
    {
        public const string FUNCTION_ID = "ExportModifiedParametersToCSVFunction";

        private DeviceBrick drive;

        private SystemDeviceBrick systemDeviceBrick;

        /// <summary>
        /// This is null until ExecuteFunction assigns systemDeviceBrick, and while it is null both
        /// dialog helpers skip their display.
        /// </summary>
        private IFunctionsProvider FunctionManager
        {
            get
            {
                if (this.systemDeviceBrick == null)
                {
                    return null;
                }

                return this.systemDeviceBrick.FunctionManager;
            }
        }

        public ExportModifiedParametersToCSVFunction(IArchitectureElement serviceOwner) :
            base(FUNCTION_ID, FUNCTION_ID, serviceOwner)
        {
        }

        /// <summary>
        /// Returns the raw dialog result array. It returns null when no function manager is
        /// available or the display throws, and the exception is only logged.
        /// </summary>
        public object[] ShowSaveFileDialog()
        {
            object[] arrDialogResult = null;

            try
            {
                IFunctionsProvider functionsManager = this.FunctionManager;

                if (functionsManager != null)
                {
                    FileDialogSettings fileDialogSettings = new FileDialogSettings("SaveFileDialog", 
                        string.Empty, 
                        Resource.DEFAULT_FILENAME_CSV_MODIFIED_PARAMETERS_EXPORT_Text, 
                        Resource.EXTENSION_FILTER_MODIFIED_PARAMERTERS_EXPORT_Text, 
                        false);

                    arrDialogResult = functionsManager.DisplayComplexDialogBox("SaveFileDialog", fileDialogSettings);
                }

            }
            catch (Exception ex)
            {
                DebugOutput.WriteException(ex);
            }

            return arrDialogResult;
        }

        /// <summary>
        /// Shows an Ok box whose text, success or failure, is chosen from status.
        /// </summary>
        public object[] ShowResultDialog(bool status)
        {
            object[] arrDialogResult = null;

            try
            {
                IFunctionsProvider functionsManager = this.FunctionManager;

                if (functionsManager != null)
                {
                    functionsManager.DisplayComplexDialogBox("YesNoDialogBoxPanel", status? Resource.CSV_EXPORT_MODIFIED_PARAMETER_SUCCESS_Text : Resource.CSV_EXPORT_MODIFIED_PARAMETER_FAILURE_Text, DialogBoxStyle.Ok);

                }

            }
            catch (Exception ex)
            {
                DebugOutput.WriteException(ex);
            }

            return arrDialogResult;
        }

        protected override bool ExecuteFunction()
        {
            bool status = false;
            // The drive is resolved from the owner once and kept, while the system device is
            // re-read on every run.
            if (this.drive == null)
            {
                this.drive = this.owner as DeviceBrick;
            }
            if (this.drive != null)
            {
                this.systemDeviceBrick = this.drive.ParentDevice as SystemDeviceBrick;

                if (this.systemDeviceBrick != null)
                {
                    var dialogResult = ShowSaveFileDialog();

                    // The int type test lets the boxed value be unboxed into DialogBoxResult. Any
                    // other outcome, such as a cancel or an array with fewer than two elements,
                    // ends the run with false and no result dialog.
                    if (dialogResult != null
                        && dialogResult.Length > 1
                        && dialogResult[0] is int
                        && ((DialogBoxResult)dialogResult[0]) == DialogBoxResult.Ok)
                    {
                        var fileDialogSettings = dialogResult[1] as FileDialogSettings;
                        if (fileDialogSettings != null)
                        {
                            status = WriteModifiedParametersToFile(fileDialogSettings.SelectedFile);
                        }
                        // The result dialog is shown even when the second element is not
                        // FileDialogSettings. In that case status is still false and the failure
                        // text appears.
                        ShowResultDialog(status);
                    }

                }
            }
            return status;
        }

        /// <summary>
        /// This attribute list becomes both the CSV header and the column order of every data line.
        /// </summary>
        private bool WriteModifiedParametersToFile(string CSVfilePath)
        {
            object[] results = systemDeviceBrick.ExecuteSynchronousDeviceService(ExportModifiedPararametersToCSVService.SERVICE_ID,
                "MDL#DeviceParameters|CFG#EEPROM",
                new System.Collections.Generic.List<string>() 
                {
                    "Mnemo", 
                    "ShortLabel", 
                    "DisplayedValue", 
                    "Value", 
                    "FactoryValue", 
                    "mbAddress", 
                    "DisplayedMinValue", 
                    "MinValue", 
                    "DisplayedMaxValue",
                    "MaxValue",
                    "LongLabel"
                },
                CSVfilePath);

            bool returnResult = false;
            // Anything other than a leading bool in the service result counts as failure.
            if (results.Length > 0 && results[0] is bool)
            {
                returnResult = (bool)results[0];
            }

            return returnResult;
        }
    }
}
