/*
 * Uploads a single parameter from the owning device by passing it, with the device's connection
 * id, to m_Servo4Modbus.UploadOneParameter.
 */
using System;
using ArchitectureLayer;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using RENLAVO.Servo4Modbus;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Parameters;
using Servo4Debug;
using Servo4utils;
using Servo4utils.Services;

namespace RENLAVO.Servo4Modbus
{
    [DefaultService(true)]
    public class UploadParameter : Servo4SynchronousService
    {
        public const string SERVO3_MODBUS_UPLOAD_PARAMETER_ID = "UploadParameter";

        public UploadParameter(DeviceBrick serviceOwner)
            : base(SERVO3_MODBUS_UPLOAD_PARAMETER_ID, serviceOwner)
        {
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // Returned unchanged, as false and 0, when no connection id is found; otherwise the
            // helper's array is returned as is.
            object[] result = { false, 0 };
            DebugOutput.WriteDebug("UploadParameter:DoExecute()");
      
            String connectionId = m_Servo4Modbus.getConnectionId(m_deviceBrick);
            if (!String.IsNullOrEmpty(connectionId))
            {
                // arguments must be non-empty with an IParameter first; a null arguments array or
                // a different type throws here.
                IParameter parameter = (IParameter)arguments[0];
                result = m_Servo4Modbus.UploadOneParameter(m_deviceBrick, connectionId, parameter);

            }
            return result;
        } 
    }
}
