using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.System;
using System;

namespace TestServices.ProcessChannel
{
    /// <summary>
    /// This service adds a TCP channel connection to the device.
    /// </summary>
    class Servo4GetModbusTCPChannels : GetModbusTCPChannels
    {
        private IDeviceBrick systemDevice;
       
        public Servo4GetModbusTCPChannels(IServiceOwner serviceOwner)
            : base(serviceOwner)
        {
            // systemDevice is set only when the owner is a SystemDeviceBrick and is not read here.
            if(serviceOwner is SystemDeviceBrick)
                systemDevice = (IDeviceBrick)serviceOwner;
        }

        /// <summary>
        /// Add the corresponding channel to the device.
        /// </summary>
        /// <param name="arguments">Arguments are IP Address and TCP Port.</param>
        /// <returns>Empty</returns>
        protected override object[] DoExecute(params System.Object[] arguments)
        {
            // Adds the channel exactly as the base service does.
            return base.DoExecute(arguments);
        }
    }
}
