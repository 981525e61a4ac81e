/*
 * Resolves the absolute path of a device's EDS file and returns it as the single element of the
 * result array. The path comes from the EDSFilePath attribute in a per-device XML configuration
 * when that file exists. Otherwise the request is passed down to the sub-devices that offer the
 * same service, and the first usable answer is returned. The result is null when neither source
 * yields a path.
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
    public class DeviceDefaultEDSProvider : ArchitectureLayer.Services.SynchronousService
    {
        /// <summary>
        /// Relative to the owning device's data folder, and resolved through the kernel on each
        /// call.
        /// </summary>
        private const String CONFIG_FILE_PATH = "./EDSProviderConfiguration.xml";
        /// <summary>
        /// Also the id looked up on each sub-device when the configuration file is absent.
        /// </summary>
        private const String SERVICE_ID = "EDSFileProvider";

        private DeviceBrick deviceOwner;

        public DeviceDefaultEDSProvider(ArchitectureLayer.Services.IServiceOwner serviceOwner)
            : base("EDSFileProvider", serviceOwner)
        {
            this.deviceOwner = (DeviceBrick)serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            object[] ret = null;
            XmlReader reader = null;
            try
            {
                String editionConfigPath = this.kernel.GetFullAbsoluteDataPath(this.deviceOwner, CONFIG_FILE_PATH);
                bool exists = false;
                // When the data folder is zipped, existence is checked through the files manager
                // instead of on disk.
                if (this.kernel.FilesManager.DataFolderZipped)
                {
                    exists = this.kernel.FilesManager.IsFileExist(editionConfigPath);
                }
                else
                {
                    exists = File.Exists(editionConfigPath);
                }
                if (exists)
                {
                    reader = Tools.Xml.Reading.CreateXmlReaderFromFile(this.kernel.FilesManager, editionConfigPath, true, true);

                    reader.ReadToFollowing("EDSProviderServiceConfig");
                    String edsFilePath = reader.GetAttribute("EDSFilePath");

                    String edsFileAbsolutePath = this.kernel.GetFullAbsoluteDataPath(this.deviceOwner, edsFilePath);
                    reader.Close();
                    ret = new object[] { edsFileAbsolutePath };
                }
                else
                {
                    // Sub-devices are tried in dictionary order. The first child that returns
                    // exactly one element ends the search, while a null or differently sized
                    // answer moves on to the next child.
                    foreach (IDeviceBrick child in this.deviceOwner.SubDevices.Values)
                    {
                        if (child.SynchronousServiceExists(SERVICE_ID))
                        {
                            object[] childRet = child.ExecuteSynchronousDeviceService(SERVICE_ID);
                            if (childRet != null)
                            {
                                if (childRet.Length == 1)
                                {
                                    ret = childRet;
                                    break;
                                }
                            }
                        }
                    }
                }

            }
            finally
            {
                // Closes the reader when the XML read throws before it reaches its own close.
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return ret;
        }
    }
}
