/*
 * Serializes the current RAM and EEPROM parameter values of every sub device into one XML string.
 * DoExecute builds each device's fragment with GetInstanceData, then parses each fragment and
 * imports it under a DTM root whose id is the kernel's domain id. The resulting shape is DTM,
 * device, configuration and parameter elements with id and value attributes, which the compare
 * service reads back.
 */
using System;
using System.Collections.Generic;
using System.Xml;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Model;

namespace TestServices.ConfigurationCompare
{
    /// <summary>
    /// 
    /// this service collects the current RAM and EEPROM parameter values of all sub devices as xml.
    /// 
    /// </summary>
    public class Servo4GetCurrentInstanceData : ArchitectureLayer.Services.SynchronousService
    {
        private const String GET_INSTANCE_DATA_SERVICE_ID = "GetCurrentInstanceData";
        private const String VALUE_ATT_NAME = "Value";

        /// <summary>
        /// Null when the owner is not a device brick; DoExecute then returns an array whose single
        /// element is null.
        /// </summary>
        private readonly IDeviceBrick systemDevice;

        #region ctor & dtor

        /// <summary>
        /// constructor
        /// </summary>
        public Servo4GetCurrentInstanceData(ArchitectureLayer.Services.IServiceOwner serviceOwner)
            : base(GET_INSTANCE_DATA_SERVICE_ID, serviceOwner)
        {
            this.systemDevice = serviceOwner as IDeviceBrick;
        }

        #endregion

        #region execution

        /// <summary>
        /// collects the instance data, synchronous service.
        /// </summary>
        /// <param name="arguments"></param>
        /// <returns></returns>
        protected override object[] DoExecute(params Object[] arguments)
        {
            // Stays { null } unless a system device with sub devices exists.
            Object[] result = new object[1];

            IList<String> currentInstanceData = new List<String>();
            String deviceData = null;
            // check for system device , and for presence of sub devices
            if (this.systemDevice != null && this.systemDevice.SubDevices != null)
            {
                //iterates over all devices and get data for them.
                foreach (IDeviceBrick device in this.systemDevice.SubDevices.Values)
                {
                    deviceData = String.Empty;

                    deviceData = this.GetInstanceData(device);

                    currentInstanceData.Add(deviceData);
                }

                XmlDocument resultDocument = new XmlDocument();
                XmlElement dtmElement = resultDocument.CreateElement("DTM");

                XmlAttribute dtmAttribute = resultDocument.CreateAttribute("id");
                dtmAttribute.Value = systemDevice.Kernel.DomainId;
                dtmElement.Attributes.Append(dtmAttribute);

                resultDocument.AppendChild(dtmElement);
                foreach (String deviceXmlData in currentInstanceData)
                {
                    // Empty fragments are skipped, so they add no device element.
                    if (!String.IsNullOrEmpty(deviceXmlData))
                    {


                        XmlDocument deviceDocument = new XmlDocument();
                        // A node belongs to the document that created it, so each fragment is
                        // reparsed and imported before being appended under DTM.
                        deviceDocument.LoadXml(deviceXmlData);
                        XmlNode importedNode = resultDocument.ImportNode(deviceDocument.DocumentElement, true);
                        dtmElement.AppendChild(importedNode);
                    }
                }
                result[0] = resultDocument.InnerXml;
            }

            return result;
        }

        #region get device data

        /// <summary>
        /// Only the first model of the device's manager is read. A configuration missing from it is
        /// left out of the output rather than written empty.
        /// </summary>
        private String GetInstanceData(IDeviceBrick device)
        {
            String[] weightedConfigurations = new String[] { "RAM", "EEPROM" };

            XmlDocument xmlDocument = new XmlDocument();
            XmlElement deviceElement = xmlDocument.CreateElement("device");
            XmlAttribute id = xmlDocument.CreateAttribute("id");
            id.Value = device.DeviceId;
            deviceElement.Attributes.Append(id);
            xmlDocument.AppendChild(deviceElement);
            // GetModels must return at least one model, because index 0 is read for each
            // configuration.
            IList<IModel> dataModel = device.ParametersManager.GetModels();
            foreach (String cfgId in weightedConfigurations)
            {
                IConfiguration currentConfiguration = dataModel[0].GetConfiguration(cfgId);
                if (currentConfiguration != null)
                {
                    IList<IParameter> currentParameters = currentConfiguration.GetParameters();
                    XmlElement configurationElement = xmlDocument.CreateElement("configuration");

                    id = xmlDocument.CreateAttribute("id");
                    id.Value = cfgId;
                    configurationElement.Attributes.Append(id);
                    deviceElement.AppendChild(configurationElement);

                    foreach (IParameter param in currentParameters)
                    {
                        XmlElement paramElement = xmlDocument.CreateElement("parameter");
                        XmlAttribute paramId = xmlDocument.CreateAttribute("id");
                        XmlAttribute paramValue = xmlDocument.CreateAttribute("value");
                        paramId.Value = param.Id;

                        // A parameter without a Value attribute is still written, with its value
                        // attribute left unset.
                        IAttribute paramValueAttribute = param.GetAttribute(VALUE_ATT_NAME);
                        if (paramValueAttribute != null)
                        {
                            paramValue.Value = paramValueAttribute.AsString();
                        }
                        paramElement.Attributes.Append(paramId);
                        paramElement.Attributes.Append(paramValue);
                        configurationElement.AppendChild(paramElement);
                    }
                }
            }

            return xmlDocument.InnerXml;
        }


        #endregion get device data


        #endregion execution

    }
}
