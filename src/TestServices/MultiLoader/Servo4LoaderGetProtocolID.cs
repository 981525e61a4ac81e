using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

namespace TestServices.MultiLoader
{
    /// <summary>
    /// This service gets the protocol supported by the device (ModBus, UMAS format).
    /// </summary>
    public class Servo4LoaderGetProtocolID : SynchronousService
    {

        public Servo4LoaderGetProtocolID(IArchitectureElement serviceOwner)
            : base("LoaderGetProtocolID", serviceOwner)
        {
        }

        /// <summary>
        /// Always reports the same protocol id whatever the arguments.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            return new object[] { "MB_UMAS" };
        }
    }
}
