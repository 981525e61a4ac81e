/*
 * Registered as a default service that does no work: each call returns a one-element array holding
 * true.
 */
using RENLAVO.SysDev.Architecture;
using Servo4utils;
using Servo4Debug;
using ArchitectureLayer.Architecture.Attributes;

namespace RENLAVO.Servo4Modbus
{
    [DefaultService(true)]
    public class CommandBackgroundService : Servo4SynchronousService
    {
        public const string ServiceId = "CommandBackgroundService";

        public CommandBackgroundService(DeviceBrick serviceOwner)
            :
                base(CommandBackgroundService.ServiceId, serviceOwner)
        {
        }

        /// <summary>
        /// Overrides DoExecute directly and ignores every argument.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            return new[] { true as object };
        }
    }
}
