/*
 * Produces SLP project XML: a document root holding lang elements and source elements whose class
 * attribute marks text files, .NET assemblies or native Windows binaries. For a new project, the
 * add methods collect languages and paths, and generate, called once, writes them into the
 * instance's document. Update instead edits an existing file and appends only the sources it
 * lacks. Every assembly source gets a copy of the mappings element that the constructor loads from
 * data\ComponentsMapping.xml beside the executable.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using Localization.Tools;

namespace LocalizationTools
{
	public class SlpGenerator
	{
		/// <summary>
		/// Line feed followed by carriage return, the replacement used for #n and #c#l.
		/// </summary>
		private const string retourChariot = "\n\r";
		private const string tabulation = "\t";

		private ILog logger;
		private List<string> cAssemblySources = new List<string>();
		private XmlDocument doc = new XmlDocument();
		private List<string> dotNetAssemblySources = new List<string>();
		private ICollection<string> languages = new List<string>();
		private XmlNode mappings = new XmlDocument();
		private List<string> resxSources = new List<string>();
		private List<string> textSources = new List<string>();

		public SlpGenerator(ILog logger_p)
		{
			this.logger = logger_p;
			LoadMappings();
		}

		private void LoadMappings()
		{
			var loader = new XmlDocument();
			// ExecutablePath is the exe file itself, so the Parent of its DirectoryInfo is the
			// folder that contains it. Only the first mappings element is kept.
			loader.Load(new DirectoryInfo(System.Windows.Forms.Application.ExecutablePath).Parent.FullName + @"\data\ComponentsMapping.xml");
			mappings = loader.GetElementsByTagName("mappings")[0];
		}

		public void addTextSource(string dataDir_p, string file_p)
		{
			// Makes the path relative by replacing the data directory with a dot: dataDir "C:\d"
			// and file "C:\d\x\a.txt" give ".\x\a.txt". Replace changes every occurrence, not only
			// the prefix.
			file_p = file_p.Replace(dataDir_p, ".");
			textSources.Add(file_p);
		}

		public void addLang(string file_p)
		{
			languages.Add(file_p);
		}

		public void addDotNetResource(string file_p)
		{
			resxSources.Add(file_p);
		}

		public void addDotNetAssemblySource(string dataDir_p, string file_p)
		{
			file_p = file_p.Replace(dataDir_p, ".");
			dotNetAssemblySources.Add(file_p);
		}

		public void addCAssemblySource(string dataDir_p, string file_p)
		{
			file_p = file_p.Replace(dataDir_p, ".");			
			cAssemblySources.Add(file_p);
		}

		/// <summary>
		/// Appends the root to this.doc, so this must run once per instance: a second call would
		/// add a second root element, which XmlDocument rejects with an exception.
		/// </summary>
		public void generate()
		{
			XmlElement doc_root_element = XmlUtils.generateElement(this.doc, "document", null,
						"version", "2.0.279",
						"scan", "1",
						"scanned", formattedDate(DateTime.Now));
			this.doc.AppendChild(doc_root_element);

			foreach (string lang_file in this.languages)
			{
				doc_root_element.AppendChild(XmlUtils.generateElement(this.doc, "lang", null, "id", lang_file));
			}

			this.textSources.ForEach(this.generateTextSource);
			this.dotNetAssemblySources.ForEach(this.generateDotNetAssemblySource);
			this.cAssemblySources.ForEach(this.generateCAssemblySource);
		}

		private void generateTextSource(string sourceFile)
		{
			XmlElement source = XmlUtils.generateElement(this.doc, "source", null,
						"class", "TTextSource",
						"name", sourceFile,
						"original", "en");
			source.AppendChild(XmlUtils.textSourceDefinition(this.doc));
			this.doc.FirstChild.AppendChild(source);
		}

		private void generateResxSource(string sourceFile)
		{
			XmlElement source = XmlUtils.generateElement(this.doc, "source", null,
						"class", "TNetResourceSource",
						"name", sourceFile,
						"original", "en");
			source.AppendChild(doc.ImportNode(mappings, true));
			this.doc.FirstChild.AppendChild(source);
		}

		private void generateDotNetAssemblySource(string sourceFile)
		{
			XmlElement source = XmlUtils.generateElement(this.doc, "source", null,
						"class", "TNetAssemblySource",
						"name", sourceFile,
						"original", "en");
			// ImportNode gives each source its own deep copy of mappings, owned by this document.
			source.AppendChild(doc.ImportNode(mappings, true));
			this.doc.FirstChild.AppendChild(source);
		}

		private void generateCAssemblySource(string sourceFile)
		{
			XmlElement source = XmlUtils.generateElement(this.doc, "source", null,
						"class", "TWindowsResourceBinarySource",
						"name", sourceFile,
						"original", "en");
			source.AppendChild(doc.ImportNode(mappings, true));
			this.doc.FirstChild.AppendChild(source);
		}

		private string formattedDate(DateTime dt)
		{
			//20081118100043
			return dt.ToString("yyyyMMddhhmmss");
		}

		public void generate(string file_p)
		{
 			this.generate();
			this.doc.Save(file_p);
		}

		/// <param name="dataDir_p">path to the data directory</param>
		/// <param name="file_p">the SLP File path</param>
		/// <param name="files4slp">The file list to add to the SLP</param>
		/// <param name="dllFiles">The dll and EXE file list to add to the SLP</param>
		public bool Update(string dataDir_p, string file_p, IList<string> files4slp, IList<string> dllFiles)
		{
			// Load the SLP file to update
			XmlDocument doc = new XmlDocument();
			// Works on a local document that shadows the field, so this.doc and earlier generate
			// calls play no part here.
			doc.Load(file_p);

			//On commence par filter les dico pour savoir les fichiers a supprimer
			XmlNodeList SlpFileList = doc.SelectNodes("/document/source[@class='TTextSource']");
			foreach (XmlNode element in SlpFileList)
			{
				String elementName = element.Attributes["name"].Value;
				// An existing source matches when a file's relative path contains its name as a
				// substring. The matched file is removed from files4slp, which changes the
				// caller's list, and the break leaves the loop before the removal can upset the
				// enumerator.
				foreach (String file in files4slp)
				{
					String file2 = file.Replace(dataDir_p, ".");
					if (file2.Contains(elementName))
					{
						files4slp.Remove(file);
						break;
					}
				}
			}

			foreach (string sourceFile in files4slp)
			{
				string SlpSource = sourceFile.Replace(dataDir_p, ".");
				XmlElement source = XmlUtils.generateElement(doc, "source", null, 
										"class", "TTextSource",
										"name", SlpSource,
										"original", "en");
				source.AppendChild(XmlUtils.textSourceDefinition(doc));
				// LastChild is taken as the root element, which holds when nothing follows the
				// root in the loaded file.
				doc.LastChild.AppendChild(source);
				StatTrad.AddFileAdded(SlpSource);
			}

			SlpFileList = doc.SelectNodes("/document/source[@class='TNetAssemblySource'] | /document/source[@class='TWindowsResourceBinarySource']");
			foreach (XmlNode element in SlpFileList)
			{
				String elementName = element.Attributes["name"].Value;
				foreach (String file in dllFiles)
				{
					String file2 = file.Replace(dataDir_p, ".");
					if (file2.Contains(elementName))
					{
						dllFiles.Remove(file);
						break;
					}
				}
			}

			foreach (string dllFile in dllFiles)
			{
				string SlpSource = dllFile.Replace(dataDir_p, ".");
				// Each new binary is classified by its PE header. This opens the file, so a
				// missing or unreadable path throws here.
				if (IsDotNetAssembly(dllFile))
				{
					XmlElement source = XmlUtils.generateElement(doc, "source", null,
					        "class", "TNetAssemblySource",
					        "name", SlpSource,
					        "original", "en");
					source.AppendChild(doc.ImportNode(this.mappings, true));
					doc.LastChild.AppendChild(source);
				}
				else
				{
					XmlElement source = XmlUtils.generateElement(doc, "source", null,
					        "class", "TWindowsResourceBinarySource",
					        "name", SlpSource,
					        "original", "en");
					source.AppendChild(doc.ImportNode(this.mappings, true));
					doc.LastChild.AppendChild(source);
				}
				StatTrad.AddFileAdded(SlpSource);
			}

			XmlUtils.includeExcludeNodes(doc, "/document/source/row");
			XmlUtils.includeExcludeNodes(doc, "/document/component/row");

			doc.Save(file_p);
			return true;
		}

		/// <summary>
		/// Return if the dll file is a .Net dll (or a win32 dll).
		/// </summary>
		/// <param name="nameFile">dll file name</param>
		/// <returns>dll type</returns>
		public bool IsDotNetAssembly(string nameFile)
		{
			uint dwPEHeaderOffset;
			ushort wSubSystemValue;
			UInt32[] dwWin32ResAddress = new UInt32[16];
			UInt32[] dwWin32ResSize = new UInt32[16];

			Stream MyFileStream = new FileStream(nameFile, FileMode.Open, FileAccess.Read);
			BinaryReader MyBinaryReader = new BinaryReader(MyFileStream);

			// Offset 0x3C of the DOS header holds the file offset of the PE signature.
			MyFileStream.Position = 0x3C;
			dwPEHeaderOffset = MyBinaryReader.ReadUInt32();
			MyFileStream.Position = dwPEHeaderOffset;

			// Skips the 4-byte signature and the 20-byte COFF header, leaving the stream at the
			// optional header.
			MyBinaryReader.ReadUInt32();   //signature
			MyBinaryReader.ReadUInt16();   //Machine

			MyBinaryReader.ReadUInt16();   //NumberOfSections
			MyBinaryReader.ReadUInt32();   //TimeDateStamp
			MyBinaryReader.ReadUInt32();   //PointerToSymbolTable
			MyBinaryReader.ReadUInt32();   //NumberOfSymbols
			MyBinaryReader.ReadUInt16(); //SizeOfOptionalHeader
			MyBinaryReader.ReadUInt16(); //Characteristics

			long optionalHeaderStart = MyFileStream.Position;
			ushort optionalHeaderMagic = MyBinaryReader.ReadUInt16();
			// Magic 0x20b marks a PE32+ image, whose data directories start 112 bytes into the
			// optional header instead of 96. Example: a PE offset of 0x80 puts the optional header
			// at 152, so a PE32 file's directories start at 248. Convert.ToUInt16 throws
			// OverflowException if the sum passes 65535.
			wSubSystemValue = Convert.ToUInt16(Convert.ToUInt16(optionalHeaderStart) + (optionalHeaderMagic == 0x20b ? 112 : 96));
			MyFileStream.Position = wSubSystemValue;

			for (int i = 0; i < 15; i++)
			{
				dwWin32ResAddress[i] = MyBinaryReader.ReadUInt32();
				dwWin32ResSize[i] = MyBinaryReader.ReadUInt32();
			}
			bool result = false;
			// Directory 14 is the CLR runtime header, and a non-zero address means the file holds
			// managed code. In the example above, it is read from offset 248 + 14 × 8 = 360.
			if (dwWin32ResAddress[14] == 0) result = false;
			else result = true;

			MyFileStream.Close();

			return result;

		}

		/// <summary>
		/// Rewrites the escapes in the ref argument and also returns it: "a#tb" becomes a, a tab,
		/// then b, and "##" becomes "#" after the other escapes are replaced.
		/// </summary>
		public static String ConvertSisulizerString(ref String text)
		{
			text = text.Replace("#n", retourChariot);
			text = text.Replace("#c#l", retourChariot);
			text = text.Replace("#t", tabulation);
			text = text.Replace("##", "#");
			return text;
		}
	}
}
