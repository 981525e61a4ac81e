/*
 * Maps between an InformationList and a PropertyList by registering one converter for each
 * direction under the single format id InformationFormatId.PropertyList. Going toward
 * PropertyList, each Information id becomes a Property name, and a leading marker Property named
 * PropertyList is added. Going the other way, each Property name becomes an Information id, and
 * that marker is dropped, so the ids come back in the same order. Both converters take exactly one
 * buffer and check the input against an XSD schema found under the files manager's data folder.
 */
using System;
using System.Collections.Generic;
using System.Text;
using TechnologicalKernel.Shared;
using System.Xml;
using Jigfdt.Fdt100;
using System.Collections;
using System.Xml.Xsl;
using System.IO;
using CommonTools.IO;

namespace TechnologicalKernel.Information
{
    using CommonTools = TechnologicalKernel.Shared.CommonTools;

    /// <summary>
    /// Maps between the host's PropertyList and the driver's InformationList, one Property per
    /// Information id.
    /// </summary>
    internal class InformationDataConvertor : FdtDtmDataConvertor
    {
        #region Constructor/Initializer
        //------------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------------
        //------------------------------------------------------------------------------------------------
        public InformationDataConvertor(FilesManager filesManager, string systemTag)
            : base(filesManager, systemTag)
        {
            // FromPS3ToFdtDtm with PropertyList runs ToPropertyList, and FromFdtDtmToPS3 with the
            // same id runs ToInformationList.
            this.ps3FormatsToDelegates.Add(InformationFormatId.PropertyList, new Convertor(ToPropertyList));
            this.fdtFormatsToDelegates.Add(InformationFormatId.PropertyList, new Convertor(ToInformationList));
        }

        #endregion
        #region To PropertyList ...

        /// <summary>
        /// Example: an InformationList holding Information elements with ids A and B gives a
        /// PropertyList with Properties named PropertyList, A and B, in that order.
        /// </summary>
        private string ToPropertyList(IList<string> inputData)
        {
            StringBuilder builder = new StringBuilder();
            // Exactly one input buffer is required.
            if (inputData.Count != 1) throw new ArgumentException("The convertor should have only one input.");
            XmlReader inputReader = CommonTools.CreateXmlReader(this.filesManager, inputData[0], true, true, true, Path.Combine(filesManager.DataFolderAbsolutePath, @"./data/Schemas/CommonFmk/Interface_CF_TL/InformationList.xsd"));
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, builder);

            // Read the "InformationList".
            bool isInformationList = inputReader.ReadToFollowing("InformationList");
            if (!isInformationList) throw new XmlException("Unable to find the 'InformationList' node");

            // Create the PropertyList start element.
            CommonTools.StartBuffer(outputWriter, "PropertyList", null);

            // Add the PropertyList property
            outputWriter.WriteStartElement("Property");
            CommonTools.WriteMandatoryAttribute("PropertyList", "name", outputWriter);
            outputWriter.WriteEndElement();

            // ReadToFollowing moves forward in document order, so every later Information element
            // is matched, however deeply it is nested.
            while (inputReader.ReadToFollowing("Information"))
            {
                // Create a Property element.
                outputWriter.WriteStartElement("Property");
                // Copy the id attribute to the name attribute.
                CommonTools.CopyAnAttribute(inputReader, outputWriter, "id", "name");
                outputWriter.WriteEndElement();
            }

            // Close the PropertyList.
            CommonTools.CloseBuffer(outputWriter);
            // The writer is flushed and closed before the builder is read, so the end tags written
            // by CloseBuffer are part of the returned string.
            inputReader.Close();
            outputWriter.Flush();
            outputWriter.Close();

            return builder.ToString();
        }

        /// <summary>
        /// The comparison is exact and case-sensitive, so a Property named "propertylist" is still
        /// converted.
        /// </summary>
        private static bool NameAttributeIsPropertyList(XmlReader reader)
        {
            string attributeValue = reader.GetAttribute("name");
            bool result = false;
            // Null or empty names are treated as not matching.
            if (attributeValue != null && attributeValue.Length != 0)
            {
                if (attributeValue == "PropertyList") result = true;
            }
            return result;
        }

        #endregion
        #region To Information ...

        /// <summary>
        /// Reverses ToPropertyList by checking the input against the PropertyList schema and
        /// writing one Information element for each Property except the marker.
        /// </summary>
        private string ToInformationList(IList<string> inputData)
        {
            StringBuilder builder = new StringBuilder();
            if (inputData.Count != 1) throw new ArgumentException("The convertor should have only one input.");
            XmlReader inputReader = CommonTools.CreateXmlReader(true, inputData[0], true, true, true, Path.Combine(filesManager.DataFolderAbsolutePath, @"./Schemas/Interface_FDT_DTM/ZallanexInterfaces/PropertyListSchema.xsd"));
            XmlWriter outputWriter = CommonTools.CreateXmlWriter(true, builder);

            // Read the "PropertyList".
            bool isInformationList = inputReader.ReadToFollowing("PropertyList");
            if (!isInformationList) throw new XmlException("Unable to find the 'PropertyList' node");

            // Create the InformationList start element.
            CommonTools.StartBuffer(outputWriter, "InformationList", null);

            // Example: Properties named PropertyList, A and B give Information elements with ids A
            // and B, which is the input ToPropertyList started from.
            while (inputReader.ReadToFollowing("Property"))
            {
                // Skips the marker Property that ToPropertyList adds.
                if (!NameAttributeIsPropertyList(inputReader))
                {
                    // Create an Information element.
                    outputWriter.WriteStartElement("Information");
                    // Copy the name attribute to the id attribute.
                    CommonTools.CopyAnAttribute(inputReader, outputWriter, "name", "id");
                    outputWriter.WriteEndElement();
                }
            }

            // Close the InformationList.
            CommonTools.CloseBuffer(outputWriter);
            inputReader.Close();
            outputWriter.Flush();
            outputWriter.Close();


            // Returns the serialized InformationList; if the PropertyList has only the marker, the
            // list is empty.
            return builder.ToString();
        }

        #endregion
    }
}
