using System.IO;
using System.Xml;
using System.Xml.Schema;

namespace CommonTools.IO
{
    /// <summary>
    /// Access to the application files, whether the data folder is a plain folder or a zip archive
    /// </summary>
    public interface IFilesManager
    {
        /// <summary>
        /// True when the data folder is read from a zip archive
        /// </summary>
        bool DataFolderZipped { get; }

        /// <summary>
        /// Builds a xml reader on a file of the application
        /// </summary>
        XmlReader BuildXmlReader(string absolutePath, XmlReaderSettings settings);

        /// <summary>
        /// Builds reader settings validating against the schema; a null handler throws on the first error
        /// </summary>
        XmlReaderSettings BuildXmlReaderSettings(string schemaPath, ValidationEventHandler validationEventHandler);

        /// <summary>
        /// Adds the schemas and the validation handler to the settings
        /// </summary>
        XmlReaderSettings BuildXmlReaderSettings(XmlReaderSettings settings, ValidationEventHandler validationEventHandler, params string[] schemaPaths);

        /// <summary>
        /// Builds a xml reader on a file, validated against the schemas
        /// </summary>
        XmlReader CreateXmlReader(string absolutePath, bool ignoreComments, bool ignoreWhiteSpace, bool ignoreProcessingInstructions, params string[] schemaPaths);

        /// <summary>
        /// Loads the file into the document and gives the document back
        /// </summary>
        XmlDocument BuildXmlDocument(string absolutePath, XmlDocument document);

        StreamReader BuildStreamReader(string absolutePath);

        /// <summary>
        /// Gives the whole text of the file
        /// </summary>
        string BuildStringReader(string absolutePath);

        bool IsFileExist(string absolutePath);

        bool IsDirectory(string absolutePath);

        /// <summary>
        /// Absolute paths of the files of a folder of the zipped data folder
        /// </summary>
        string[] GetAbsoulteDataPathFromZip(string absoluteFolderPath);

        /// <summary>
        /// Closes the archive of the zipped data folder
        /// </summary>
        void DisposeZipFile();
    }
}
