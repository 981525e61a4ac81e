/*
 * Uploads a device's parameters from the drive, one parameter at a time, under the upload group
 * id. DoUploadConfiguration walks each model's group through the recursive UploadGroup, which
 * advances the shared count and reports progress. It can append the fault history, and it resets
 * the progress bar on exit. The count adds the data-set parameters for the "DEV#Drive" device.
 * Derived services reuse DoUploadConfiguration with another group id through the protected
 * constructor.
 */
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.Servo4Modbus;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using Servo4Debug;
using Servo4utils;
using System;

namespace Servo4Modbus
{
    [DefaultService(true)]
    public class UploadDevice : TransferDevice
    {               
        public UploadDevice(RENLAVO.SysDev.Architecture.DeviceBrick serviceOwner) :
            base (UPLOADDEVICE_SERVICEID, serviceOwner)
        {
            ActionId = "Upload";
        }

        protected UploadDevice(string serviceId, RENLAVO.SysDev.Architecture.DeviceBrick deviceBrick) : base(serviceId, deviceBrick)
        {      
            ActionId = "Upload";
        }

        /// <summary>
        /// A failed group stops the upload and returns false only when the protocols manager
        /// reports a timeout. Otherwise success is set back to true, so the final result depends on
        /// the timeout and on the fault-history step. For example, a failed group without a timeout
        /// still yields true when no fault history is uploaded.
        /// </summary>
        protected bool DoUploadConfiguration(string connectionId, long totalParametersCount, ref long currentCount, string idOfParameterGroupToUpload, bool uploadFaultHistory)
        {
            var devicePm = this.device.ParametersManager;
            var models = devicePm.GetModels();
            bool success = true;
            foreach (var model in models)
            {
                var group = model.GetGroup(idOfParameterGroupToUpload);
                if (group != null)
                {
                    success &= UploadGroup(connectionId, group, ref currentCount, totalParametersCount);
                    if (!success && this.systemDevice.protocolsManager.IsInTimeout())
                    {
                        ResetProgressBar();
                        return success;
                    }
                    else
                    {
                        success = true;
                    }
                }
            }
            if(uploadFaultHistory)
            {
                success &= m_Servo4Modbus.updateFaultHistory(m_deviceBrick, ref currentCount, totalParametersCount, this, false);
            }
            // The progress bar is reset on both the timeout exit and the normal exit.
            this.ResetProgressBar();
            return success;
        }

        protected override long GetNumberOfParametersToTransfer()
        {
            long totalCount = 0;
            totalCount += GetDeviceParametersCount(this.device.ParametersManager, UPLOAD_GROUP_ID);

            // Data-set parameters are added only when the device id equals "DEV#Drive".
            if (this.device.DeviceId.Equals("DEV#Drive"))
            {
                totalCount += GetMsmParametersCount(this.device.ParametersManager);
            }
            return totalCount;
        }

        protected override bool LaunchTransfer(string connectionId, long totalNumberOfParameters, ref long currentCount)
        {
            return DoUploadConfiguration(connectionId, totalNumberOfParameters, ref currentCount, UPLOAD_GROUP_ID, false);
        }

        /// <summary>
        /// Counts parameters whose id contains "ERRMEM" in the configurations Fault-0 through
        /// Fault-9. Missing configurations are skipped.
        /// </summary>
        private static long GetFaultParametersCount(IParametersManagerPort devicePm)
        {
            long result = 0;
            for (int i = 0; i < 10; i++)
            {
                IConfiguration faultConfiguration = devicePm.GetElement("MDL#DeviceParameters|CFG#Fault-" + i) as IConfiguration;
                if (faultConfiguration != null)
                {
                    foreach (var p in faultConfiguration.GetParameters())
                    {
                        if (p.Id.Contains("ERRMEM"))
                        {
                            result++;
                        }
                    }
                }
            }
            DebugOutput.WriteDebug("GetFaultParametersCount : " + result + " parameters");
            return result;
        }

        /// <summary>
        /// Checks the going-offline flag before each parameter and returns false at once when it is
        /// set. Each result is combined into success, and the count rises for every attempted
        /// parameter. Progress is notified only while every parameter so far has succeeded.
        /// Subgroups are uploaded after the group's own parameters.
        /// </summary>
        private bool UploadGroup(string connectionId, ParametersManager.Valorizations.Groups.IGroup group, ref long currentCount, long totalCount)
        {
            var startLog = DateTime.Now;
            var success = true;
            var groupTitle = "group " + group.Id;
            DebugOutput.WriteDebug(PROGRESS_TITLE_PREFIX + this.device.DeviceId + "/" + groupTitle + " (" + group.GetParameters().Count + " parameters)");

            foreach (var parameter in group.GetParameters())
            {
                
                if (goingOfflineAttribute!=null && goingOfflineAttribute.AsBoolean())
                {
                    return false;
                }
                // The upload call returns an array whose first element must be a boxed bool.
                var result = (bool)m_Servo4Modbus.UploadOneParameter(m_deviceBrick, connectionId, parameter)[0];
                currentCount++;
                // Turns an id such as "ID_P1_04" into the display title "P1.04".
                var parameterTitle = parameter.Id.Replace("ID_", string.Empty).Replace("_", ".");
                success &= result;
                if (success)
                {
                    NotifyProgress("Uploading " + parameterTitle, totalCount, currentCount);
                }
            }
            foreach (var subgroup in group.GetSubgroups())
            {
                success &= UploadGroup(connectionId, subgroup, ref currentCount, totalCount);
            }
            DebugOutput.WriteDebug("MEASURING_PERFORMANCE: UploadDevice for " + this.m_deviceBrick.DeviceId + "/" +
                                   groupTitle + " (" + group.GetParameters().Count + " parameters) : " +
                                   (DateTime.Now - startLog).TotalSeconds);
            return success;
        }      

        private const string PROGRESS_TITLE_PREFIX = "UploadDevice for ";
        /// <summary>
        /// Used for both the count and the transfer, so progress totals match the parameters
        /// uploaded.
        /// </summary>
        private const string UPLOAD_GROUP_ID = "ModbusSL_UploadDevice";
        public const string UPLOADDEVICE_SERVICEID = "UploadDevice";
    }
}
