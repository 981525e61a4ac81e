using Microsoft.Win32;

namespace LocalizationTools
{
    public class AssociationTool
    {
        /// <summary>
        /// This function check if an association is created for attribut
        /// </summary>
        /// <param name="extension" ></param>
        /// <returns>true if association already exist</returns>
        public static bool associationExists(string extension)
        {
            // A non-null key only shows that the extension is registered under HKEY_CLASSES_ROOT.
            // The key is not disposed.
            RegistryKey key = Registry.ClassesRoot.OpenSubKey(extension, false);
            return key != null;
        }

        /// <summary>
        /// This function check if an association is created with sil project
        /// </summary>
        /// <returns>true if association already exist</returns>
        public static bool sisulizerExists()
        {
            return associationExists(".slp");
        }
    }
}
