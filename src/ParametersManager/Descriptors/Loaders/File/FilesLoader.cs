using System.Xml;


namespace ParametersManager.Descriptors.Loaders.File
{
	#region class FilesLoader:
	
    /// <summary>
    /// Reads a "Files" section and registers one file descriptor per "File" element.
    /// </summary>
    internal sealed class FilesLoader : Loader
    {
        #region internal class constants
        public const string	_LOADER_NAME = "Files";

		private const string ROOT_ELEMENT = "Files";

		#endregion

		#region instance fields:

		private FileLoader					fileLoader;
		#endregion

		public FilesLoader(ILoadingContext loadingContext)
			: base(_LOADER_NAME, loadingContext)
		{
			lock (lockObject)
			{
				LoaderXmlNodeName = ROOT_ELEMENT;
			}
		}

		#region Protected class methods

		/// <summary>
		/// When the reader is not on "Files", it first moves to the next "Files" element.
		/// </summary>
		public void LoadFiles(XmlReader filesReader)
		{
			lock (lockObject)
			{
				if (filesReader.Name != ROOT_ELEMENT)
				{
					// try to position the reader on the "Files" node:
					filesReader.ReadToFollowing(ROOT_ELEMENT);
				}
				// "read to following" is used to skip all other element (at the root level).
				for (; filesReader.ReadToFollowing("File"); )
				{
					// Each file gets a new FileLoader, so no loader state carries over from the
					// previous file.
					fileLoader = new FileLoader(Context);
					Descriptors.File.FileDescriptor fileDescriptor = fileLoader.LoadDescription(filesReader.ReadSubtree());
					Context.ModelDescriptor.AddFileDescriptor(fileDescriptor);
				}
			}
		}
		#endregion
	}
	#endregion
}
