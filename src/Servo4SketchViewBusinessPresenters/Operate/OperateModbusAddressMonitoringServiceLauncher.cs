using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;

namespace Servo4SketchViewBusinessPresenters.Operate
{
    /// <summary>
    /// SketchView and Operate Tab monitoring service to monitering Modbus Address
    /// This is one-shot service
    /// </summary>
    class OperateModbusAddressMonitoringServiceLauncher : SynchronousService, IAsynchronousServiceLauncher
    {
        /// <summary>
        /// service Id
        /// </summary>
        private const string ServiceId = @"OperateModbusAddressMonitoringServiceLauncher";

        /// <summary>
        /// Service Id of Operate Monitoring Service
        /// </summary>
        private const string OperateMonitoringServiceId = @"MonitoringByModbusAddress";

        /// <summary>
        /// Drive to request server
        /// </summary>        
        private readonly IDeviceBrick _device;
        /// <summary>
        /// contructors
        /// </summary>
        /// <param name="serviceOwner"></param>
        public OperateModbusAddressMonitoringServiceLauncher(IDeviceBrick serviceOwner)
            : base(ServiceId, serviceOwner)
        {
            _device = serviceOwner;
        }

        #region service execution

        /// <summary>
        /// Function executed when the service is executed
        /// </summary>
        /// <param name="arguments">parameters to manage the execution of the service</param>
        /// <returns>Execution result</returns>
        protected override object[] DoExecute(params object[] arguments)
        {
            // With null arguments nothing is launched, yet true is still returned.
            if (arguments != null)
            {
                // Passes the arguments through unchanged; the monitoring service's BeforeRun
                // expects the update delegate and the address dictionary.
                _device.ExecuteAsynchronousDeviceService(OperateMonitoringServiceId, this, arguments);
            }
            // Returns true as soon as the launch is requested, not when monitoring ends; the
            // result of the launched service is not awaited.
            return new object[] { true };
        }

        /// <summary>
        /// Function executed when the launched service is finished
        /// </summary>
        /// <param name="serviceId">Id of the service</param>
        /// <param name="owner">Owner</param>
        /// <param name="result">Result</param>
        void IAsynchronousServiceLauncher.NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {

        }
        #endregion
    }
}
