/*
 * Writes a parameter straight to the device when it belongs to a ModbusSL_Writable group, and
 * reads it back from the device if that write fails. The constructor gathers the writable set once
 * from all models; DoExecute then checks each requested parameter against it.
 */
using System.Collections.Generic;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.Servo4Modbus;
using Servo4Debug;

namespace RENLAVO.Servo4Modbus
{
    [DefaultService(true)]
    public class WriteSynchronizedParameter : Servo4SynchronousService
    {
        public const string SERVO3_MODBUS_WRITE_SYNCHRONIZED_PARAMETER_ID = "WriteSynchronizedParameter";

        private readonly Dictionary<string, ParametersManager.Valorizations.Parameters.IParameter> toUploadDownload;
        private string connectionId;

        public WriteSynchronizedParameter(SysDev.Architecture.DeviceBrick serviceOwner)
            : base(SERVO3_MODBUS_WRITE_SYNCHRONIZED_PARAMETER_ID, serviceOwner)
        {
            toUploadDownload = new Dictionary<string, ParametersManager.Valorizations.Parameters.IParameter>();
            foreach(ParametersManager.Valorizations.Model.IModel model in m_deviceBrick.ParametersManager.GetModels())
            {
                ParametersManager.Valorizations.Groups.IGroup modbusGroup = model.GetGroup("ModbusSL_Writable");
                if (modbusGroup != null)
                {
                    foreach (ParametersManager.Valorizations.Parameters.IParameter param in modbusGroup.GetParameters())
                    {
                        // Dictionary.Add throws on a repeated key, so a parameter id present in
                        // the writable group of two models makes construction fail.
                        toUploadDownload.Add(param.Id, param);
                    }
                }
            }
            
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // Starts as true, so a parameter outside the writable set, or a null connection id,
            // reports success without any transfer.
            object[] result = { true };
            ParametersManager.Valorizations.Parameters.IParameter parameter = (ParametersManager.Valorizations.Parameters.IParameter)arguments[0];

            DebugOutput.WriteDebug("WriteSynchronized:DoExecute() Id=" + Id + ", owner=" + m_deviceBrick.FullId);

            connectionId = m_Servo4Modbus.getConnectionId(m_deviceBrick);

            if ((connectionId != null) && (toUploadDownload.ContainsKey(parameter.Id)))
            {
                // the parameter should be immediately downloaded
                result[0] = m_Servo4Modbus.DownloadOneParameter(m_deviceBrick, connectionId, parameter);
                if ((bool) result[0] == false)
                {
                    // downloading the value failed => update value in database
                    DebugOutput.WriteDebug("WriteSynchronized: Downloading the value failed, update the value from the drive.");
                    // Re-reading the device value brings the stored value back in line with the
                    // drive; its result is ignored and result[0] stays false.
                    m_Servo4Modbus.UploadOneParameter(m_deviceBrick, connectionId, parameter);
                }
            }

            return result;
        } 
    }
}
