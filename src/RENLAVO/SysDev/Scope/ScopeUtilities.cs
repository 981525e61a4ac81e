/*
 * Normalizes a raw service reply into a two-element array of a configured flag and a message.
 */
using System;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Scope.ScopeInterface;
using RENLAVO.SysDev.Properties;

namespace RENLAVO.SysDev.Scope
{
          /// <summary>
    /// Defines common toolbox for Scope purpose
    /// </summary>
    public static class ScopeUtilities
    {
        /// <summary>
        /// Example: {true, ""} gives {true, ""}. {"err"} fails the bool test and gives {false,
        /// "err"}. {true} throws IndexOutOfRangeException on rawResult[1] and gets the formatted
        /// failure message. A null or empty reply gives {false, null}.
        /// </summary>
        public static object[] ProcessResult(string serviceId, IDeviceBrick deviceBrick, object[] rawResult)
        {
            object[] result = null;
            string message = null;
            bool configured = false;

            if (rawResult != null && rawResult.Length > 0)
            {
                try
                {
                    // A null first element throws NullReferenceException here, which also lands in
                    // the catch below.
                    if (typeof(bool) == rawResult[0].GetType() && typeof(string) == rawResult[1].GetType())
                    {
                        configured = (bool)rawResult[0];
                        message = (string)rawResult[1];
                    }
                    else
                    {
                        configured = false;
                        message = (string)rawResult[0];
                    }
                }
                catch (Exception)
                {
                    // The failure message uses the owner's slot and device ids only when both
                    // serviceId and deviceBrick are given. Otherwise it uses placeholders.
                    if (serviceId != null && deviceBrick != null)
                    {
                        configured = false;
                        message = string.Format(Resources.SCOPE_SYSTEM_CONFIGURE_SCOPE_FAILED, deviceBrick.SlotId, deviceBrick.DeviceId);
                    }
                    else
                    {
                        configured = false;
                        message = string.Format(Resources.SCOPE_SYSTEM_CONFIGURE_SCOPE_FAILED, "Unknwon", "Unknown");
                    }
                }
            }
            result = new object[] { configured, message };

            return result;
        }
    }
}
