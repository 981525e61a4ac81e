/*
 * Resolves a parameter group from a path, then reads every parameter in it and in all nested
 * subgroups from the drive over the device's current connection. A missing connection id, or a
 * path that does not name a group, returns { false, 0 } before any upload starts. Otherwise the
 * first element is true only when every single upload reported success.
 */
using System;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using Servo4Debug;

namespace RENLAVO.Servo4Modbus
{
    /// <summary>
    /// Uploads every parameter of a group, and of its subgroups, from the drive; arguments[0] is
    /// the group's path (for example "MDL#DeviceParameters|GRP#PM.Group.DRIVE"). Returns
    /// { true, 0 } when each upload succeeded.
    /// </summary>
    public class UploadParameterSet : Servo4SynchronousService
    {
        public const string SERVO4_MODBUS_UPLOAD_PARAMETER_SET_ID = "UploadParameterSet";

        public UploadParameterSet(DeviceBrick serviceOwner)
            : base(SERVO4_MODBUS_UPLOAD_PARAMETER_SET_ID, serviceOwner)
        {
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            DebugOutput.WriteDebug("UploadParameterSet:DoExecute()");
            String connectionId = m_Servo4Modbus.getConnectionId(m_deviceBrick);
            IGroup group = m_deviceBrick.ParametersManager.GetElement(Convert.ToString(arguments[0])) as IGroup;
            if (String.IsNullOrEmpty(connectionId) || group == null)
                return new object[] { false, 0 };
            return new object[] { UploadGroup(connectionId, group), 0 };
        }

        private bool UploadGroup(string connectionId, IGroup group)
        {
            bool success = true;
            // The &= does not stop at a failure, so every parameter and subgroup is still
            // attempted and a failure only clears the final flag. A group with no parameters and
            // no subgroups yields true. Element 0 of each UploadOneParameter result is cast to
            // bool.
            foreach (IParameter parameter in group.GetParameters())
                success &= (bool)m_Servo4Modbus.UploadOneParameter(m_deviceBrick, connectionId, parameter)[0];
            foreach (IGroup subgroup in group.GetSubgroups())
                success &= UploadGroup(connectionId, subgroup);
            return success;
        }
    }
}
