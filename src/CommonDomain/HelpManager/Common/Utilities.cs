/*
 * Helpers for help files: they look up a file's MIME type in the Windows registry, normalize a
 * file extension, and check an XML file against an XSD schema. During that check,
 * ValidationHandler turns the first validation event into an exception.
 */
using System;
using Microsoft.Win32;
using System.Xml;
using System.Xml.Schema;
using System.IO;

namespace CommonDomain.HelpManager.Common
{
    public static class Utilities
    {
        public static string GetMimeTypes(string Filename)
        {
            string mimeType = "application/octetstream";
            string extension = Path.GetExtension(Filename).ToLower(System.Globalization.CultureInfo.CurrentCulture);
            // The lowered extension (e.g. "Guide.CHM" gives ".chm") names a subkey of
            // HKEY_CLASSES_ROOT. If that key or its "Content Type" value is absent, the default
            // set above is returned.
            RegistryKey regKey = Registry.ClassesRoot.OpenSubKey(extension);
            if (regKey != null && regKey.GetValue("Content Type") != null)
                mimeType = regKey.GetValue("Content Type").ToString();
            return mimeType;
        }

        /// <summary>
        /// Return the file extension cleared from '.' and in lower case.
        /// </summary>
        /// <param name="FileName">The complete file name.</param>
        public static string GetFileExtension(string FileName)
        {
            // Example: "Manual.HTM" becomes ".HTM", then ".htm", then "htm".
            return Path.GetExtension(FileName).ToLower(System.Globalization.CultureInfo.CurrentCulture).Trim('.');
        }

        private static void ValidateXML(string xmlPath, string schemaPath)
        {
            XmlDocument document = new XmlDocument();
            // With no resolver, external resources referenced by the document are not fetched
            // during Load.
            document.XmlResolver = null;
            FileInfo schemaFile = new FileInfo(schemaPath);
            FileInfo xmlFile = new FileInfo(xmlPath);
            document.Load(xmlFile.FullName);
            ValidationEventHandler eventHandler = new ValidationEventHandler(ValidationHandler);
            XmlSchemaSet schemas = new XmlSchemaSet();
            schemas.Add(null, schemaFile.FullName);
            document.Schemas.Add(schemas);
            // Validation reports through eventHandler, so it stops at the first error or warning
            // with an XmlSchemaException.
            document.Validate(eventHandler);
        }

        /// <summary>
        /// Every validation event, warnings included, is rethrown with its message. Validation
        /// never runs to completion once an issue appears.
        /// </summary>
        public static void ValidationHandler(object sender, System.Xml.Schema.ValidationEventArgs vargs)
        {
            throw new XmlSchemaException(vargs.Message);
        }
    }
}
