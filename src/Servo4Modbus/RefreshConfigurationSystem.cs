/*
 * Refreshes the system's configuration from the drive. It initializes the Modbus helper and
 * resolves a connection id. It then raises the FastMonitoring wait time in the connection database
 * to 5000, logs in as expert with the upload lock, counts the parameters, fills the drive proxy
 * and runs the transfer. The cleanup clears the proxy and releases the config lock. A nested
 * finally restores the saved wait time even if that cleanup throws.
 */
using ArchitectureLayer.Services;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using System;
namespace Servo4Modbus
{
    public class RefreshConfigurationSystem : TransferSystem
    {
        private const string REFRESHDEVICE_SERVICE_ID = "RefreshConfigurationDevice";
        private const string REFRESHSYSTEM_SERVICE_ID = "RefreshConfigurationSystem";

        /// <summary>
        /// Wait time of FastMonitoring during refresh of configuration 
        /// </summary>
        private const uint WAIT_TIME_OF_FASTMONITORING_DURING_REFRESH = 5000;

        public RefreshConfigurationSystem(IServiceOwner serviceOwner) : base(serviceOwner, REFRESHSYSTEM_SERVICE_ID,REFRESHDEVICE_SERVICE_ID)
        {
        }

        protected override void OnRun(params object[] arguments)
        {
            // Reset first, so an early return or exception leaves the outcome false.
            transferSucceeded = false;
            this.Servo4Modbus.InitializeFromDevice(this.systemDevice, false);

            var connectionId = this.Servo4Modbus.getConnectionId(systemDevice);
            // Without a connection nothing has been changed yet, so returning needs no cleanup.
            if (string.IsNullOrEmpty(connectionId))
            {
                return;
            }
            // If the database or attribute is missing, the valorization is null and every
            // wait-time step is skipped.
            ParametersManagerBrick connectionDatabase = kernel.ElementsProvider.GetElement<ParametersManagerBrick>(kernel.DomainId + "#SystemDeviceModule#SystemDeviceModule.CD.ParameterModel");
            var waitTimeValorization = connectionDatabase != null ?
                 connectionDatabase.GetElement("MDL#ConnectionDatabase|CFG#Times|PRM#StatesSynchroService|ATB#WaitTime") as IAttribute : null;
            uint waitTimeInitialValue = 0;
            try
            {
                //Increase WaitTime of FastMonitoring during refresh
                if (waitTimeValorization != null)
                {
                    //Save actual value
                    waitTimeInitialValue = Convert.ToUInt32(waitTimeValorization.AsString());
                    //Set new value
                    waitTimeValorization.ChangeFrom(this, WAIT_TIME_OF_FASTMONITORING_DURING_REFRESH);
                    Servo4Debug.DebugOutput.WriteInfo("RefreshConfiguration : Increase WaitTime of FastMonitoring to : " + WAIT_TIME_OF_FASTMONITORING_DURING_REFRESH);
                }
                
                // The upload lock is taken before counting and transferring; the NOLOCK call in
                // the cleanup releases it.
                this.LogInAsExpert(this.drive, ServoConstant.MAND_CONFIGLOCK.Constants.UPLOAD);

                var totalNumberOfParameters = GetNumberOfParametersToTransfer(systemDevice);

                // The proxy is filled and cleared only when the DriveProxy service is registered.
                if (this.kernel.ServicesManager.SynchronousServiceRegistered("DriveProxy"))
                {
                    this.kernel.ServicesManager.ExecuteInternalService("DriveProxy", new object[] { "FillProxy" });
                }
                long currentCount = 0;
                // The count starts at zero and is advanced by the transfer as parameters are read.
                transferSucceeded = this.LaunchTransfer(this.systemDevice, totalNumberOfParameters, ref currentCount);
            }
            finally
            {
                // The inner try makes the wait-time restore run even when clearing the proxy or
                // releasing the lock throws.
                try
                {
                    if (this.kernel.ServicesManager.SynchronousServiceRegistered("DriveProxy"))
                    {
                        this.kernel.ServicesManager.ExecuteInternalService("DriveProxy", new object[] { "ClearProxy" });
                    }
                    // The config lock is released whether the transfer returns normally or throws.
                    this.SetConfigLock(this.drive, ServoConstant.MAND_CONFIGLOCK.Constants.NOLOCK);
                }
                finally
                {
                    if (waitTimeValorization != null)
                    {
                        //Restore initial value
                        waitTimeValorization.ChangeFrom(this, waitTimeInitialValue);
                        Servo4Debug.DebugOutput.WriteInfo("RefreshConfiguration : Restore WaitTime of FastMonitoring to : " + waitTimeInitialValue);
                    }
                }
            }
        }
    }
}
