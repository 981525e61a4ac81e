/*
 * Performs the reset to factory settings synchronously on the owning DeviceBrick. It writes 1 to
 * the value attribute of the factory-defaults parameter, downloads that parameter to the device,
 * then runs the UploadMSM and RefreshConfiguration commands. The returned one-element array holds
 * true only when both the value change and the download report success. The two commands only log
 * their outcome and never change the result.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using Servo4Debug;

namespace Servo4.ApplicativeFunctions.RstFactory {
    class ResetToFactorySettingsService : SynchronousService {
        private const string _SaveToEEPROMServiceId = "SaveToEEPROM";
        private const string _UploadMSMServiceId = "UploadMSM";
        private const string _RefreshConfigurationServiceId = "RefreshConfiguration";
        
        /// <summary>
        /// Re-read on every call once drive is known. It stays null when the owner is not a
        /// DeviceBrick, and the method then returns false with nothing done.
        /// </summary>
        private IAttribute PARAM_DEFAULTS_Attribute = null;
        private DeviceBrick drive = null;

            public ResetToFactorySettingsService(IServiceOwner serviceOwner) : base("RstFactoryService", serviceOwner) {       // coincidence with modified service name !!
        }

        protected override object[] DoExecute(params object[] arguments) {
            object[] result, commandResult;
            object[] downloadResult;
            result = new object[] { false };

            // The owner cast is cached on the first call.
            if (drive == null) {
                drive = owner as DeviceBrick;
            }

            if (drive != null) {
                PARAM_DEFAULTS_Attribute = drive.parametersManager.GetAttribute(ResetFactorySettingsManager._PARAM_DEFAULTS_ParameterPath + "|ATB#Value");
                IAttribute TEMP_PARAM_DEFAULTS_Attribute = (PARAM_DEFAULTS_Attribute != null) ? PARAM_DEFAULTS_Attribute.Parent as IAttribute : null;
            }
    
            if (PARAM_DEFAULTS_Attribute != null) {
                // ChangeFrom receives this service as the source of the change and 1 as the new
                // value, and its boolean return becomes the first part of the result.
                result[0] = PARAM_DEFAULTS_Attribute.ChangeFrom(this, 1);


                // The Parent of the value attribute is downloaded, which is the parameter element
                // itself and not the attribute. A null download result counts as failure.
                downloadResult = drive.ExecuteSynchronousDeviceService("DownloadParameter", new object[] { PARAM_DEFAULTS_Attribute.Parent });
                if (downloadResult != null) {
                    result[0] = ((bool)result[0] && (bool)downloadResult[0]);
                }
                else {
                    result[0] = false;
                }
               
                // Both commands run even when the write or download failed, and their outcome goes
                // only to the debug log.
                commandResult = drive.parametersManager.ExecuteCommand(_UploadMSMServiceId, true);
                if ((commandResult != null) && (commandResult.Length > 0) && (commandResult[0] is bool) && ((bool)commandResult[0])) {
                    DebugOutput.WriteDebug("ExecuteCommand UploadMSM is OK");
                }
                else {
                    DebugOutput.WriteError("ExecuteCommand UploadMSM is Failed");
                }

                commandResult = drive.parametersManager.ExecuteCommand(_RefreshConfigurationServiceId, true);
                if ((commandResult != null) && (commandResult.Length > 0) && (commandResult[0] is bool) && ((bool)commandResult[0])) {
                    DebugOutput.WriteDebug("ExecuteCommand RefreshConfiguration is OK");
                }
                else {
                    DebugOutput.WriteError("ExecuteCommand RefreshConfiguration is Failed");
                }
            }
            return result;
        }
    }
}
