using System;
using System.IO;

namespace LocalizationTools
{
	/// <summary>
	/// Tells which xml files under the data folder are not model files: the tools' own files
	/// (the FmkTools folder, constraints, components mapping and language definition).
	/// </summary>
	public static class FileExclusion
	{
		private static readonly string[] toolFileNames = { "constraints.xml", "ComponentsMapping.xml", "DELanguageDefinition.xml" };

		public static bool excludeFile(string filePath_p)
		{
			string[] pathParts = filePath_p.Split(Path.DirectorySeparatorChar, Path.AltDirectorySeparatorChar, '\\');
			if (Array.Exists(pathParts, part => part.Equals("FmkTools", StringComparison.OrdinalIgnoreCase)))
			{
				return true;
			}
			string fileName = Path.GetFileName(filePath_p);
			return Array.Exists(toolFileNames, name => name.Equals(fileName, StringComparison.OrdinalIgnoreCase));
		}
	}
}
