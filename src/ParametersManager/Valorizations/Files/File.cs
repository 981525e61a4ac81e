/*
 * Holds a named, versioned file's content as an ordered list of content elements and delegates
 * encoding and writing to a FileEncoder set after construction. EncodeFileContent passes the file
 * itself to the encoder. SetFileContent writes the bytes only when the encoder first reports that
 * it can, and returns that answer. SetFileEncoder must be called before either method, because the
 * encoder field starts out null.
 */
namespace ParametersManager.Valorizations.Files
{
    using System.Collections.Generic;

    internal sealed class File : IFile, IFileContent
    {
        private readonly string fileName;
        private readonly string version;

        private readonly List<FileContentElement> contents;
        /// <summary>
        /// Null until SetFileEncoder is called; each later call replaces it.
        /// </summary>
        private FileEncoder encoder;
        #region Lifecycle

        public File(string name, string version)
        {
            fileName = name;
            this.version = version;
            contents=new List<FileContentElement>();
        }
        #endregion lifecycle
        #region IModifiableElement

        public void AddContentElement(FileContentElement elementToAdd)
        {
            contents.Add(elementToAdd);
        }

        public void AddContentElements(IEnumerable<FileContentElement> elements)
        {
            contents.AddRange(elements);
        }

        public void SetFileEncoder(FileEncoder fileEncoder)
        {
            encoder = fileEncoder;
        }
        #endregion IModifiableElement

        #region Methods



        #endregion Methods
        #region IFile members

        public byte[] EncodeFileContent()
        {
            return encoder.EncodeContent(this);
        }

        public bool SetFileContent(byte[] content)
        {
            bool canWriteData = encoder.CanWriteData(this, content);
            if (canWriteData)
            {
                encoder.WriteInFile(this, content);
            }
            return canWriteData;
        }
        #endregion IFile members

        #region IFileDescriptor Membres

        public string GetName()
        {
            return fileName;
        }

        #endregion

        public string GetVersion()
        {
            return version;
        }

        public IList<FileContentElement> GetContent()
        {
            // Returns the list itself rather than a copy, so changes a caller makes alter this
            // file's content.
            return contents;
        }
    }
}
