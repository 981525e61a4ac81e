using ArchitectureLayer.Services;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;

namespace Servo4CommandServices
{
    /// <summary>
    /// The drive's "Servo4DrivePMService", run by the parameters manager services on each value
    /// change: the connection status gives the drive's Synchronized state, and a change of a drive
    /// parameter outside the computed states runs the state processors again, and a change of the
    /// tool's user level its processor.
    /// </summary>
    public class Servo4DrivePMService : SynchronousService
    {
        private const string CONNECTION_STATUS_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";
        private const string STATES_PATH = "MDL#DeviceParameters|CFG#Main|CFG#States|";
        private const string USER_LEVEL_PATH = "MDL#DeviceParameters|CFG#SEM_States_helper|ATB#ToolExpertLevel_helper";

        private static readonly string[] processors = { "DrivecomProcessor", "AccessProcessor", "CommandProcessor", "SafetyProcessor", "AmpOffOnlyProcessor" };

        private readonly DeviceBrick drive;

        public Servo4DrivePMService(IServiceOwner serviceOwner)
            : base("Servo4DrivePMService", serviceOwner)
        {
            drive = serviceOwner as DeviceBrick;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            IAttribute attribute = arguments.Length > 1 ? arguments[1] as IAttribute : null;
            if (attribute == null || drive == null)
            {
                return new object[] { false };
            }

            if (attribute.Path == CONNECTION_STATUS_PATH)
            {
                IAttribute synchronized = drive.ParametersManager.GetAttribute(STATES_PATH + "PRM#Synchronized|ATB#Value");
                if (synchronized != null)
                {
                    synchronized.ChangeFrom(this, attribute.AsString() == "ONLINE");
                }
                return new object[] { true };
            }

            if (attribute.Path == USER_LEVEL_PATH && ReferenceEquals(drive.ParametersManager.GetAttribute(attribute.Path), attribute)
                && drive.SynchronousServiceExists("ToolExpertLevelProcessor"))
            {
                drive.ExecuteSynchronousDeviceService("ToolExpertLevelProcessor");
                return new object[] { true };
            }

            // Only a value of this drive's parameters counts; the processors' own results (the
            // other states) don't run them again.
            IParameter parameter = attribute.Parent as IParameter;
            if (parameter != null && attribute.Id == "Value"
                && ReferenceEquals(drive.ParametersManager.GetAttribute(attribute.Path), attribute)
                && (!attribute.Path.StartsWith(STATES_PATH) || parameter.Id == "Synchronized"))
            {
                foreach (string processor in processors)
                {
                    if (drive.SynchronousServiceExists(processor))
                    {
                        drive.ExecuteSynchronousDeviceService(processor);
                    }
                }
            }
            return new object[] { true };
        }
    }
}
