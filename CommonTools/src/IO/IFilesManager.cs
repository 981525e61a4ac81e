using System.Xml;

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
    }
}
