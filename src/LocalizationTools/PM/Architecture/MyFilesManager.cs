/*
 * Implements IFilesManager with direct file-system and XmlReader access: every path is opened as
 * given. dataFolderZipped stays false, so the zip-related members either list the plain folder or
 * do nothing.
 */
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

		public bool DataFolderZipped
		{
			get
			{
				// no access to zip
				return dataFolderZipped;
			}
		}

		/// <summary>
		/// Never changed after initialization, so BuildXmlReaderSettings always takes its
		/// schema-validation branch.
		/// </summary>
		private bool dataFolderZipped = false;

		/// <summary>
		/// Validates against the single schema at schemaPath, added with a null target namespace so
		/// the schema's own target namespace is used. Without a caller handler, the private handler
		/// below turns any validation event into an exception. CloseInput makes the reader close
		/// the stream it opens.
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
				 result.ValidationType = ValidationType.Schema;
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

		public XmlReader BuildXmlReader(string absolutePath, XmlReaderSettings settings)
		{
			return XmlReader.Create(absolutePath, settings);
		}

		/// <summary>
		/// Modifies and returns the settings object passed in, adding every schema path. With a
		/// null handler nothing is attached, and the XmlReader then reports validation errors by
		/// throwing XmlSchemaValidationException.
		/// </summary>
		public XmlReaderSettings BuildXmlReaderSettings(XmlReaderSettings settings, ValidationEventHandler validationEventHandler, params string[] schemaPaths)
		{
			foreach (string schemaPath in schemaPaths)
			{
				settings.Schemas.Add(null, schemaPath);
			}
			settings.ValidationType = ValidationType.Schema;
			if (validationEventHandler != null)
			{
				settings.ValidationEventHandler += validationEventHandler;
			}
			return settings;
		}

		public XmlReader CreateXmlReader(string absolutePath, bool ignoreComments, bool ignoreWhiteSpace, bool ignoreProcessingInstructions, params string[] schemaPaths)
		{
			XmlReaderSettings settings = new XmlReaderSettings
			{
				IgnoreComments = ignoreComments,
				IgnoreWhitespace = ignoreWhiteSpace,
				IgnoreProcessingInstructions = ignoreProcessingInstructions
			};
			// Passes no handler, so any schema error ends the read with an exception.
			return XmlReader.Create(absolutePath, BuildXmlReaderSettings(settings, null, schemaPaths));
		}

		public XmlDocument BuildXmlDocument(string absolutePath, XmlDocument document)
		{
			document.Load(absolutePath);
			return document;
		}

		public System.IO.StreamReader BuildStreamReader(string absolutePath)
		{
			return new System.IO.StreamReader(absolutePath);
		}

		public string BuildStringReader(string absolutePath)
		{
			return System.IO.File.ReadAllText(absolutePath);
		}

		public bool IsFileExist(string absolutePath)
		{
			return System.IO.File.Exists(absolutePath);
		}

		public bool IsDirectory(string absolutePath)
		{
			return System.IO.Directory.Exists(absolutePath);
		}

		// The data folder is never zipped here, so the files are those of the folder itself.
		public string[] GetAbsoulteDataPathFromZip(string absoluteFolderPath)
		{
			return System.IO.Directory.GetFiles(absoluteFolderPath);
		}

		/// <summary>
		/// Nothing to release, since no zip file is opened here.
		/// </summary>
		public void DisposeZipFile()
		{
		}

		private void readerSettings_ValidationEventHandler(object sender, ValidationEventArgs e)
		{
			throw new XmlSchemaValidationException("Error occured while parsing xml buffer : " + e.Exception);
		}
	}
}
