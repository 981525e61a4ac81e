using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Servo4Debug;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;

namespace Servo4Import
{
    /// <summary>
    /// Base for XML device configuration files with the root "Configuration ConfigType=...".
    /// Subclasses supply the content through the virtual hooks, and the CT text format is used as a
    /// fallback on load.
    /// </summary>
    public class Servo4File
    {
        protected const string CONFIGTYPE_ELEMENT = "ConfigType";
        protected const string CONFIGURATION_XML_ELEMENT = "Configuration";
        protected const string DEVICEDATA_XML_ELEMENT = "DeviceData";
        protected const string DEVICEID_XML_ATTRIBUTE = "deviceId";
        protected const string DEVICEPARAMETERS_MODELID = "DeviceParameters";
        protected const string MODELDATA_XML_ELEMENT = "ModelData";
        protected const string MODELID_XML_ATTRIBUTE = "modelId";
        protected const string PARAMETERMANAGERDATA_XML_ELEMENT = "ParametersManagerData";
        protected const string SETID_XML_ATTRIBUTE = "setId";
        protected const string VALUEID_XML_ATTRIBUTE = "valueId";
        protected const string VALUE_ATTRIBUTE_ID = "Value";
        protected const string VALUE_XML_ATTRIBUTE = "value";
        protected readonly string configType;
        protected readonly string debugPrefix;
        protected XmlElement configurationElement;
        protected string filePath;
        protected XmlDocument xmlDocument;

        public Servo4File(string debugPrefix, string configType)
        {
            this.debugPrefix = debugPrefix;
            this.configType = configType;
        }

        /// <summary>
        /// Load a configuration file.
        /// </summary>
        /// <param name="fileName">the file path</param>
        /// <returns>true for success, false otherwise.</returns>
        public bool LoadConfiguration(string fileName)
        {
            this.filePath = fileName;
            if (!File.Exists(this.filePath))
            {
                DebugError("File \"" + this.filePath + "\" does not exist");
                return false;
            }
            DebugInfo("Loading " + this.configType + " configuration from file \"" + this.filePath + "\"");
            this.xmlDocument = new XmlDocument();
            // A null resolver stops the loaded XML from fetching external DTDs or entities.
            this.xmlDocument.XmlResolver = null;
            try
            {
                this.xmlDocument.Load(this.filePath);
                // An exception thrown by LoadXmlFile, not only by Load, also leads to the CT
                // fallback.
                return this.LoadXmlFile();
            }
            catch(Exception loadXmlEx)
            {
                DebugError("Exception occured while loading safety file as XML, trying CT format");
                // The CT fallback reports its own result. The XML exception is logged only when
                // that fallback also fails.
                bool ctFileLoaded = this.LoadCTFile();
                if(!ctFileLoaded)
                {
                    DebugError("File \"" + this.filePath + "\" is neither xml nor CT file : Exception while loading xml ==>");
                    DebugOutput.WriteException(loadXmlEx);
                    return false;
                }
                return ctFileLoaded;
            }
        }

        /// <summary>
        /// Save a configuration file.
        /// </summary>
        /// <param name="fileName">the file path</param>
        /// <returns>true for success, false otherwise.</returns>
        public virtual bool SaveConfiguration(string fileName)
        {
            this.filePath = fileName;
            if (!this.CanSave())
            {
                return false;
            }
            DebugInfo("Saving " + this.configType + " configuration to file \"" + this.filePath + "\"");
            // Each save starts a new document, so the earlier root element held in
            // configurationElement is replaced before AppendConfiguration runs.
            this.xmlDocument = new XmlDocument();
            this.configurationElement = this.xmlDocument.CreateElement(CONFIGURATION_XML_ELEMENT);
            this.configurationElement.SetAttribute(CONFIGTYPE_ELEMENT, this.configType);
            this.xmlDocument.AppendChild(this.configurationElement);
            if (!this.AppendConfiguration())
            {
                return false;
            }
            // Save is not guarded, so IO errors reach the caller. The file is written only after
            // every append succeeded.
            this.xmlDocument.Save(this.filePath);
            return true;
        }

