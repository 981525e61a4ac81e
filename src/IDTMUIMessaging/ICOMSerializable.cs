/*
 * Declares the COM-callable pair for turning a .NET object into a stored form and back, with fixed
 * dispatch ids for late-bound clients.
 */
using System;
using System.Runtime.InteropServices;

namespace IDTMUIMessaging
{
    /// <summary>
    /// Wrapper class for com serializable classes.
    /// </summary>
    [ComVisible(true)]
    [Guid("20E9AD76-D00E-4b46-A3A6-98A8D04A2516")]
    public interface ICOMSerializable
    {
        [DispId(1)]
        // converts a com serializable object into a .net object
        object Deserialize();

        [DispId(2)]
        // converts a .net object into a com serializable object
        void Serialize(object toSerialize);
    }
}
