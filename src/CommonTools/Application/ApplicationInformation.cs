using System;
using Microsoft.Win32;

namespace CommonTools.Application
{
    /// <summary>
    /// Information about the installed application, read from the registry
    /// </summary>
    public static class ApplicationInformation
    {
        /// <summary>
        /// Reads the value <paramref name="key"/> of the key SOFTWARE\vendor\appId; null when absent
        /// </summary>
        public static string GetAppInformation(string vendor, string appId, string key)
        {
            using (RegistryKey appKey = Registry.LocalMachine.OpenSubKey(String.Format(@"SOFTWARE\{0}\{1}", vendor, appId)))
            {
                return appKey == null ? null : appKey.GetValue(key) as string;
            }
        }

        /// <summary>
        /// True on a 64 bits operating system
        /// </summary>
        public static bool Is64Bit()
        {
            return Environment.Is64BitOperatingSystem;
        }
    }
}
