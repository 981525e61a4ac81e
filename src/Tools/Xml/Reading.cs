using System.IO;

using System.Xml;
using System.Xml.Schema;

using CommonTools.IO;

namespace Tools.Xml
{
    /// <summary>
    /// Class providing multiple xml reading helpers
    /// </summary>
    public static class Reading
    {

        #region XmlReader build methods

        /// <summary>
        /// Create a xml reader with the custom file manager
        /// </summary>
        /// <param name="filesManager"></param>
        /// <param name="absolutPath"></param>
        /// <param name="ignoreComments"></param>
        /// <param name="ignoreWhiteSpace"></param>
        /// <param name="absolutSchemaPath"></param>
        /// <returns></returns>
        public static XmlReader CreateXmlReaderFromFile(IFilesManager filesManager, string absolutPath,
                                                        bool ignoreComments, bool ignoreWhiteSpace, params string[] absolutSchemaPath)
        {
            // Stays null when no files manager is given, so callers must check the result before
            // reading.
            XmlReader io_reader = null; // local file reader

            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
            xmlReaderSettings.IgnoreComments = ignoreComments;
            xmlReaderSettings.IgnoreWhitespace = ignoreWhiteSpace;

            // Schemas are only attached when a files manager exists and its data folder is not
            // zipped; a zipped folder always yields a reader without validation.
            if (absolutSchemaPath != null)
            {
                if (filesManager != null)
                {
                    if (!(filesManager.DataFolderZipped))
                    {
                        foreach (string absoluteSchemaPath in absolutSchemaPath)
                        {
                            xmlReaderSettings.Schemas.Add(null, absoluteSchemaPath);
                        }
                        // Validation errors go to a handler that swallows them, so an invalid
                        // document still reads to the end instead of throwing.
                        xmlReaderSettings.ValidationEventHandler += new ValidationEventHandler(OnSchemaValidationFailled);
                        xmlReaderSettings.ValidationType = ValidationType.Schema;
                    }
                }
            }

            if (filesManager != null)
            {
                // The files manager opens the path itself, which lets the same call work whatever
                // storage backs the manager.
                io_reader = filesManager.BuildXmlReader(absolutPath, xmlReaderSettings);
            }

            return io_reader;
        }

        /// <summary>
        /// Create a xml reader from a physical file
        /// </summary>
        /// <param name="absolutPath"></param>
        /// <param name="ignoreComments"></param>
        /// <param name="ignoreWhiteSpace"></param>
        /// <param name="absolutSchemaPath"></param>
        /// <returns></returns>
        public static XmlReader CreateXmlReaderFromFile(string absolutPath,
                                                        bool ignoreComments, bool ignoreWhiteSpace, params string[] absolutSchemaPath)
        {
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
            xmlReaderSettings.IgnoreComments = ignoreComments;
            xmlReaderSettings.IgnoreWhitespace = ignoreWhiteSpace;


            // The schema paths are accepted but never added to the settings, so this overload
            // never validates.
            return XmlReader.Create(absolutPath, xmlReaderSettings);
        }

        /// <summary>
        /// Create a xml reader from a stream
        /// </summary>
        /// <param name="xmlBuffer"></param>
        /// <param name="ignoreComments"></param>
        /// <param name="ignoreWhiteSpace"></param>
        /// <param name="ignoreProcessingInstruction"></param>
        /// <param name="absolutSchemaPath"></param>
        /// <returns></returns>
        public static XmlReader CreateXmlReader(this string xmlBuffer, bool ignoreComments,
                                                bool ignoreWhiteSpace, bool ignoreProcessingInstruction, params string[] absolutSchemaPath)
        {
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
            xmlReaderSettings.IgnoreComments = ignoreComments;
            xmlReaderSettings.IgnoreWhitespace = ignoreWhiteSpace;
            xmlReaderSettings.IgnoreProcessingInstructions = ignoreProcessingInstruction;

            // The string is wrapped in a reader because XmlReader.Create with a plain string would
            // treat it as a path or URI, not as XML content.
            StringReader xmlStream = new StringReader(xmlBuffer);

            // No schemas are attached here, so the schema arguments have no effect on this reader.
            return XmlReader.Create(xmlStream, xmlReaderSettings);
        }

        /// <summary>
        /// The xml avlidation event handler
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private static void OnSchemaValidationFailled(object sender, ValidationEventArgs e)
        {
            // Does not throw anything no to block the study of the xml
        }