        /// <summary>
        /// Virtual method to handle type-specific configuraiton saving.
        /// </summary>
        /// <returns><c>true</c> for success, <c>false</c> otherwise</returns>
        protected virtual bool AppendConfiguration()
        {
            return true;
        }

        /// <summary>
        /// Append a configuration's tree and its parameters' data to the current XML file.
        /// </summary>
        /// <param name="modelDataElement">the XML element to host the data</param>
        /// <param name="configuration">the configuration whose data to add</param>
        /// <param name="parameters">the list of the parameters whose data to add</param>
        /// <returns>true of success, false otherwise</returns>
        protected bool AppendConfigurationData(XmlNode modelDataElement, IElement configuration, IEnumerable<IParameter> parameters)
        {
            // A null configuration returns false and nothing is appended. The parameters are then
            // not enumerated.
            if(configuration == null)
            {
                DebugInfo("Configuration is null");
                return false;
            }
            XmlElement configDataElement = this.xmlDocument.CreateElement("Config");
            // Uses the "setId" attribute name for the configuration id, the same name as on
            // parameters.
            configDataElement.SetAttribute(SETID_XML_ATTRIBUTE, configuration.Id);
            modelDataElement.AppendChild(configDataElement);
            foreach(IParameter parameter in parameters)
            {
                this.AppendParameterData(configDataElement, parameter);
            }
            return true;
        }

        /// <summary>
        /// Add an element to the XML file that will host the device's data.
        /// </summary>
        /// <param name="device">the device whose data to append</param>
        /// <returns>the XML element</returns>
        protected virtual XmlElement AppendDeviceDataElement(DeviceBrick device)
        {
            XmlElement deviceDataElement = this.xmlDocument.CreateElement(DEVICEDATA_XML_ELEMENT);
            deviceDataElement.SetAttribute(DEVICEID_XML_ATTRIBUTE, device.DeviceId);
            this.configurationElement.AppendChild(deviceDataElement);
            return deviceDataElement;
        }

        /// <summary>
        /// Add an element to a device's data element that will host the model's configurations data.
        /// </summary>
        /// <param name="deviceDataElement">the XML element of the device's data</param>
        /// <returns>the XML element for the model configurations data</returns>
        protected virtual XmlElement AppendModelDataElement(XmlElement deviceDataElement)
        {
            XmlElement modelDataElement = this.xmlDocument.CreateElement(MODELDATA_XML_ELEMENT);
            modelDataElement.SetAttribute(MODELID_XML_ATTRIBUTE, DEVICEPARAMETERS_MODELID);
            deviceDataElement.AppendChild(modelDataElement);
            return modelDataElement;
        }

        /// <summary>
        /// Add an element to a configuration's data element to host a parameter's data (including value) and
        /// a subelement to host the parameter's value.
        /// </summary>
        /// <param name="configurationDataElement">the XML element of the configuration's data</param>
        /// <param name="parameter">the parameter whose value to save</param>
        protected void AppendParameterData(XmlNode configurationDataElement, IParameter parameter)
        {
            XmlElement parameterDataElement = this.xmlDocument.CreateElement("Par");
            parameterDataElement.SetAttribute(SETID_XML_ATTRIBUTE, parameter.Id);
            configurationDataElement.AppendChild(parameterDataElement);
            // A parameter without a "Value" attribute is still written as an empty "Par" element.
            IExtendedAttribute valueAttribute = parameter.GetAttribute(VALUE_ATTRIBUTE_ID);
            if(valueAttribute != null)
            {
                XmlElement valueDataElement = this.xmlDocument.CreateElement("Att");
                valueDataElement.SetAttribute(VALUEID_XML_ATTRIBUTE, VALUE_ATTRIBUTE_ID);
                valueDataElement.SetAttribute(VALUE_XML_ATTRIBUTE, valueAttribute.AsString());
                parameterDataElement.AppendChild(valueDataElement);
            }
        }

