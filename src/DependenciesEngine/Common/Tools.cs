/*
 * Builds XmlReader instances on which schema validation fails hard. Both factories attach a
 * handler that turns any validation event into an exception. They then hand the settings to the
 * kernel's files manager, whose returned settings replace the local ones and carry the given
 * schema paths. One factory reads from an in-memory string; the other opens a path through the
 * files manager.
 */
using System.IO;
using System.Xml;
using System.Xml.Schema;

using ArchitectureLayer.Architecture;

namespace DependenciesEngine.Common
{
    internal class Tools
    {
        public static string CurrentPath = "";

        #region Static Methods

        /// <summary>
        /// Without a kernel no schema is added, and the reader still parses the string with only
        /// the comment and whitespace options applied.
        /// </summary>
        public static XmlReader _CreateXmlReader(IKernel kernel, string xmlBuffer,
                                                  bool ignoreComments, bool ignoreWhiteSpace,
                                                  params string[] absolutSchemaPath)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = ignoreComments;
            settings.IgnoreWhitespace = ignoreWhiteSpace;
            settings.ValidationEventHandler += _OnSchemaValidationFailled;

            if (kernel != null)
            {
                settings = kernel.FilesManager.BuildXmlReaderSettings(settings, null, absolutSchemaPath);
            }
            StringReader stringReader = new StringReader(xmlBuffer);
            return XmlReader.Create(stringReader, settings);
        }

        /// <summary>
        /// Returns null when kernel is null, because the file is opened only through the kernel's
        /// files manager.
        /// </summary>
        public static XmlReader _CreateXmlReaderFromFile(IKernel kernel, string path,
                                                         bool ignoreComments, bool ignoreWhiteSpace,
                                                         params string[] absolutSchemaPath)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = ignoreComments;
            settings.IgnoreWhitespace = ignoreWhiteSpace;
            XmlReader reader = null;
            settings.ValidationEventHandler += _OnSchemaValidationFailled;

            if (kernel != null)
            {
                settings = kernel.FilesManager.BuildXmlReaderSettings(settings, null, absolutSchemaPath);
                reader = kernel.FilesManager.BuildXmlReader(path, settings);
            }
            return reader;
        }

        /// <summary>
        /// The handler does not look at e.Severity, so a validation warning ends the read just as
        /// an error does.
        /// </summary>
        private static void _OnSchemaValidationFailled(object sender, ValidationEventArgs e)
        {
            throw new XmlSchemaValidationException("Error occured while parsing xml buffer : " + e.Exception.ToString());
        }

        #endregion
    }
}
