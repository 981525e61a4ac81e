using System;

namespace ScopeGUI
{
    /// <summary>
    /// Exception is raised whenever a parameter from a device
    /// that is already present in ScopeConfiguration.xml is 
    /// loaded.
    /// </summary>
    public class DeviceMismatchException : Exception
    {
        private string deviceName;
        private string usedDevices;

        /// <summary>
        /// Exception constructor
        /// </summary>
        /// <param name="device">the device name</param>
        /// <param name="usedDevices">the used devices</param>
        public DeviceMismatchException(string device,string usedDevices)
        {
            this.deviceName = device;
            this.usedDevices = usedDevices;
        }

        /// <summary>
        /// Device name carried for the handler; it is set only by the constructor or this setter,
        /// never read from the base message.
        /// </summary>
        public string DeviceName
        {
            get { return deviceName; }
            set { deviceName = value; }
        }

        /// <summary>
        /// Device list as passed to the constructor; no format or separator is checked here.
        /// </summary>
        public string UsedDevices
        {
            get { return usedDevices; }
            set { usedDevices = value; }
        }
    }
}
