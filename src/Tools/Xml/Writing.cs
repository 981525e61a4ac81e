using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using System.Xml;
using System.Xml.Schema;

namespace Tools.Xml
{
    /// <summary>
    /// Helpers that build XML writers and copy or convert attributes, writing booleans as 1 or 0.
    /// </summary>
    public static class Writing
    {
        #region XmlWriter build methods

        /// <summary>
        /// Creates an xml writer
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="omitDeclaration"></param>
        /// <param name="output"></param>
        /// <returns></returns>
        public static XmlWriter CreateXmlWriter(bool indent, bool omitDeclaration, StringBuilder output)
        {
            XmlWriterSettings xmlSettings = new XmlWriterSettings();
            // The output goes to a StringBuilder, which is UTF-16 in memory, so the declaration
            // may not name UTF-8 whatever is set here.
            xmlSettings.Encoding = Encoding.UTF8;
            xmlSettings.Indent = indent;
            xmlSettings.OmitXmlDeclaration = omitDeclaration;
            return XmlWriter.Create(output, xmlSettings);
        }

        /// <summary>
        /// Create an xmlWriter
        /// </summary>
        /// <param name="indent"></param>
        /// <param name="indentChars"></param>
        /// <param name="omitDeclaration"></param>
        /// <param name="output"></param>
        /// <returns></returns>
        public static XmlWriter CreateXmlWriter(bool indent, string indentChars, bool omitDeclaration, StringBuilder output)
        {
            XmlWriterSettings xmlSettings = new XmlWriterSettings();
            xmlSettings.Encoding = Encoding.UTF8;
            xmlSettings.Indent = indent;
            xmlSettings.IndentChars = indentChars;
            xmlSettings.OmitXmlDeclaration = omitDeclaration;
            return XmlWriter.Create(output, xmlSettings);
        }


        /// <summary>
        /// Closes the specified writer
        /// </summary>
        /// <param name="writer"></param>
        public static void CloseBuffer(XmlWriter writer)
        {
            // Only closes one element, the root opened by StartBuffer; every inner element must
            // already be closed before this call.
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            // Closing the writer also flushes, but the explicit flush keeps the buffer complete
            // even if close is later removed.
            writer.Close();
        }

        /// <summary>
        /// Start the wrinting
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="rootName"></param>
        /// <param name="documentNameSpace"></param>
        /// <param name="namespaces"></param>
        public static void StartBuffer(XmlWriter writer, string rootName, string documentNameSpace, params KeyValuePair<string, string>[] namespaces)
        {
            writer.WriteStartDocument();

            writer.WriteStartElement(rootName, documentNameSpace);

            if (namespaces != null)
            {
                foreach (KeyValuePair<string, string> kvp in namespaces)
                {
                    // Each pair writes xmlns:Key="Value", so the key is the prefix and must not be
                    // empty.
                    writer.WriteAttributeString("xmlns", kvp.Key, null, kvp.Value);
                }
            }
        }


        /// <summary>
        /// Writes the current xml 
        /// </summary>
        /// <param name="inputReader">The input stream reader</param>
        /// <param name="outputWriter">The output stream writer</param>
        /// <param name="inputAttName">Attribute to be written</param>
        /// <param name="outputAttName">The output attribute representation</param>
        public static void CopyAnAttributeIfExists(XmlReader inputReader, XmlWriter outputWriter, string inputAttName, string outputAttName)
        {
            bool hasAttribute = inputReader.MoveToAttribute(inputAttName);

            if (hasAttribute)
            {
                string attribValue = inputReader.Value;
                // ValueType is bool only when the reader knows the schema type, for example a
                // validating reader; otherwise the text is copied as is.
                if ((inputReader.ValueType == typeof(bool)) && (attribValue != "0") && (attribValue != "1"))
                {
                    // bool.Parse accepts only "True" or "False" in any case, so a typed "1" or "0"
                    // is kept as it is.
                    bool boolValue = bool.Parse(attribValue);
                    if (boolValue)
                    {
                        attribValue = "1";
                    }
                    else
                    {
                        attribValue = "0";
                    }
                }

                outputWriter.WriteAttributeString(outputAttName, attribValue);
                // Returns to the element so the caller can go on reading its siblings or children.
                inputReader.MoveToElement();
            }
        }


