using System;
using System.Xml;
using System.Xml.Schema;
using CommonTools.IO;

namespace LocalizationTools.PM.Architecture
{
	/// <summary>
	/// Implementation dedicated to the passthru without zip access special management.
	/// </summary>
	public class MyFilesManager : IFilesManager
	{
		public MyFilesManager(string appId) { }

		/// <summary>
		/// Always false here, so schema validation in BuildXmlReaderSettings always runs.
		/// </summary>
		public bool DataFolderZipped
		{
			get
			{
				// no access to zip
				return dataFolderZipped;
			}
		}

		private bool dataFolderZipped = false;

		/// <summary>
		/// Reader ignores comments, whitespace and processing instructions; with validation on, a
		/// null handler falls back to one that throws on the first schema error or warning.
		/// </summary>
		public XmlReaderSettings BuildXmlReaderSettings(string schemaPath, ValidationEventHandler validationEventHandler)
		{
			XmlReaderSettings result = new XmlReaderSettings
			{
				IgnoreComments = true,
				IgnoreWhitespace = true,
				IgnoreProcessingInstructions = true
			};
			if (!dataFolderZipped)
			{
				 result.Schemas.Add(null, schemaPath);
				 if (validationEventHandler != null)
				 {
					 result.ValidationEventHandler += validationEventHandler;
				 }
				 else
				 {
					 result.ValidationEventHandler += readerSettings_ValidationEventHandler;
				 }
				 result.CloseInput = true;
			}

			return result;
		}

		private void readerSettings_ValidationEventHandler(object sender, ValidationEventArgs e)
		{
			throw new XmlSchemaValidationException("Error occured while parsing xml buffer : " + e.Exception);
		}
	}
}
