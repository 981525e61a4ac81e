/*
 * Returns, as a one-element array, the absolute path of the EDS file named by the EDSFilePath
 * attribute in the system device's EDSProviderConfiguration.xml. Unlike the device-level provider,
 * it reads the configuration directly and does not fall back to sub-devices.
 */
using System;
using System.IO;
using System.Xml;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture;
using Tools.Collection;
using Tools.Xml;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;


namespace DefaultServiceCANopen
{
    /// <summary>
    /// This service provides the device's EDS file with CANOpen Entries.
    /// Send back the filepath of the requested EDSFile
    /// </summary>
    public class SystemDefaultEDSProvider : ArchitectureLayer.Services.SynchronousService
    {
        private SystemDeviceBrick deviceOwner;

        public SystemDefaultEDSProvider(ArchitectureLayer.Services.IServiceOwner serviceOwner) : base("SystemEDSFileProvider", serviceOwner)
        {
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            object[] ret = null;
            XmlReader reader = null;
            try
            {
                // The owner is cast on every call rather than in the constructor. It must be a
                // SystemDeviceBrick, or the cast throws InvalidCastException.
                this.deviceOwner = (SystemDeviceBrick)this.owner;
                String editionConfigPath = this.kernel.GetFullAbsoluteDataPath(this.deviceOwner, "./EDSProviderConfiguration.xml");
                if (this.kernel.FilesManager.DataFolderZipped)
                {
                    this.kernel.FilesManager.IsFileExist(editionConfigPath);
                }
                else
                {
                    File.Exists(editionConfigPath);
                }

                reader = Tools.Xml.Reading.CreateXmlReaderFromFile(this.kernel.FilesManager, editionConfigPath, true, true);

                // Only the first EDSProviderServiceConfig element is read. Its EDSFilePath is
                // resolved against the owner's data folder, just as the configuration path is.
                reader.ReadToFollowing("EDSProviderServiceConfig");
                String edsFilePath = reader.GetAttribute("EDSFilePath");
                reader.Close();

                ret = new object[] { this.kernel.GetFullAbsoluteDataPath(this.deviceOwner, edsFilePath) };
            }
            finally
            {
                // Closes the reader if reading or path resolution throws; the exception still
                // propagates to the caller.
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return ret;
        }
    }
}
