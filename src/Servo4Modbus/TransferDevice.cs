/*
 * Abstract base for per-device parameter transfers, selected by a command string in the first
 * argument. "GetNumberOfParametersToTransfer" returns the count from an overridable hook.
 * "LaunchTransfer" resolves the connection id, clears the going-offline flag and reads the total
 * and the running count from arguments 1 and 2. It then calls the transfer hook and returns
 * [result, updated count] with a timing log. Unknown commands or a missing connection return
 * [false]. The static counting helpers let derived services size progress to match what they
 * transfer.
 */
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
    public abstract class TransferDevice : Servo4SynchronousService
    {       
        /// <summary>
        /// Fetched and reset on every launch; derived uploaders poll it to abort mid-transfer.
        /// </summary>
        protected ParametersManager.Valorizations.Attributes.IAttribute goingOfflineAttribute;

        protected TransferDevice(string serviceId, RENLAVO.SysDev.Architecture.DeviceBrick serviceOwner) :
            base(serviceId, serviceOwner)
        {
            // Empty by default; derived services set it to name the action in the timing log.
            ActionId = string.Empty;
        }

        protected  string ActionId { get; set; }
        
        /// <summary>
        /// Sums the group across every model that has it, and models without the group add nothing.
        /// For example, two models with groups holding 4 and 6 parameters give 10.
        /// </summary>
        protected static long GetDeviceParametersCount(IParametersManagerPort devicePm, string idOfParameterGroupToUpload)
        {            
            var models = devicePm.GetModels();
            long parametersCount = 0;
            foreach (var model in models)
            {
                var group = model.GetGroup(idOfParameterGroupToUpload);
                if (group != null)
                {
                    parametersCount += GetDeviceParametersCount(group);
                }
            }
            DebugOutput.WriteDebug("GetDeviceParametersCount : " + parametersCount + " parameters for " + idOfParameterGroupToUpload);
            return parametersCount;
        }

        /// <summary>
        /// Counts the group's own parameters plus those of all nested subgroups. For example, 3
        /// direct parameters and a subgroup of 2 give 5.
        /// </summary>
        protected static long GetDeviceParametersCount(IGroup group)
        {
            long result = 0;
            result += group.GetParameters().Count;
            foreach (var subgGroup in group.GetSubgroups())
            {
                result += GetDeviceParametersCount(subgGroup);
            }
            return result;
        }

        /// <summary>
        /// Counts parameters in data-set subconfigurations that have a DataSetNumber attribute. A
        /// parameter counts when it lacks "toBeSynchronizedWithDrive" or that attribute is true. If
        /// the DataSets configuration is missing, the count is 0.
        /// </summary>
        protected static long GetMsmParametersCount(IParametersManagerPort devicePm)
        {
            long result = 0;
            IConfiguration confs = devicePm.GetElement("MDL#DeviceParameters|CFG#DataSets") as IConfiguration;
            if (confs != null)
            {
                foreach (var conf in confs.GetSubConfigurations())
                {
                    var dataSetNumberAttribute = conf.GetAttribute("DataSetNumber");
                    if (dataSetNumberAttribute != null)
                    {
                        foreach (var p in conf.GetParameters())
                        {
                            var attribute = p.GetAttribute("toBeSynchronizedWithDrive");
                            if (attribute == null || attribute.AsBoolean())
                            {
                                result++;
                            }
                        }
                    }
                }
            }
            DebugOutput.WriteDebug("GetMsmParametersCount : " + result + " parameters");
            return result;
        }

        private const string GOINGOFFLINE_ATTRIBUTE_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#GoingOfflineRequired";

        protected override object[] DoExecute(params object[] arguments)
        {
            var commandOrId = ServoUtils.CheckArgumentAs(arguments, string.Empty, 0);

            if (commandOrId == "GetNumberOfParametersToTransfer")
            {
                var totalCount = GetNumberOfParametersToTransfer();
                DebugOutput.WriteDebug("GetNumberOfParametersToTransfer : " + totalCount + " parameters");
                return new object[] { totalCount };
            }
            if (commandOrId == "LaunchTransfer")
            {
                DateTime start = DateTime.Now;
                string connectionId = m_Servo4Modbus.getConnectionId(this.m_deviceBrick);
                if (!string.IsNullOrEmpty(connectionId))
                {
                    // Resetting the flag to false keeps an earlier going-offline request from
                    // aborting this transfer.
                    goingOfflineAttribute = this.systemDevice.ExtraDataParametersManager.GetAttribute(GOINGOFFLINE_ATTRIBUTE_PATH);
                    goingOfflineAttribute.ChangeFrom(this, false);
                    // The total and the running count default to 0 when the caller omits them.
                    var numberOfParameters = ServoUtils.CheckArgumentAs(arguments, 0L, 1);
                    var currentCount = ServoUtils.CheckArgumentAs(arguments, 0L, 2);
                    // The count is passed by reference so the hook advances it. It is returned so
                    // the caller can continue from it with the next device.
                    var result = LaunchTransfer(connectionId, numberOfParameters, ref currentCount);
                    DebugOutput.WriteDebug("MEASURING_PERFORMANCE: Overall time for " + ActionId + " of " + this.m_deviceBrick.DeviceId + "/ (" + numberOfParameters + " parameters) : " + (DateTime.Now - start).TotalSeconds);
                    return new object[] { result, currentCount };
                }
            }
            // Reached for unknown commands and when no connection id is available.
            return new object[] { false };
        }

        /// <summary>
        /// Defaults to zero parameters when a derived service doesn't override it.
        /// </summary>
        protected virtual long GetNumberOfParametersToTransfer()
        {
            return 0;
        }

        /// <summary>
        /// Defaults to reporting success without transferring anything.
        /// </summary>
        protected virtual bool LaunchTransfer(string connectionId, long totalNumberOfParameters, ref long currentCount)
        {
            return true;
        }
    }
}
