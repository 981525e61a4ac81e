/*
 * Answers a system-level read request given as an XML buffer of Param elements with index and
 * subIndex attributes. Each requested pair becomes a CANopenParameter preset to "0". The same
 * collection is handed to every sub-device that offers GetParameters, and those children overwrite
 * the values they know. The filled collection is then written back as a GetParametersRet XML
 * buffer.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;
using Tools.Xml;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;


namespace DefaultServiceCANopen
{
    /// <summary>
    /// Get the specified parameters via CANOpen from the device's Devices.
    /// This is the entrance service for the PatientBox.
    /// </summary>
    public class SystemGetParameters : ParametersIndex
    {
        /// <summary>
        /// Registered under its own service id, but it shares the lazy index building of
        /// ParametersIndex with the device-level services.
        /// </summary>
        public SystemGetParameters(ArchitectureLayer.Services.IServiceOwner owner)
            : base("SystemGetParameters", owner)
        {
        }

        /// <summary>
        /// GetParameters : Fills an XML buffer with the values of the requested Params
        /// Only parameters known by the devices are read, the rest keeps its default value.
        /// </summary>
        /// <param name="arguments">the raw XMLBuffer containing the Parameters requested to get.</param>
        protected override object[] InternalDoExecute(params object[] arguments)
        {
            object[] ret = null;
            this.deviceOwner = (SystemDeviceBrick)this.owner;
            // With no sub-devices there is nobody to ask, so an empty array is returned instead of
            // an XML buffer.
            if ((this.deviceOwner.SubDevices == null) || (this.deviceOwner.SubDevices.Count == 0))
            {
                ret = new object[] { };
            }
            else
            {
                Tools.Collection.DoubleDictionnary<uint, uint, CANopenParameter> sortedParams = new Tools.Collection.DoubleDictionnary<uint, uint, CANopenParameter>();
                System.Xml.XmlReader reader = Tools.Xml.Reading.CreateXmlReader((string)arguments[0], true, true, true);
                while (reader.ReadToFollowing("Param"))
                {
                    uint index = uint.Parse(reader.GetAttribute("index"));
                    uint subIndex = uint.Parse(reader.GetAttribute("subIndex"));
                    // The "0" default is what the caller sees for any pair that no child knows.
                    sortedParams.Add(index, subIndex, new CANopenParameter(index, subIndex, "0"));
                }

                // Children share the same CANopenParameter objects, so when two children map the
                // same pair, the later one in iteration order decides the returned value.
                foreach (IDeviceBrick child in this.deviceOwner.SubDevices.Values)
                {
                    if (child.SynchronousServiceExists("GetParameters"))
                    {
                        child.ExecuteSynchronousDeviceService("GetParameters", sortedParams);
                    }
                }

                String paramToConfig = this.GenerateOutputBuffer(sortedParams.Values);
                ret = new object[] { paramToConfig };
            }
            return ret;
        }

        /// <summary>
        /// Writes one Param element per parameter, in collection order. For example, index 4096,
        /// subIndex 1 and value "5" become a Param with index="4096", subIndex="1" and value="5"
        /// inside GetParametersRet.
        /// </summary>
        private string GenerateOutputBuffer(IEnumerable<CANopenParameter> parameters)
        {
            StringBuilder outputStringBuilder = new StringBuilder();
            System.Xml.XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, true, outputStringBuilder);
            Tools.Xml.Writing.StartBuffer(writer, "GetParametersRet", null, new KeyValuePair<String, String>[] { });

            foreach (CANopenParameter parameter in parameters)
            {
                writer.WriteStartElement("Param");
                writer.WriteAttributeString("index", parameter.index.ToString());
                writer.WriteAttributeString("subIndex", parameter.subIndex.ToString());
                writer.WriteAttributeString("value", parameter.value);
                writer.WriteEndElement();
            }

            Tools.Xml.Writing.CloseBuffer(writer);
            return outputStringBuilder.ToString();
        }
    }
}
