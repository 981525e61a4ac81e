/*
 * Lists the files that match a pattern under a root directory and all its subdirectories, dropping
 * any path the exclusion hook rejects.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace LocalizationTools
{
	public class FileGrabber
	{
		private Predicate<string> fileExclusion;
		private string filePattern;
		protected ILog logger;
		protected string rootDir;

		/// <summary>
		/// Fails early with DirectoryNotFoundException when the root does not exist, so grabFiles
		/// can rely on it.
		/// </summary>
		public FileGrabber(string rootDir_p, string filePattern_p, ILog logger_p)
		{
			this.logger = logger_p;

			if(!System.IO.Directory.Exists(rootDir_p))
			{
				throw new DirectoryNotFoundException("Directory : " + rootDir_p + " is not valid.");
			}

			rootDir = rootDir_p;
			filePattern = filePattern_p;
		}

		public System.Predicate<string> FileExclusion
		{
			set
			{
				fileExclusion = value;
			}
		}

		/// <summary>
		/// Returns a new list on each call, in the order Directory.GetFiles yields the paths.
		/// </summary>
		public IList<string> grabFiles()
		{
			IList<string> fileList = new List<string>();
			grabFiles(rootDir, fileList);
			
			return fileList;
		}

		private void grabFiles(string dir_p, IList<string> list_p)
		{
			string[] files = System.IO.Directory.GetFiles(dir_p, filePattern, System.IO.SearchOption.AllDirectories);
			foreach(string file in files)
			{
				if(!excludeFile(file))
				{
					list_p.Add(file);

					if(System.IO.Directory.Exists(file))
					{
						grabFiles(file, list_p);
					}
				}
			}

			{
				List<String> resultList = new System.Collections.Generic.List<string>();
				resultList.AddRange(files);
				resultList.RemoveAll(new Predicate<string>(this.excludeFile));
			}
		}

		/// <summary>
		/// With no predicate set nothing is excluded; subclasses may override this to apply their
		/// own rule.
		/// </summary>
		protected virtual bool excludeFile(string filePath_p)
		{
			if(fileExclusion == null)
			{
				return false;
			}
			return fileExclusion(filePath_p);
		}
	}
}