        /// <summary>
        /// Use this not to pass the tests
        /// </summary>
        /// <param name="xmlBuffer"></param>
        /// <param name="ignoreComments"></param>
        /// <param name="ignoreWhiteSpace"></param>
        /// <param name="absolutSchemaPath"></param>
        /// <returns></returns>
        public static XmlReader CreateXmlReader(string xmlBuffer, bool ignoreComments,
                                                bool ignoreWhiteSpace, ValidationEventHandler validationHandler, params string[] absolutSchemaPath)
        {
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
            xmlReaderSettings.IgnoreComments = ignoreComments;
            xmlReaderSettings.IgnoreWhitespace = ignoreWhiteSpace;
            // Processing instructions are always skipped here; the given validation handler and
            // schema paths are not attached to the settings.
            xmlReaderSettings.IgnoreProcessingInstructions = true;

            StringReader xmlStream = new StringReader(xmlBuffer);

            return XmlReader.Create(xmlStream, xmlReaderSettings);
        }

        /// <summary>
        /// Create a xmlReader taking into account whether the file manager is a zip one
        /// </summary>
        /// <param name="filesManager">A custom file manager (could be a zip one)</param>
        /// <param name="xmlBuffer">The xml string</param>
        /// <param name="ignoreComments"></param>
        /// <param name="ignoreWhiteSpace"></param>
        /// <param name="ignoreProcessingInstruction"></param>
        /// <param name="absolutSchemaPath"></param>
        /// <returns></returns>
        public static XmlReader CreateXmlReader(IFilesManager filesManager, string xmlBuffer, bool ignoreComments, bool ignoreWhiteSpace,
                                                        bool ignoreProcessingInstruction, params string[] absolutSchemaPath)
        {
            XmlReaderSettings xmlReaderSettings = new XmlReaderSettings();
            xmlReaderSettings.IgnoreComments = ignoreComments;
            xmlReaderSettings.IgnoreWhitespace = ignoreWhiteSpace;
            // Processing instructions are always ignored, whatever ignoreProcessingInstruction
            // says.
            xmlReaderSettings.IgnoreProcessingInstructions = true;

            if (absolutSchemaPath != null)
            {
                if (filesManager != null)
                {
                    if (!(filesManager.DataFolderZipped))
                    {
                        foreach (string absoluteSchemaPath in absolutSchemaPath)
                        {
                            xmlReaderSettings.Schemas.Add(null, absoluteSchemaPath);
                        }
                        xmlReaderSettings.ValidationEventHandler += new ValidationEventHandler(OnSchemaValidationFailled);
                        xmlReaderSettings.ValidationType = ValidationType.Schema;
                    }
                }
            }

            StringReader xmlStream = new StringReader(xmlBuffer);

            return XmlReader.Create(xmlStream, xmlReaderSettings);
        }

        #endregion

        #region specific reads

        #region specific read utilities

        /// <summary>
        /// Seach for a xml element with in the specified xml buffer and returns the value of the wanted attribute
        /// </summary>
        /// <param name="xmlBuffer"></param>
        /// <returns></returns>
        public static string GetAttributeValueOfFollowing(string xmlBuffer, string schemaPath, string elementName, string attributeName)
        {
            XmlReader xmlReader;
            if (schemaPath == null)
            {
                // A null schema path is passed as no argument at all, so the params array is empty
                // rather than holding one null entry.
                xmlReader = Tools.Xml.Reading.CreateXmlReader(xmlBuffer, true, true, true);
            }
            else
            {
                xmlReader = Tools.Xml.Reading.CreateXmlReader(xmlBuffer, true, true, true, schemaPath);
            }

            bool foundElement = false;
            // The reader only moves forward, so the first matching element after the start is the
            // one used; later ones are never looked at.
            foundElement = xmlReader.ReadToFollowing(elementName);


            if (foundElement)
            {
                // Returns null when the element exists but lacks the attribute; the exception
                // below is only for a missing element.
                return xmlReader.GetAttribute(attributeName);
            }
            else
            {
                throw new XmlException("Cannot get the '" + attributeName + "' attribute.");
            }

        }

        /// <summary>
        /// Read until the xml element is reached, raises an exception if the element cannot be reached
        /// </summary>
        /// <param name="reader"></param>
        /// <param name="elementName"></param>
        public static void ReadToMandatoryElement(XmlReader reader, string elementName)
        {
            // On failure the reader has been read to the end and cannot be rewound to try another
            // element.
            bool elementReached = reader.ReadToFollowing(elementName);

            if (!elementReached)
            {
                throw new XmlException("Cannot reach the element '" + elementName + "'.");
            }
        }

        #endregion

        #endregion

    }
}