        /// <summary>
        /// Writes the current xml 
        /// </summary>
        /// <param name="inputReader">The input stream reader</param>
        /// <param name="outputWriter">The output stream writer</param>
        /// <param name="inputAttName">Attribute to be written</param>
        /// <param name="outputAttName">The output attribute representation</param>
        public static void CopyAnAttribute(XmlReader inputReader, XmlWriter outputWriter, string inputAttName, string outputAttName)
        {
            bool hasAttribute = inputReader.MoveToAttribute(inputAttName);
            // Read before the check: when the attribute is missing this is the element's value,
            // but that path throws anyway.
            string attribValue = inputReader.Value;

            if (hasAttribute)
            {
                // Values already 1 or 0 are kept, which avoids bool.Parse throwing on them.
                if ((inputReader.ValueType == typeof(bool)) && (attribValue != "0") && (attribValue != "1"))
                {
                    bool boolValue = bool.Parse(attribValue);
                    if (boolValue)
                    {
                        attribValue = "1";
                    }
                    else
                    {
                        attribValue = "0";
                    }
                }

                outputWriter.WriteAttributeString(outputAttName, attribValue);
                inputReader.MoveToElement();
            }
            else
            {
                throw new XmlException("Cannot reach the attribute '" + inputAttName + "'.");
            }
        }


        /// <summary>
        /// Writes the current xml 
        /// </summary>
        /// <param name="inputReader">The input stream reader</param>
        /// <param name="outputWriter">The output stream writer</param>
        /// <param name="inputAttName">Attribute to be written</param>
        /// <param name="outputAttName">The output attribute representation</param>
        public static void CopyAnHexBinAttribute(XmlReader inputReader, XmlWriter outputWriter, string inputAttName, string outputAttName)
        {
            string attribValueStr = inputReader.GetAttribute(inputAttName);

            if (attribValueStr != null)
            {
                // The text is parsed as a decimal number from 0 to 255; "255" becomes the hex text
                // "FF". Values outside this range or not numeric throw.
                byte attribValue = Convert.ToByte(attribValueStr);
                outputWriter.WriteStartAttribute(outputAttName);
                outputWriter.WriteBinHex(new byte[] { attribValue }, 0, 1);
                outputWriter.WriteEndAttribute();

            }
            else
            {
                throw new XmlException("Cannot reach the attribute '" + inputAttName + "'.");
            }
        }
        #endregion

        #region writer utilities

        /// <summary>
        /// Start the wrinting
        /// </summary>
        /// <param name="writer"></param>
        /// <param name="rootName"></param>
        /// <param name="documentNameSpace"></param>
        /// <param name="namespaces"></param>
        public static void StartBuffer(XmlWriter writer, string rootName, string documentNameSpace, Dictionary<string, string> namespaces)
        {
            writer.WriteStartDocument();

            writer.WriteStartElement(rootName, documentNameSpace);

            if (namespaces != null)
            {
                foreach (KeyValuePair<string, string> kvp in namespaces)
                {
                    // Same as the params overload: each key is a prefix, written as
                    // xmlns:Key="Value".
                    writer.WriteAttributeString("xmlns", kvp.Key, null, kvp.Value);
                }
            }
        }

        /// <summary>
        /// Write the corresponding xml attribute if it is not null
        /// </summary>
        /// <param name="source">The object that should be writed as an attribute</param>
        /// <param name="attName">The name of the corresponding xml attribute</param>
        /// <param name="writer">The writer</param>
        public static void WriteAttributeIfSourceNotNull(string source, string attName, XmlWriter writer)
        {
            if (source != null)
            {
                // A null value writes nothing, but an empty string still writes an empty
                // attribute.
                writer.WriteAttributeString(attName, source);
            }
        }

        /// <summary>
        /// Write the corresponding mandatory xml attribute 
        /// </summary>
        /// <param name="source">The xml attribute value</param>
        /// <param name="attName">The xml attribute key</param>
        /// <param name="writer">The writer</param>
        public static void WriteMandatoryAttribute(string source, string attName, XmlWriter writer)
        {
            writer.WriteAttributeString(attName, source);
        }


        /// <summary>
        /// Write the corresponding xml attribute as a boolean
        /// </summary>
        /// <param name="outputWriter">The writer</param>
        /// <param name="attributeValue">The xml attribute value</param>
        /// <param name="attributeName">The xml attribute key</param>
        public static void WriteAsBooleanAttribute(XmlWriter outputWriter, string attributeValue, string attributeName)
        {
            outputWriter.WriteStartAttribute(attributeName);
            WriteAsBoolean(outputWriter, attributeValue);
            outputWriter.WriteEndAttribute();
        }


        /// <summary>
        /// Write the corresponding value as a boolean
        /// </summary>
        /// <param name="outputWriter">The writer</param>
        /// <param name="attributeValue">The xml value</param>
        public static void WriteAsBoolean(XmlWriter outputWriter, string attributeValue)
        {
            // "1" and "0" pass through; "true" becomes "1", "False" becomes "0"; any other text,
            // or null, throws from bool.Parse.
            if ((attributeValue != "0") && (attributeValue != "1"))
            {
                bool boolValue = bool.Parse(attributeValue);
                if (boolValue)
                {
                    attributeValue = "1";
                }
                else
                {
                    attributeValue = "0";
                }
            }
            // Written as text, so inside WriteAsBooleanAttribute it becomes the attribute value.
            outputWriter.WriteValue(attributeValue);
        }


        #endregion
    }
}
