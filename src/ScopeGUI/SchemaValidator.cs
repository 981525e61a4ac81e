/*
 * Checks an XmlDocument against one schema file. Schema messages of every severity are appended to
 * a log file in the working directory, while only errors mark the run as invalid.
 */
using System;
using System.Xml;
using System.Xml.Schema;
using System.Collections.ObjectModel;
using System.Threading;
using System.IO;

namespace ScopeGUI
{
    public class SchemaValidator
    {
        XmlDocument xmlDocument;
        string xmlSchemaFile;
        bool isInValid = false;
        bool schemaSetAdded = false;
        Collection<ValidationEventArgs> validationErrors;

        public SchemaValidator(XmlDocument xmlDocument, string xmlSchemaFile)
        {
            this.xmlDocument = xmlDocument;
            this.xmlSchemaFile = xmlSchemaFile;
        }

        public SchemaValidator(string xmlFile, string xmlSchemaFile)
        {
            this.xmlDocument = new XmlDocument();
            // With no resolver, loading does not fetch external resources referenced by the file.
            this.xmlDocument.XmlResolver = null;
            this.xmlDocument.Load(xmlFile);
            this.xmlSchemaFile = xmlSchemaFile;
        }

        /// <summary>
        /// Validates the given xmldocument with supplied schema file 
        /// </summary>
        public bool Validate()
        {
            XmlSchemaSet schemaSet = new XmlSchemaSet();
            schemaSet.Add(null, this.xmlSchemaFile);
            ValidationEventHandler validationEventarg = new ValidationEventHandler(ValidationHandler);

            // Resets the flag and the collected errors, so each call reports only its own run.
            isInValid = false;
            if (this.validationErrors != null)
            {
                this.validationErrors.Clear();
            }

            // The schema set is added to the document only on the first run.
            if (!this.schemaSetAdded)
            {
                this.xmlDocument.Schemas.Add(schemaSet);
                this.schemaSetAdded = true;
            }
            // ValidationHandler is called for each schema message; without a handler, errors would
            // be thrown as exceptions instead.
            this.xmlDocument.Validate(validationEventarg);

            //to avoid trace file not getting written properly.
            Thread.Sleep(100);
            // Returns true when validation found at least one error, and false when the document
            // is valid.
            return isInValid;

        }

        void ValidationHandler(object sender, ValidationEventArgs validationArgs)
        {
            if (this.validationErrors == null)
            {
                this.validationErrors = new Collection<ValidationEventArgs>();
            }
            // Warnings are logged but do not set isInValid.
            if (validationArgs.Severity == XmlSeverityType.Error)
            {
                validationErrors.Add(validationArgs);
                isInValid = true;
            }

            // The log file is opened and closed for each message by the using block, appending a
            // timestamp, source, severity and message.
            using (StreamWriter file = File.AppendText("SchemaValidation.log"))
            {
                file.WriteLine(DateTime.Now.ToString());
                file.WriteLine("SOURCE : " + validationArgs.Exception.SourceUri);
                file.WriteLine(validationArgs.Severity + ": " + validationArgs.Message);
                file.WriteLine("--------------------------------------------");

            }

        }
    }
}
