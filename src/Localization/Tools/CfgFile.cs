/*
 * Reads tab-separated .cfg files into two static maps shared by every caller: file name to
 * providers, and file name to module id. initCfgFileList must run first, because loadCfgFiles
 * walks cfgFiles, which stays null until then. loadCfgFiles empties both maps and then loads only
 * the files whose path contains "FMK.cfg" or driveName + ".cfg", stopping at the first one that
 * fails. GetListOfProvider then answers lookups by slp path against the provider map.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Windows.Forms;

namespace Localization.Tools
{
	public class Provider : IEquatable<Provider>
	{
		public string filename = "";
		public string provider = "";
		/// <summary>
		/// Two providers are equal when both file name and provider text match; List.Contains in
		/// myProviderList.Add relies on this to skip duplicate pairs.
		/// </summary>
		public bool Equals(Provider other)
		{
			if (other == null)
				return false;
			return (this.filename == other.filename) && (this.provider == other.provider);
		}

	}

	public class myProviderList
	{
		List<Provider> providers
			= new List<Provider>();

		public void Add(string filename, string provider)
		{
			Provider p = new Provider();
			p.filename = filename;
			p.provider = provider;
			if (!providers.Contains(p))
				providers.Add(p);
		}

		public void Clear()
		{
			providers.Clear();
		}

		public List<string> GetListOfProvider(string slpFile)
		{
			// Normalizes the path the same way Load stores keys, so ".\Drive\Foo.4slp" becomes
			// "\drive\foo". The match is a substring test, so one path can collect the providers
			// of several files.
			slpFile = slpFile.Replace(".\\", "\\").Replace(".4slp", "").ToLower();
			List<string> results = new List<string>();
			foreach (Provider p in providers)
			{
				if (p.filename.Contains(slpFile))
					results.Add(p.provider);
			}

			return results;
		}
	}

	public class CfgFile
	{
		private const string _currentLanguageAttribut = @"MDL#LanguagesConfig|CFG#config|PRM#currentCulture|ATB#val";
		private const string _languageProvider = @"#LanguagesModule#LanguagesModule.CD.ParameterModel";
		private string fileName = "";
		public const char separator = '\t';
		private static List<CfgFile> cfgFiles = null;
		public static myProviderList pmProviderMap = new myProviderList();
		public static Dictionary<string, string> pmModuleIdMap = new Dictionary<string, string>();
		public static string driveName = "";
		/// <summary>
		/// Header row of the tab-separated export, with ten columns.
		/// </summary>
		public static string FirstCSVLine = "FileName" + '\t' + "Module" + '\t' + "Default" + '\t' + "Comment" + '\t' +
												"English" + '\t' + "French" + '\t' + "German" + '\t' + "Spanish" + '\t' + "Italian" + '\t' + "Chinese";

		public CfgFile(string _fileName)
		{
			fileName = _fileName;
		}

		public bool Load()
		{
			try
			{
				using (FileStream file = new FileStream(fileName,
					FileMode.Open, FileAccess.Read, FileShare.Read))
				using (StreamReader reader = new StreamReader(file))
				{
					while (!reader.EndOfStream)
					{
						string sLine = reader.ReadLine();

						// Empty lines and lines starting with '#' are skipped; lines with neither
						// two nor three tab-separated fields are ignored.
						if ((sLine.Length > 0) && (sLine[0] != '#'))
						{
							string[] strArray = sLine.Split(separator);
							if (strArray.Length == 2)
							{
								pmProviderMap.Add(strArray[0].TrimEnd().ToLower().Replace(".\\", "\\"), strArray[1].TrimEnd());
							}
							else if (strArray.Length == 3)
							{
								pmProviderMap.Add(strArray[0].TrimEnd().ToLower().Replace(".\\", "\\"), strArray[1].TrimEnd());
								// With three fields the provider is always added, but only the
								// first module id seen for a file is kept.
								if (!pmModuleIdMap.ContainsKey(strArray[0].TrimEnd().ToLower().Replace(".\\", "\\")))
									pmModuleIdMap.Add(strArray[0].TrimEnd().ToLower().Replace(".\\", "\\"), strArray[2].TrimEnd());
							}

						}
					}
				}
			}
			catch (ArgumentException e)
			{
				System.Windows.Forms.MessageBox.Show("Internal Error : double in map");
				return false;
			}
			catch (FileNotFoundException e)
			{
				System.Windows.Forms.MessageBox.Show("Can not open : " + fileName, "Error");
				return false;
			}
			catch (FileLoadException e)
			{
				System.Windows.Forms.MessageBox.Show("Can not open : " + fileName, "Error");
				return false;
			}
			catch (Exception e)
			{
				// Every failure is reported in a message box and returned as false, so
				// loadCfgFiles stops at that file.
				System.Windows.Forms.MessageBox.Show(e.ToString(), "Error");
				return false;
			}
			return true;
		}

		public static void initCfgFileList()
		{

			cfgFiles = new List<CfgFile>();
			// The search is recursive from the process's working directory, so which files are
			// found depends on where the tool was started.
			string[] filesCFG = Directory.GetFiles(Directory.GetCurrentDirectory(), "*.cfg", SearchOption.AllDirectories);

			foreach (string file in filesCFG)
			{
				CfgFile cfgFile = new CfgFile(file);
				cfgFiles.Add(cfgFile);
			}
		}
		public static bool loadCfgFiles()
		{
			pmProviderMap.Clear();
			pmModuleIdMap.Clear();
			foreach (CfgFile cfgFile in cfgFiles)
			{
				if (cfgFile.fileName.Contains("FMK.cfg") || cfgFile.fileName.Contains(driveName + ".cfg"))
					if (!cfgFile.Load())
						return false;
			}
			return true;
		}

		public static string currentLanguageAttribut
		{
			get { return _currentLanguageAttribut; }
		}

		public static string languageProvider
		{
			get { return _languageProvider; }
		}
	}
}