        /// <summary>
        /// Check whether the implementing file type can be saved.
        /// </summary>
        /// <returns>true if the file can be saved, false otherwise</returns>
        protected virtual bool CanSave()
        {
            return true;
        }

        /// <summary>
        /// Compare the read configuration type with the one this file type can host.
        /// </summary>
        /// <param name="readConfigType">the type of the configuration read from a file</param>
        /// <returns>true if the types match, false otherwise</returns>
        protected virtual bool ConfigurationHasTheGoodType(string readConfigType)
        {
            return readConfigType == this.configType;
        }

        /// <summary>
        /// Output a message to debug view as error.
        /// </summary>
        /// <param name="message">the message to output</param>
        protected void DebugError(string message)
        {
            DebugOutput.WriteError(this.debugPrefix + " : " + message);
        }

        /// <summary>
        /// Output a message to debug view as information.
        /// </summary>
        /// <param name="message">the message to output</param>
        protected void DebugInfo(string message)
        {
            DebugOutput.WriteDebug(this.debugPrefix + " : " + message);
        }

        /// <summary>
        /// Virtual method to handle type-specific configuraiton loading when loading a CT text file.
        /// </summary>
        /// <returns><c>true</c> for success, <c>false</c> otherwise</returns>
        protected virtual bool LoadCTConfiguration()
        {
            return true;
        }

        /// <summary>
        /// Load the file from the CT format.
        /// </summary>
        protected virtual bool LoadCTFile()
        {
            return LoadCTConfiguration();
        }

        /// <summary>
        /// Load the data in the device.
        /// </summary>
        /// <param name="device">the device to load</param>
        /// <param name="deviceDataElement">the XML element containing the device's data</param>
        /// <returns>true for success, false otherwise</returns>
        protected bool LoadDataInDevice(IDeviceBrick device, XmlElement deviceDataElement)
        {
            XmlNodeList modelDataNodes = deviceDataElement.GetElementsByTagName(MODELDATA_XML_ELEMENT);
            if(modelDataNodes.Count <= 0)
            {
                this.DebugError("No ModelData element in file \"" + this.filePath + "\" for device " + device.DeviceId);
                return false;
            }
            // build new Xml for loading PM data model
            XmlDocument deviceParamDoc = new XmlDocument();
            XmlElement pmDataElement = deviceParamDoc.CreateElement(PARAMETERMANAGERDATA_XML_ELEMENT);
            pmDataElement.SetAttribute("version", "1.0.0.0");
            deviceParamDoc.AppendChild(pmDataElement);
            pmDataElement.InnerXml = modelDataNodes[0].OuterXml;
            device.ParametersManager.LoadModelFromResource(null, deviceParamDoc.InnerXml);
            return true;
        }

        /// <summary>
        /// Virtual method to handle type-specific configuraiton loading when loading an XML file.
        /// </summary>
        /// <returns><c>true</c> for success, <c>false</c> otherwise</returns>
        protected virtual bool LoadXmlConfiguration()
        {
            return true;
        }

        protected virtual bool LoadXmlFile()
        {
            // Only the root element is checked. It must be named "Configuration" and carry the
            // expected ConfigType before subclass loading runs.
            this.configurationElement = this.xmlDocument.DocumentElement;
            if (this.configurationElement == null || this.configurationElement.Name != CONFIGURATION_XML_ELEMENT)
            {
                DebugError("No Configuration element in file \"" + this.filePath + "\"");
                return false;
            }
            string readConfigType = this.configurationElement.GetAttribute(CONFIGTYPE_ELEMENT);
            if (!this.ConfigurationHasTheGoodType(readConfigType))
            {
                DebugError("Configuration type is not " + this.configType);
                return false;
            }
            return this.LoadXmlConfiguration();
        }
    }
}
