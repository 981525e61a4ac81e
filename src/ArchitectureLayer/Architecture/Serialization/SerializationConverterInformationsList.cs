using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using ArchitectureLayer.Architecture.Shared;

namespace ArchitectureLayer.Architecture.Serialization
{
    public class SerializationConverterInformationsList : List<SerializationConverterInformation>
    {
        private const string _CONVERTER_ASSEMBLYPATH_ATTRIBUTE_NAME = "assemblyPath";
        private const string _CONVERTER_ELEMENTS_XPATH = "//Converters/Converter";
        private const string _CONVERTER_FROMVERSION_ATTRIBUTE_NAME = "fromVersion";
        private const string _CONVERTER_TOVERSION_ATTRIBUTE_NAME = "toVersion";
        private const string _CONVERTER_TYPE_ATTRIBUTE_NAME = "type";

        /// <summary>
        /// Loads the serialization converters infos from the topology xml.
        /// </summary>
        public void Load(XmlElement topology, Version lastDataCompatibilityVersion, String binaryPath)
        {
            // The XPath starts with //, so Converter elements under any Converters element in the
            // document are collected, not only direct children of topology.
            XmlNodeList xmlNodeList = topology.SelectNodes(_CONVERTER_ELEMENTS_XPATH);

            foreach (XmlElement element in xmlNodeList)
            {
                // Get information on the data converter from XML file.
                string type = XmlUtils.GetSafeAttribute(element, _CONVERTER_TYPE_ATTRIBUTE_NAME);
                // The assembly path is combined with binaryPath below. A rooted assemblyPath makes
                // Path.Combine ignore binaryPath.
                string assemblyPath = XmlUtils.GetSafeAttribute(element, _CONVERTER_ASSEMBLYPATH_ATTRIBUTE_NAME);
                string startVersion = XmlUtils.GetSafeAttribute(element, _CONVERTER_FROMVERSION_ATTRIBUTE_NAME);
                // If the version indicated for the end of the conversion is set use it else use the highest one.
                string endVersion = element.GetAttribute(_CONVERTER_TOVERSION_ATTRIBUTE_NAME);
                endVersion = string.IsNullOrEmpty(endVersion) ? lastDataCompatibilityVersion.ToString() : endVersion;

                //Create new serliaztion converter Informations
                SerializationConverterInformation currentSerializationConverterInfo
                    = new SerializationConverterInformation(type, Path.Combine(binaryPath, assemblyPath),
                                                                startVersion, endVersion);
                // Load only appends, so calling it twice adds each converter again. The list is
                // re-sorted over all entries either way.
                Add(currentSerializationConverterInfo);
            }

            {
                SerializationConverterInformationComparer comparer = new SerializationConverterInformationComparer();
                // GetConverters depends on this ordering. It picks the first matching converter
                // and takes every entry after it.
                this.Sort(comparer);
            }
        }

        /// <summary>
        /// Gets the converters from given saved version.
        /// </summary>
        /// <param name="savedVersion">version of saved snapshot.</param>
        /// <returns>List of converter before last Data Version
        /// from the given saved Snapshot Version</returns>
        public List<SerializationConverterInformation> GetConverters(Version savedVersion)
        {
            List<SerializationConverterInformation> usedConverterList
                = new List<SerializationConverterInformation>();
            for (int i = 0; i < this.Count; i++)
            {
                SerializationConverterInformation currentInfo = this[i];
                // After the first match, every later converter is included without checking
                // versions, so the conversions chain onward in sorted order.
                if (usedConverterList.Count > 0)
                {
                    usedConverterList.Add(currentInfo);
                }
                else if (currentInfo.FromVersion.CompareTo(savedVersion) <= 0)
                {
                    if (currentInfo.ToVersion.CompareTo(savedVersion) >= 0
                        || currentInfo.ToVersion.ToString().Equals("1.0.0.0"))
                    {
                        usedConverterList.Add(currentInfo);
                    }
                }
            }
            // Empty when no converter starts at or below savedVersion, or when the list was never
            // loaded.
            return usedConverterList;
        }

        public void Clean()
        {
        }
    }
}
