/*
 * Resolves and reads the application's files, either from disk or, when the archive list marks the
 * data folder as zipped, from entries of a zip archive beside the assembly. Every reader and
 * document builder goes through OpenRead, which chooses the source. Every zip lookup goes through
 * EntryName, which turns an absolute path into an entry name relative to the data folder. The
 * archive is opened on first use and kept in a field until DisposeZipFile; a later access opens it
 * again. Schemas are added only for the unzipped folder. Compress and Decompress are separate
 * helpers for gzip text in base 64.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using System.Xml;
using System.Xml.Schema;

namespace CommonTools.IO
{
    /// <summary>
    /// Files of the application: the bin folder is the folder of this assembly and the data folder
    /// too (callers give data paths as ".\data\…"), read from the archive "data.zip" beside it when
    /// the archive list says so
    /// </summary>
    public class FilesManager : IFilesManager
    {
        /// <summary>
        /// The directory of the file this assembly was loaded from.
        /// </summary>
        private readonly string binFolder;
        private readonly string dataFolder;
        /// <summary>
        /// Stays false, and archivePath stays null, when the archive list is null or has fewer than
        /// two items.
        /// </summary>
        private readonly bool dataFolderZipped;
        private readonly string archivePath;
        /// <summary>
        /// Opened lazily by the Archive property and closed by DisposeZipFile.
        /// </summary>
        private ZipArchive archive;

        /// <summary>
        /// archiveList holds the zipped flag of the data folder, then the archive file name
        /// </summary>
        public FilesManager(string appId, object[] archiveList)
        {
            binFolder = Path.GetDirectoryName(typeof(FilesManager).Assembly.Location);
            dataFolder = binFolder;
            // Items past the second are ignored. Items of the wrong type make the casts below
            // throw InvalidCastException.
            if (archiveList != null && archiveList.Length > 1)
            {
                dataFolderZipped = (bool)archiveList[0];
                archivePath = Path.Combine(binFolder, (string)archiveList[1]);
            }
        }

        public string BinFolderAbsolutePath
        {
            get { return binFolder; }
        }

        public string DataFolderAbsolutePath
        {
            get { return dataFolder; }
        }

        public string BitmapsFolderAbsolutePath
        {
            // With the bin folder C:\app this gives C:\app\data\Bitmaps.
            get { return Path.Combine(dataFolder, "data", "Bitmaps"); }
        }

        public bool DataFolderZipped
        {
            get { return dataFolderZipped; }
        }

        #region Readers

        /// <summary>
        /// The defaults drop comments, whitespace and processing instructions. CloseInput makes the
        /// reader close the stream it was given.
        /// </summary>
        public XmlReaderSettings BuildXmlReaderSettings(string schemaPath, ValidationEventHandler validationEventHandler)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = true;
            settings.IgnoreWhitespace = true;
            settings.IgnoreProcessingInstructions = true;
            settings.CloseInput = true;
            return BuildXmlReaderSettings(settings, validationEventHandler, schemaPath);
        }

        /// <summary>
        /// Adds the schemas to the settings; a zipped data folder is read without validation
        /// </summary>
        public XmlReaderSettings BuildXmlReaderSettings(XmlReaderSettings settings, ValidationEventHandler validationEventHandler, params string[] schemaPaths)
        {
            // A zipped data folder adds no schemas and no validation handler, so the settings come
            // back unchanged.
            if (!dataFolderZipped && schemaPaths != null)
            {
                foreach (string schemaPath in schemaPaths)
                {
                    settings.Schemas.Add(null, schemaPath);
                }
                settings.ValidationType = ValidationType.Schema;
                // With no handler given, OnValidationFailed throws, so the first schema error
                // stops the read.
                settings.ValidationEventHandler += validationEventHandler ?? OnValidationFailed;
            }
            return settings;
        }

        public XmlReader CreateXmlReader(string absolutePath, bool ignoreComments, bool ignoreWhiteSpace, bool ignoreProcessingInstructions, params string[] schemaPaths)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = ignoreComments;
            settings.IgnoreWhitespace = ignoreWhiteSpace;
            settings.IgnoreProcessingInstructions = ignoreProcessingInstructions;
            settings.CloseInput = true;
            return BuildXmlReader(absolutePath, BuildXmlReaderSettings(settings, null, schemaPaths));
        }

        public XmlReader BuildXmlReader(string absolutePath, XmlReaderSettings settings)
        {
            // The zipped branch passes absolutePath as the base URI, because a reader built on a
            // stream has no location of its own.
            return dataFolderZipped ? XmlReader.Create(OpenRead(absolutePath), settings, absolutePath) : XmlReader.Create(absolutePath, settings);
        }

        /// <summary>
        /// Loads into the caller's document and returns that same instance. Disk and archive both
        /// go through OpenRead, and the stream is closed once Load returns.
        /// </summary>
        public XmlDocument BuildXmlDocument(string absolutePath, XmlDocument document)
        {
            using (Stream stream = OpenRead(absolutePath))
            {
                document.Load(stream);
            }
            return document;
        }

        /// <summary>
        /// The caller owns the reader, and disposing it closes the underlying stream.
        /// </summary>
        public StreamReader BuildStreamReader(string absolutePath)
        {
            return new StreamReader(OpenRead(absolutePath));
        }

        /// <summary>
        /// Gives the whole text of the file
        /// </summary>
        public string BuildStringReader(string absolutePath)
        {
            using (StreamReader reader = BuildStreamReader(absolutePath))
            {
                return reader.ReadToEnd();
            }
        }

        private static void OnValidationFailed(object sender, ValidationEventArgs e)
        {
            throw new XmlSchemaValidationException("Error occured while parsing xml buffer : " + e.Message, e.Exception);
        }

        #endregion

        #region Files and folders

        public bool IsFileExist(string absolutePath)
        {
            // In the zipped case the answer comes from the archive entries alone, never from the
            // disk.
            return dataFolderZipped ? GetEntry(absolutePath) != null : File.Exists(absolutePath);
        }

        public bool IsDirectory(string absolutePath)
        {
            // In the zipped case a folder counts as existing only if it directly holds at least
            // one file. An empty folder, or one with only sub-folders, reads as missing.
            return dataFolderZipped ? GetAbsoulteDataPathFromZip(absolutePath).Length > 0 : Directory.Exists(absolutePath);
        }

        /// <summary>
        /// Absolute paths of the files that the archive holds in the folder (not in its sub-folders)
        /// </summary>
        public string[] GetAbsoulteDataPathFromZip(string absoluteFolderPath)
        {
            // With data folder C:\app, the path C:\app\data\Bitmaps gives the prefix
            // "data/Bitmaps/". The entry "data/Bitmaps/a.bmp" is kept. "data/Bitmaps/sub/b.bmp" is
            // dropped by the slash test, and the folder entry "data/Bitmaps/" is dropped by the
            // length test.
            string folder = EntryName(absoluteFolderPath).TrimEnd('/') + "/";
            List<string> files = new List<string>();
            foreach (ZipArchiveEntry entry in Archive.Entries)
            {
                string name = entry.FullName.Replace('\\', '/');
                if (name.StartsWith(folder, StringComparison.OrdinalIgnoreCase) && name.Length > folder.Length && name.IndexOf('/', folder.Length) < 0)
                {
                    // The results are built from the folder path exactly as the caller gave it,
                    // not from the normalised entry name.
                    files.Add(Path.Combine(absoluteFolderPath, name.Substring(folder.Length)));
                }
            }
            return files.ToArray();
        }

        public void DisposeZipFile()
        {
            if (archive != null)
            {
                archive.Dispose();
                // Clearing the field lets the Archive property open the file again on the next
                // zipped access.
                archive = null;
            }
        }

        public static string GetFolderPathOfFile(string filePath)
        {
            return Path.GetDirectoryName(filePath);
        }

        private ZipArchive Archive
        {
            // The ZipArchive takes the FileStream and disposes it along with itself. Without an
            // archive name in the list, archivePath is null and opening fails.
            get { return archive ?? (archive = new ZipArchive(File.OpenRead(archivePath), ZipArchiveMode.Read)); }
        }

        /// <summary>
        /// Name in the archive of a file of the data folder: its path relative to the data folder
        /// </summary>
        private string EntryName(string absolutePath)
        {
            // A relative path such as ".\data\x.xml" is resolved against the process's current
            // directory. It reaches the data folder only when that is the current directory.
            string path = Path.GetFullPath(absolutePath);
            // The test ignores case. A path outside the data folder keeps its full text, so it
            // matches no entry. Example: C:\app\data\a.xml becomes \data\a.xml and then
            // data/a.xml.
            if (path.StartsWith(dataFolder, StringComparison.OrdinalIgnoreCase))
            {
                path = path.Substring(dataFolder.Length);
            }
            return path.Replace('\\', '/').TrimStart('/');
        }

        /// <summary>
        /// Scans every entry on each call and compares case-insensitively, after turning
        /// backslashes into forward slashes.
        /// </summary>
        private ZipArchiveEntry GetEntry(string absolutePath)
        {
            string name = EntryName(absolutePath);
            foreach (ZipArchiveEntry entry in Archive.Entries)
            {
                if (string.Equals(entry.FullName.Replace('\\', '/'), name, StringComparison.OrdinalIgnoreCase))
                {
                    return entry;
                }
            }
            return null;
        }

        private Stream OpenRead(string absolutePath)
        {
            if (!dataFolderZipped)
            {
                return File.OpenRead(absolutePath);
            }
            ZipArchiveEntry entry = GetEntry(absolutePath);
            if (entry == null)
            {
                // A missing entry raises the same exception type that File.OpenRead raises for a
                // missing file.
                throw new FileNotFoundException(absolutePath);
            }
            // The entry is copied into memory, and the copy is rewound, so the caller gets a
            // seekable stream that does not depend on the entry's stream.
            MemoryStream copy = new MemoryStream();
            using (Stream stream = entry.Open())
            {
                stream.CopyTo(copy);
            }
            copy.Position = 0;
            return copy;
        }

        #endregion

        #region Compression

        /// <summary>
        /// Compresses the text (UTF-8, gzip) and gives it in base 64
        /// </summary>
        public static string Compress(string text)
        {
            MemoryStream compressed = new MemoryStream();
            // The gzip stream must be disposed before ToArray so that its last block is written.
            // ToArray still works once the MemoryStream is closed.
            using (GZipStream zip = new GZipStream(compressed, CompressionMode.Compress))
            {
                byte[] bytes = Encoding.UTF8.GetBytes(text);
                zip.Write(bytes, 0, bytes.Length);
            }
            return Convert.ToBase64String(compressed.ToArray());
        }

        /// <summary>
        /// Gives back the text that <see cref="Compress"/> compressed
        /// </summary>
        public static string Decompress(string compressedText)
        {
            // Text that is not valid base 64 throws FormatException before any decompression
            // starts.
            using (GZipStream zip = new GZipStream(new MemoryStream(Convert.FromBase64String(compressedText)), CompressionMode.Decompress))
            using (StreamReader reader = new StreamReader(zip, Encoding.UTF8))
            {
                return reader.ReadToEnd();
            }
        }

        #endregion
    }
}
