using System.Collections.Generic;
using RENLAVO.Servo4Modbus;
using RENLAVO.SysDev.Architecture;
using Servo4utils;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;

namespace Servo4Modbus
{
    /// <summary>
    /// The monitoring step of a device, started on each sub-device by the Monitoring loop of the
    /// system device: initializing collects the parameters of the "ModbusSL_Monitoring" group of
    /// the device's models, each execution reads them all from the drive.
    /// </summary>
    public class DeviceMonitoring : Servo4SynchronousService
    {
        public const string SERVO4_MODBUS_DEVICE_MONITORING_ID = "DeviceMonitoring";

        private const string MONITORING_GROUP_ID = "ModbusSL_Monitoring";

        private readonly List<IParameter> parametersToMonitor = new List<IParameter>();

        public DeviceMonitoring(DeviceBrick serviceOwner)
            : base(SERVO4_MODBUS_DEVICE_MONITORING_ID, serviceOwner)
        {
        }

        public override bool BeforeExecute()
        {
            parametersToMonitor.Clear();
            foreach (IModel model in m_deviceBrick.ParametersManager.GetModels())
            {
                IGroup group = model.GetGroup(MONITORING_GROUP_ID);
                if (group != null)
                {
                    parametersToMonitor.AddRange(group.GetParameters());
                }
            }
            return true;
        }

        /// <summary>
        /// Reads the monitored parameters; false when there is no connection or a read failed.
        /// </summary>
        protected override object[] ExecuteService(object[] arguments)
        {
            string connectionId = m_Servo4Modbus.getConnectionId(m_deviceBrick);
            bool result = !string.IsNullOrEmpty(connectionId);
            if (result)
            {
                foreach (IParameter parameter in parametersToMonitor)
                {
                    object[] read = m_Servo4Modbus.UploadOneParameter(m_deviceBrick, connectionId, parameter);
                    result &= read.CheckArgumentAs(false, 0);
                }
            }
            return new object[] { result };
        }

        public override void EndExecute()
        {
            parametersToMonitor.Clear();
        }
    }
}
