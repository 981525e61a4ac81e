/*
 * Walks an XML stream and hands configuration data down a tree of devices. DoExecute reads every
 * element in turn. A non-empty Device element is matched to a sub-device of the owning device by
 * its DeviceId and DeviceSlot attributes, and that sub-device runs this same service on a reader
 * limited to the element. A non-empty ConfigurationSlot element goes to GetDataAndConfigureDevice,
 * which subclasses override and which here just reports success. The single boolean result is the
 * AND of every dispatch, so one failure anywhere makes the whole import return false.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using System.Xml;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Configurations;

namespace RENLAVO.SysDev.Device
{
    [DefaultService(true)]
    public class ImportDeviceLoaderData : SynchronousService
    {
        #region Consts and enums

        /// <summary>
        /// Also the id under which the service is invoked on sub-devices, so each level of the
        /// device tree runs its own ImportDeviceLoaderData on its part of the XML.
        /// </summary>
        public const string _ServiceId = "ImportDeviceLoaderData";

        private const string _SystemConfigFile = "SystemConfigurationFile";
        private const string _SystemConfigFileAttribute_TransferMode = "SystemCfgTransferMode";
        private const string _SystemConfigFileAttribute_ProductFamilly = "SystemCfgProductID";
        private const string _SystemConfigFileComment = "SystemConfigurationFilecomment";
        private const string _DeviceNode = "Device";
        private const string _DeviceNodeAttribute_DeviceSlot = "DeviceSlot";
        private const string _DeviceNodeAttribute_DeviceID = "DeviceId";
        private const string _DeviceCompatibilityData = "DeviceCompatibilityData";
        private const string _DeviceConfigurationSlot = "ConfigurationSlot";
        private const string _DeviceConfigurationSlotAttribute_SlotID = "ConfigurationSlotID";
        private const string _ConfigFile = "CfgFile";
        private const string _ConfigFileAttribute_DataSize = "DataSize";
        private const string _ConfigFileAttribute_FileID = "CfgFileID";
        private const string _ConfigFile_Data = "Data";
        #endregion Consts and enums


        private IDeviceBrick deviceBrick;

        /// <summary>
        /// The owner must implement both IServiceOwner and IDeviceBrick; either cast throws
        /// InvalidCastException otherwise.
        /// </summary>
        public ImportDeviceLoaderData(IArchitectureElement serviceOwner)
            : base(_ServiceId, (IServiceOwner) serviceOwner)
        {
            deviceBrick = (IDeviceBrick) serviceOwner;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            // arguments[0] must be an XmlReader; when a parent device passes the call down, it is
            // the subtree reader for one Device element.
            XmlReader reader = (XmlReader)arguments[0];

            // Starts true, so an empty XML, or one with no matching elements, counts as success.
            bool configDataSent = true;
 
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    // Empty Device elements are skipped, and so are Device elements that match no
                    // sub-device.
                    if (reader.Name == _DeviceNode && !reader.IsEmptyElement)
                    { // This element is the one of a NON System device. Find it in the list of subdevices
                        IDeviceBrick subDeviceBrick = findDeviceToConfigure(reader);
                        if (subDeviceBrick != null)
                        { // Propagate the service execution to this sub device's implementation of the service
                            // ReadSubtree limits the sub-device to this Device element; the
                            // sub-device is always called and a false result is kept.
                            configDataSent = CallImportDeviceLoaderDataOnSubDevice(subDeviceBrick, reader.ReadSubtree()) && configDataSent;
                        }
                    }
                    else if (reader.Name == _DeviceConfigurationSlot && !reader.IsEmptyElement)
                    {
                        // this element is the description of the digital scope module
                        configDataSent = GetDataAndConfigureDevice(reader) && configDataSent;
                    }
                }
            }

            return new object[] { configDataSent };
        }

        /// <summary>
        /// The sub-device's service must return a bool as its first result, and that value becomes
        /// this call's success.
        /// </summary>
        private bool CallImportDeviceLoaderDataOnSubDevice(IDeviceBrick deviceBrick, params object[] arguments)
        {
            object[] objParams = deviceBrick.ExecuteSynchronousDeviceService(_ServiceId, arguments);
            return (bool)objParams[0];
        }

        /// <summary>
        /// Linear search of the owner's sub-devices using ordinal string equality; the first whose
        /// DeviceId and SlotId both equal the element's attributes wins. A missing attribute reads
        /// as null and matches only a null id. Returns null when nothing matches.
        /// </summary>
        private IDeviceBrick findDeviceToConfigure(XmlReader reader)
        {
            IDeviceBrick result = null;

            string deviceId = reader.GetAttribute(_DeviceNodeAttribute_DeviceID);
            string slotId = reader.GetAttribute(_DeviceNodeAttribute_DeviceSlot);

            foreach (IDeviceBrick subDevice in deviceBrick.SubDevices.Values)
            {
                if (subDevice.DeviceId == deviceId && subDevice.SlotId == slotId)
                {
                    result = subDevice;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Hook for devices that hold configuration slots; the reader is positioned on a
        /// ConfigurationSlot start element. Returning false marks the whole import as failed.
        /// </summary>
        protected virtual bool GetDataAndConfigureDevice(XmlReader reader)
        {
            return true;
        }
    }
}
