/*
 * Sends one brick's request to the kernel's services manager, either to write a single parameter
 * or to read a list of settings parameters. Each constructor fills only one of the two targets.
 * Callers pair the single-parameter constructor with ExecuteWriteParam and the list constructor
 * with ExecuteReadParam, because the other field stays null and would be sent as the service
 * argument. Both execute methods go through ExecuteSynchronousDeviceService.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Parameters;

namespace RENLAVO.SysDev.Architecture
{
    internal class UpdateSynchronizedAttribute
    {

        #region ATTRIBUTES
        private IList<IParameter> listOfSettingsParameterToRead;
        private IParameter toReadOrWrite;
        private IKernel kernel;
        private IDeviceBrick owner;

        #endregion
        #region constructor

        public UpdateSynchronizedAttribute(IParameter toReadOrWrite, IKernel kernel, IDeviceBrick owner)
        {
            this.owner = owner;
            this.toReadOrWrite = toReadOrWrite;
            this.kernel = kernel;
        }

        public UpdateSynchronizedAttribute(IList<IParameter> listOfSettingsParameter, IKernel kernel, IDeviceBrick owner)
        {
            this.owner = owner;
            this.listOfSettingsParameterToRead = listOfSettingsParameter;
            this.kernel = kernel;            
        }
        #endregion

        #region METHODS
        /// <summary>
        /// Execute DeviceService WriteSynchronizedParameter
        /// </summary>
        public void ExecuteWriteParam()
        {
            this.ExecuteSynchronousDeviceService("WriteSynchronizedParameter", new object[]{toReadOrWrite});
        }

        /// <summary>
        /// Execute DeviceService ReadSynchronizedParameter
        /// </summary>
        public void ExecuteReadParam()
        {
            this.ExecuteSynchronousDeviceService("ReadSynchronizedParameter", new object[] { listOfSettingsParameterToRead });
        }
        #endregion
        #region methods
        /// <summary>
        /// Passes serviceId and arguments to ExecuteInternalService, with owner as the brick the
        /// service runs for, and returns that result array as is. The read and write methods ignore
        /// it.
        /// </summary>
        public object[] ExecuteSynchronousDeviceService(String serviceId, object[] arguments)
        {
            return this.kernel.ServicesManager.ExecuteInternalService(serviceId, this.owner, arguments);
        }
        #endregion
    }
}
