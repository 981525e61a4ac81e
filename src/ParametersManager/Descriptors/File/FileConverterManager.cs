namespace ParametersManager.Descriptors.File
{
    using System;
    using System.Text;
    using System.Xml;

    using ParametersManager.Valorizations.Files;
    using Tools;
    using global::Tools.Collection;
    using global::Tools.Xml;

    /// <summary>
    /// Describes a manager for file converters.
    /// </summary>
    public class FileConverterManager
    {
        /// <summary>
        /// Lock protection.
        /// </summary>
        protected Object lockObject = new Object();

        #region Private fields.

        /// <summary>
        /// File encoders.
        /// </summary>
        private readonly DoubleDictionnary<String, String, FileEncoder> fileEncoders;

        #endregion

        /// <summary>
        /// Initializes a new instance of the FileConverterManager class.
        /// </summary>
        public FileConverterManager()
        {
            lock (lockObject)
            {
                this.fileEncoders = new DoubleDictionnary<string, string, FileEncoder>();
            }
        }

        /// <summary>
        /// Initializes file encoders from file.
        /// </summary>
        /// <param name="fileEncodersConfig">The file containing file encoders configuration.</param>
        /// <param name="kernel">The kernel used to resolve encoder paths.</param>
        public void Initialize(String fileEncodersConfig, ArchitectureLayer.Architecture.IKernel kernel)
        {
            lock (this.lockObject)
            {
                XmlReader myDescriptionReader = global::Tools.Xml.Reading.CreateXmlReaderFromFile(fileEncodersConfig, true, true);

                String myName;
                String myVersion;

                FileEncoder myEncoder = null;

                // Reads every element in document order; each start element named "Encoder"
                // registers one encoder, and other elements are skipped without error.
                while (myDescriptionReader.Read())
                {
                    if (myDescriptionReader.IsStartElement("Encoder"))
                    {
                        // The pair fileName and fileVersion is the lookup key used later by
                        // GetEncoder, so both attributes form the identity of an encoder.
                        myName = myDescriptionReader.GetAttribute("fileName");
                        myVersion = myDescriptionReader.GetAttribute("fileVersion");

                        string path = myDescriptionReader.GetAttribute("path");
                        // The configured path is resolved through the kernel before loading, so
                        // the configuration may hold a path relative to the bin folder.
                        path = kernel.GetFullAbsoluteBinPath(path);

                        // The loaded type must derive from FileEncoder; the cast would throw if
                        // the reflected object were of another type.
                        myEncoder = (FileEncoder)global::Tools.Reflection.Load.InstanciateByReflectionFromAbstract(path, typeof(FileEncoder));
                        // The kernel is handed to the encoder before it is registered, so any
                        // encoder returned by GetEncoder already has it set.
                        myEncoder.Kernel = kernel;

                        this.fileEncoders.Add(myName, myVersion, myEncoder);
                    }
                }
            }
        }

        /// <summary>
        /// Gets a file encoder from its type and version.
        /// </summary>
        /// <param name="fileName">The type of the file.</param>
        /// <param name="fileVersion">The version of the file.</param>
        /// <returns>The file encoder corresponding to the given type and version, null otherwise.</returns>
        public FileEncoder GetEncoder(String fileName, String fileVersion)
        {
            // Takes the same lock as Initialize, so a lookup never sees the dictionary while a
            // configuration is being loaded into it.
            lock (this.lockObject)
            {
                // A missing name and version pair gives null instead of an exception; callers must
                // check the result.
                if (this.fileEncoders.ContainsKeys(fileName, fileVersion))
                {
                    return this.fileEncoders[fileName, fileVersion];
                }
                else
                {
                    return null;
                }
            }
        }
    }
}
