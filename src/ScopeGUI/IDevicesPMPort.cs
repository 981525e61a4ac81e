using ScopeGUI.tools;

namespace ScopeGUI
{
    /// <summary>
    /// Lets a DevicesPM tree be attached to the scope and detached from it.
    /// </summary>
    public interface IDevicesPMPort
    {
        /// <summary>
        /// Sets the dataservice to Scope. This device contains all devices in the DevicesPM concept
        /// </summary>
        /// <param name="devicesPM"></param>
        void SetDevicesPM(ITreeElement devicesPM);

        /// <summary>
        /// Removes the DevicesPM reference
        /// </summary>
        void UnSetDevicesPM();
    }
}
