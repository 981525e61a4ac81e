/*
 * Runs an online compare for the system device, taking no input parameters. User actions are put
 * into their transfer state, then three synchronous device services run in order: the physical
 * reference check, the physical topology check only if the reference passed, and the system online
 * compare only if the topology check passed. A finally block restores user actions on every path,
 * including a throw. The compare's result array is returned unchanged, and a failed check yields
 * an empty array.
 */
using ArchitectureLayer;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using Tools.Xml;

namespace RENLAVO.SysDev.System
{
    [DefaultServiceAttribute(false)]
    internal class OnlineCompare 
        : InputService
    {
        #region internal variables

        private readonly SystemDeviceBrick systemDevice;

        #endregion

        public OnlineCompare(DeviceBrick device)
            : base("OnlineCompare", device)
        {
            // The cast throws at construction if the device is not a SystemDeviceBrick.
            systemDevice = (SystemDeviceBrick)device;
        }

        #region Abstract methods implementation

        /// <summary>
        /// Decode parameters attains by service
        /// </summary>
        /// <param name="parameters">parameters</param>
        /// <returns>returns parameters decoded</returns>
        protected override object[] DecodeParameters(object[] parameters)
        {            
            // Any incoming parameters are dropped, since ExecuteService reads none.
            return new object[] { };
        }

        /// <summary>
        /// Execute the service
        /// </summary>
        /// <param name="parameters">parameters</param>
        /// <returns>returns the online compare results</returns>
        protected override object[] ExecuteService(object[] parameters)
        {

            bool result = false;
            // Stays empty when either check fails, so the caller gets no compare data rather than
            // a false flag.
            object[] onlineCompare = new object[0];
            systemDevice.ChangeUserActionsStateDuringTransfer(true);
            try
            {

            object[] systemDeviceArg = new object[] { systemDevice };

            // Necessary check  for Optimized Online Compare operation
            object[] getResult = systemDevice.ExecuteSynchronousDeviceService("CheckPhysicalReference", systemDeviceArg);
            bool referenceOk = (bool)getResult[0];
            if (referenceOk)
            {
                getResult = systemDevice.ExecuteSynchronousDeviceService("CheckPhysicalTopology", systemDeviceArg);
                // Only set here, so a failed reference check leaves result false and skips the
                // compare.
                result = (bool)getResult[0];
            }
            
            if (result)
            {
               //run the system online compare
               onlineCompare = systemDevice.ExecuteSynchronousDeviceService("SystemOnlineCompare", null);
            }
            }
            finally
            {
                systemDevice.ChangeUserActionsStateDuringTransfer(false);
            }
            return onlineCompare;
        }

        /// <summary>
        /// Encode result to be sent to client application
        /// </summary>
        /// <param name="parameters">parameters</param>
        /// <returns>returns parameters encoded</returns>
        protected override object[] EncodeResult(object[] parameters)
        {
            // The compare's array is passed through as-is, without XML encoding.
            return parameters;
        }

        #endregion
    }


}
