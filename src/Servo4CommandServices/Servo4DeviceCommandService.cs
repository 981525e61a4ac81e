/*
 * Reacts to a command description passed as the first argument. Only Leaving synchronized mode
 * triggers an action: it forces release of Servo4 exclusive access on the owning device and waits
 * for the result. Failures are only logged.
 */
using RENLAVO.SysDev.Architecture;

using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using Servo4utils.Services;
using ArchitectureLayer.Services;
using Servo4Debug;


namespace Servo4CommandServices
{
    /**********************************************/
    //||-> Servo4DeviceCommandService :
    //||		- Generic service to instruct block to prepare for different types of cmd...
    /**********************************************/
    public class Servo4DeviceCommandService : SynchronousService
    {
        #region Declarations
        /// <summary>
        /// Same string as the service name passed to the base constructor.
        /// </summary>
        public const string DEVICE_SERVICE_ID = "Servo4DeviceCommandService";
        #endregion


        public Servo4DeviceCommandService(IServiceOwner serviceOwner)
            : base("Servo4DeviceCommandService", serviceOwner)
        {

        }


        protected override object[] DoExecute(params object[] arguments)
        {
            if (arguments.Length > 0)
            {
                var commandDescription = arguments[0] as string;
                if (!string.IsNullOrEmpty(commandDescription))
                {
                    // Any other description, an empty string or a non-string argument is ignored.
                    if (commandDescription == "Leaving synchronized mode")
                    {
                        // Servo4 Exclusive access force release
                        ExecutionResult existingCmdCancelResult = ServiceStarter.StartAndWait(this.owner as IDeviceBrick, "Servo4ExclusiveAccess", 5000, "ForceReleaseControl");
                        // The timeout is checked before Started, so a run that timed out is
                        // reported only as a timeout.
                        if (existingCmdCancelResult.TimeoutOccured)
                        {
                            //Stop the execution.
                            DebugOutput.WriteError("Timeout occured while executing Servo4ExclusiveAccess(ForceReleaseControl)");
                        }
                        else if (!existingCmdCancelResult.Started)
                        {
                            DebugOutput.WriteError("Service not started Servo4ExclusiveAccess(ForceReleaseControl)");
                        }
                    }
                }
            }

            // An empty array is returned in every case, so callers cannot tell whether the release
            // succeeded.
            return new object[] { };
        }
    }
}
