using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;

namespace RENLAVO.Servo4Modbus
{
    /// <summary>
    /// The drive's side of the command requests of the system's command service (068
    /// CommandService): each service writes one command value to a drive parameter and sends it to
    /// the drive. Every argument is ignored.
    /// </summary>
    public abstract class DriveCommandService : Servo4SynchronousService
    {
        protected const string CommandsPath = "MDL#DeviceParameters|CFG#Commands|PRM#";

        private readonly string valuePath;
        private readonly int value;

        protected DriveCommandService(string serviceId, DeviceBrick serviceOwner, string valuePath, int value)
            : base(serviceId, serviceOwner)
        {
            this.valuePath = valuePath;
            this.value = value;
        }

        /// <summary>
        /// Answers the download's result, false when the drive has no such parameter.
        /// </summary>
        protected override object[] ExecuteService(object[] arguments)
        {
            IAttribute attribute = device.ParametersManager.GetAttribute(valuePath);
            if (attribute == null)
            {
                return new object[] { false };
            }
            attribute.ChangeFromString(this, value.ToString(System.Globalization.CultureInfo.InvariantCulture));
            return device.ExecuteSynchronousDeviceService(DownloadParameter.Servo4ModbusDownloadParameterId, attribute.Parent);
        }
    }

    public class ConnectCommandService : DriveCommandService
    {
        public ConnectCommandService(DeviceBrick serviceOwner) : base("ConnectCommandService", serviceOwner, CommandsPath + "RemoteControl|ATB#Value", 1) { }
    }

    public class DisconnectCommandService : DriveCommandService
    {
        public DisconnectCommandService(DeviceBrick serviceOwner) : base("DisconnectCommandService", serviceOwner, CommandsPath + "RemoteControl|ATB#Value", 0) { }
    }

    public class RunCommandService : DriveCommandService
    {
        public RunCommandService(DeviceBrick serviceOwner) : base("RunCommandService", serviceOwner, CommandsPath + "RunCommand|ATB#Value", 1) { }
    }

    public class StopCommandService : DriveCommandService
    {
        public StopCommandService(DeviceBrick serviceOwner) : base("StopCommandService", serviceOwner, CommandsPath + "RunCommand|ATB#Value", 0) { }
    }

    public class ForwardCommandService : DriveCommandService
    {
        public ForwardCommandService(DeviceBrick serviceOwner) : base("ForwardCommandService", serviceOwner, CommandsPath + "Direction|ATB#Value", 0) { }
    }

    public class ReverseCommandService : DriveCommandService
    {
        public ReverseCommandService(DeviceBrick serviceOwner) : base("ReverseCommandService", serviceOwner, CommandsPath + "Direction|ATB#Value", 1) { }
    }

    /// <summary>
    /// Clears the drive's faults, as the drive's clear fault function does.
    /// </summary>
    public class ResetCommandService : DriveCommandService
    {
        public ResetCommandService(DeviceBrick serviceOwner) : base("ResetCommandService", serviceOwner, "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P4_10|ATB#Value", 0) { }
    }
}
