/*
 * Reads a File descriptor from XML: first the name and version on the first node, then a reference
 * description for each Attribute, Configuration or Group element that follows, built from that
 * element's path attribute. Other elements and non-element nodes are skipped. Both the constructor
 * and LoadDescription hold the base Loader's lockObject, so loads on one loader instance run one
 * at a time. The reader is closed once the content has been read.
 */
using System.Xml;
using ParametersManager.Descriptors.File;

namespace ParametersManager.Descriptors.Loaders.File
{
    /// <summary>
    /// Reads one "File" element (name, version) and its references: "Attribute", "Configuration"
    /// and "Group" children, each with a model-relative "path".
    /// </summary>
    internal sealed class FileLoader : Loader
    {
        public const string _LOADER_NAME = "File";

        private const string _XML_FILE_NODE_NAME = "File";
        private const string _XML_FILE_NAME_ATTRIBUTE_NAME = "name";
        private const string _XML_FILE_VERSION_ATTRIBUTE_NAME = "version";
        private const string _XML_REFERENCE_PATH_ATTRIBUTE_NAME = "path";

        public FileLoader(ILoadingContext loadingContext)
            : base(_LOADER_NAME, loadingContext)
        {
            // The node name is set under the same lock that LoadDescription takes.
            lock (lockObject)
            {
                LoaderXmlNodeName = _XML_FILE_NODE_NAME;
            }
        }

        public FileDescriptor LoadDescription(XmlReader fileReader)
        {
            lock (lockObject)
            {
                // The first Read moves to the first node, whose name and version attributes are
                // read before any children.
                fileReader.Read();
                FileDescriptor fileDescriptor = new FileDescriptor(
                    ReadAttributeValue(_XML_FILE_NAME_ATTRIBUTE_NAME, fileReader),
                    ReadAttributeValue(_XML_FILE_VERSION_ATTRIBUTE_NAME, fileReader));
                while (fileReader.Read())
                {
                    // Text, comments, whitespace and end tags are skipped.
                    if (fileReader.NodeType != XmlNodeType.Element)
                    {
                        continue;
                    }
                    // Read before the switch, so it is null when the element has no path
                    // attribute. Elements at any depth are considered, not only direct children.
                    string path = fileReader[_XML_REFERENCE_PATH_ATTRIBUTE_NAME];
                    // Element names outside these three cases add nothing.
                    switch (fileReader.Name)
                    {
                        case "Attribute":
                            fileDescriptor.AddContent(new AttributeDescription(path));
                            break;
                        case "Configuration":
                            fileDescriptor.AddContent(new ConfigurationDescription(path));
                            break;
                        case "Group":
                            fileDescriptor.AddContent(new GroupDescription(path));
                            break;
                    }
                }
                // The reader is closed here, so the caller cannot keep reading after this method
                // returns.
                fileReader.Close();
                return fileDescriptor;
            }
        }
    }
}
