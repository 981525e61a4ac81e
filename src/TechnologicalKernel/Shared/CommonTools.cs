/*
 * Static helpers shared across the kernel. They load a type from an assembly file by interface,
 * build XmlReaders over strings with optional schema validation, and build XmlWriters with their
 * root elements. They also copy attributes from a reader to a writer, rewriting booleans as '1' or
 * '0', and flatten exception chains into text. The reader overloads differ in when validation is
 * switched on: never, only when a FilesManager is given and its data folder is not zipped, or only
 * when the fdtSchema flag is set.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel.Design;
using System.IO;
using System.Reflection;
using System.Text;
using System.Xml;
using System.Xml.Schema;

using CommonTools.IO;
using System.Reflection.Emit;

namespace TechnologicalKernel.Shared
{
    public static class CommonTools
    {
        #region [ Reflection tools ]

        /// <summary>
        /// Instanciates an object at runtime from the path of a given assembly and specifying the dll 
        /// to be loaded.
        /// </summary>
        /// <param name="assemblyPath">Path of the assembly file.</param>
        /// <param name="typeToLoad">Type of the requested object . </param>
        /// <returns>An instance of the given type.</returns>
        public static object InstanciateByReflection(string assemblyPath, Type typeToLoad)
        {
            Assembly assemblyToUse = null;
            Assembly[] domainsAssemblies = AppDomain.CurrentDomain.GetAssemblies();

            // Fails before any assembly is searched or loaded.
            if (!File.Exists(assemblyPath))
            {
                throw new FileNotFoundException("Unable to find the assembly to load.");
            }

            // Searches for the assembly among those that are already loaded
            foreach (Assembly assembly in domainsAssemblies)
            {
                try
                {
                    // Location is compared to the given path exactly and case-sensitively, so the
                    // same file spelled differently is not matched here and goes to LoadFrom
                    // instead.
                    if (assembly.Location.Equals(assemblyPath))
                    {
                        assemblyToUse = assembly;
                        break;
                    }
                }

                //If Assembly is already loaded use file location may throw an exception
                catch { }
            }

            if (assemblyToUse == null)
            {
                // Is the assembly is not already loaded, loads it
                assemblyToUse = Assembly.LoadFrom(assemblyPath);
            }

            //Searches for the first type that implements the given interface in the given assembly
            Type[] types = assemblyToUse.GetTypes();
            object typeInstance = null;

            foreach (Type type in types)
            {
                // GetInterface looks the type up by full name, so typeToLoad must be an interface.
                // The first non-abstract implementer in GetTypes order is chosen.
                if ((type.GetInterface(typeToLoad.FullName) != null)
                    && (!type.IsAbstract))
                {
                    // Assembly.CreateInstance needs a public parameterless constructor on the
                    // chosen type.
                    typeInstance = assemblyToUse.CreateInstance(type.FullName);
                    break;
                }
            }
            // Null when no non-abstract type in the assembly implements the interface.
            return typeInstance;
        }

        #endregion

        /// <summary>
        /// Creates and prepare an XmlReaader. Removes all comments, whitespace and processing instructions if 
        /// the corresponding boolean argument is true.
        /// </summary>
        public static XmlReader CreateXmlReader(string xmlBuffer,
            bool ignoreComments, bool ignoreWhiteSpace, bool ignoreProcessingInstruction,
            params string[] absolutSchemaPath)
        {
            // Builds a non-validating reader: only the three ignore flags are set before the
            // string is wrapped in a StringReader.
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = ignoreComments;
            settings.IgnoreWhitespace = ignoreWhiteSpace;
            settings.IgnoreProcessingInstructions = ignoreProcessingInstruction;
            StringReader reader = new StringReader(xmlBuffer);
            return XmlReader.Create(reader, settings);
        }


        /// <summary>
        /// Creates and prepare an XmlReaader. Removes all comments, whitespace and processing instructions if 
        /// the corresponding boolean argument is true.
        /// </summary>
        public static XmlReader CreateXmlReader(FilesManager filesManager, string xmlBuffer,
            bool ignoreComments, bool ignoreWhiteSpace, bool ignoreProcessingInstruction,
            params string[] absolutSchemaPath)
        {
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = ignoreComments;
            settings.IgnoreWhitespace = ignoreWhiteSpace;
            settings.IgnoreProcessingInstructions = ignoreProcessingInstruction;

            // Validation is switched on only when schema paths are given, a FilesManager exists
            // and its data folder is not zipped. With a zipped folder the same buffer is read with
            // no schema check. Because of params, a call with no schema paths passes an empty
            // array, not null, so validation is still switched on with no schemas loaded.
            if (absolutSchemaPath != null && filesManager != null)
            {
                if (!filesManager.DataFolderZipped)
                {
                    foreach (string schemaFileName in absolutSchemaPath)
                    {
                        // With a null target namespace, the namespace is taken from each schema
                        // file's targetNamespace.
                        settings.Schemas.Add(null, schemaFileName);
                    }
                    // With a handler attached, validation errors are passed to
                    // OnSchemaValidationFailled instead of being thrown as exceptions.
                    settings.ValidationEventHandler += new System.Xml.Schema.ValidationEventHandler(OnSchemaValidationFailled);
                    settings.ValidationType = ValidationType.Schema;
                }
            }

            StringReader reader = new StringReader(xmlBuffer);
            return XmlReader.Create(reader, settings);
        }

        /// <summary>
        /// Creates and prepare an XmlReaader. Removes all comments, whitespace and processing instructions if 
        /// the corresponding boolean argument is true.
        /// </summary>
        public static XmlReader CreateXmlReader(bool fdtSchema, string xmlBuffer,
            bool ignoreComments, bool ignoreWhiteSpace, bool ignoreProcessingInstruction,
            params string[] absolutSchemaPath)
        {
            XmlReaderSettings settings = new XmlReaderSettings()
            {
                IgnoreComments = ignoreComments,
                IgnoreWhitespace = ignoreWhiteSpace,
                IgnoreProcessingInstructions = ignoreProcessingInstruction
            };

            // Here the caller's fdtSchema flag alone switches validation on, with no zipped-folder
            // check. SetCommunication uses this form with the protocols schema.
            if (absolutSchemaPath != null && fdtSchema)
            {
                foreach (string schemaFileName in absolutSchemaPath)
                {
                    settings.Schemas.Add(null, schemaFileName);
                }
                settings.ValidationEventHandler += new System.Xml.Schema.ValidationEventHandler(OnSchemaValidationFailled);
                settings.ValidationType = ValidationType.Schema;
            }

            StringReader reader = new StringReader(xmlBuffer);
            return XmlReader.Create(reader, settings);
        }

        /// <summary>
        /// Receives validation problems and does nothing with them, so reading goes on after a
        /// schema mismatch.
        /// </summary>
        private static void OnSchemaValidationFailled(object sender, ValidationEventArgs e)
        {

        }

        /// <summary>
        /// Creates and prepare an XmlReaader. Removes all comments, whitespace and processing instructions if 
        /// the corresponding boolean argument is true.
        /// </summary>
        public static XmlReader CreateXmlReader(FilesManager filesManager, string xmlBuffer,
            bool ignoreComments, bool ignoreWhiteSpace, ValidationEventHandler validationHandler,
            params string[] absolutSchemaPath)
        {
            // Switches validation on under the same conditions as the FilesManager overload above.
            // Processing instructions are always ignored, and the caller's handler decides what a
            // validation error does.
            XmlReaderSettings settings = new XmlReaderSettings();
            settings.IgnoreComments = ignoreComments;
            settings.IgnoreWhitespace = ignoreWhiteSpace;
            settings.IgnoreProcessingInstructions = true;

            if (absolutSchemaPath != null && filesManager != null)
            {
                if (!filesManager.DataFolderZipped)
                {
                    foreach (string schemaFileName in absolutSchemaPath)
                    {
                        settings.Schemas.Add(null, schemaFileName);
                    }
                    settings.ValidationEventHandler += validationHandler;
                    settings.ValidationType = ValidationType.Schema;
                }
            }

            StringReader reader = new StringReader(xmlBuffer);
            return XmlReader.Create(reader, settings);
        }

        /// <summary>
        /// Creates and prepare an XmlWriter. Sets the indent value and uses an UTF-8 encoding.
        /// <br />Removes the xml declaration by default.
        /// </summary>
        /// <param name="indent">Sets the indent activation.</param>
        /// <param name="output">The output where to write the xml document.</param>
        public static XmlWriter CreateXmlWriter(bool indent, StringBuilder output)
        {
            XmlWriterSettings settings = new XmlWriterSettings();
            // The XML declaration is always omitted, so StartBuffer's WriteStartDocument adds none
            // to writers created here.
            settings.Encoding = Encoding.UTF8;
            settings.Indent = indent;
            settings.OmitXmlDeclaration = true;

            return XmlWriter.Create(output, settings);
        }

        /// <summary>
        /// Creates an XmlWriter on the given output, as CreateXmlWriter(indent, output).
        /// </summary>
        public static XmlWriter CreateXmlWriter(this StringBuilder output, bool indent)
        {
            // Lets a StringBuilder create its own writer, passing the arguments to the overload
            // above in its order.
            return CreateXmlWriter(indent, output);
        }

        /// <summary>
        /// Copies the current attribute in inputReader into the outputWriter under the name attributeName 
        /// (does not move the inputReader position).
        /// </summary>
        public static void CopyAnAttributeIfExists(this XmlReader inputReader, XmlWriter outputWriter,
            string inputAttName, string outputAttName)
        {
            // When the attribute is missing, nothing is written, and MoveToAttribute leaves the
            // reader where it was.
            bool attExists = inputReader.MoveToAttribute(inputAttName);
            if (attExists)
            {
                string att_value = inputReader.Value;
                if (string.Equals(att_value, "true", StringComparison.InvariantCultureIgnoreCase)
                    || string.Equals(att_value, "false", StringComparison.InvariantCultureIgnoreCase))
                {
                    Type currentType = inputReader.ValueType;
                    bool test = currentType == typeof(bool);
                }
                // Boolean text in any letter case, or a typed boolean value, is rewritten as '1'
                // or '0'. For example, 'True' parses to true and is written as '1'. '0' and '1'
                // are kept unchanged, and any other string is copied as is.
                if (inputReader.ValueType == typeof(bool)
                    || string.Equals(att_value, "true", StringComparison.InvariantCultureIgnoreCase)
                    || string.Equals(att_value, "false", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (att_value != "0" && att_value != "1")
                    {
                        bool c_value = Boolean.Parse(att_value);
                        if (c_value == true) { att_value = "1"; } else { att_value = "0"; }
                    }
                }
                outputWriter.WriteAttributeString(outputAttName, att_value);
                // Moves the reader from the attribute back to its element, so the caller's
                // position is kept.
                inputReader.MoveToElement();
            }
        }

        /// <summary>
        /// Copies the current attribute in inputReader into the outputWriter under the name attributeName 
        /// (does not move the inputReader position).
        /// </summary>
        public static void CopyAnAttribute(XmlReader inputReader, XmlWriter outputWriter,
            string inputAttName, string outputAttName)
        {
            // Converts values the same way as CopyAnAttributeIfExists, but a missing attribute
            // throws an XmlException naming it.
            bool attExists = inputReader.MoveToAttribute(inputAttName);
            string att_value = inputReader.Value;
            if (string.Equals(att_value, "true", StringComparison.InvariantCultureIgnoreCase)
                || string.Equals(att_value, "false", StringComparison.InvariantCultureIgnoreCase))
            {
                Type currentType = inputReader.ValueType;
                bool test = currentType == typeof(bool);
            }
            if (attExists)
            {
                if (inputReader.ValueType == typeof(bool)
                    || string.Equals(att_value, "true", StringComparison.InvariantCultureIgnoreCase)
                    || string.Equals(att_value, "false", StringComparison.InvariantCultureIgnoreCase))
                {
                    if (att_value != "0" && att_value != "1")
                    {
                        bool c_value = Boolean.Parse(att_value);
                        if (c_value == true) { att_value = "1"; } else { att_value = "0"; }
                    }
                }
                outputWriter.WriteAttributeString(outputAttName, att_value);
                inputReader.MoveToElement();
            }
            else
            {
                throw new XmlException("Cannot reach the attribute '" + inputAttName + "'.");
            }
        }

        /// <summary>
        /// Copies the current attribute in inputReader into the outputWriter under the name attributeName 
        /// (does not move the inputReader position).
        /// </summary>
        public static void CopyAnHexBinAttribute(XmlReader inputReader, XmlWriter outputWriter,
            string inputAttName, string outputAttName)
        {
            // The attribute must hold a decimal number from 0 to 255, or Convert.ToByte throws
            // FormatException or OverflowException. The byte is written as two hex digits, so '26'
            // becomes '1A' and '255' becomes 'FF'.
            string att_value = inputReader.GetAttribute(inputAttName);
            if (att_value != null)
            {
                byte val = Convert.ToByte(att_value);
                outputWriter.WriteStartAttribute(outputAttName);
                outputWriter.WriteBinHex(new byte[] { val }, 0, 1);
                outputWriter.WriteEndAttribute();
            }
            else
            {
                throw new XmlException("Cannot reach the attribute '" + inputAttName + "'.");
            }
        }

        public static void StartBuffer(this XmlWriter writer, 
            string rootName, string documentNameSpace,
            params KeyValuePair<string, string>[] namespaces)
        {
            // Opens the document and the root element in documentNameSpace. Each pair becomes an
            // xmlns:Key="Value" declaration on the root, and the root stays open until
            // CloseBuffer.
            writer.WriteStartDocument();
            writer.WriteStartElement(rootName, documentNameSpace);
            if(namespaces != null){
                foreach (KeyValuePair<string, string> namespaceDeclaration in namespaces)
                {
                    writer.WriteAttributeString("xmlns", namespaceDeclaration.Key, null, namespaceDeclaration.Value);
                }
            }
        }

        public static void StartBuffer(this XmlWriter writer, 
            string rootName, string documentNameSpace,
            Dictionary<string, string> namespaces)
        {
            // Does the same as the overload above, taking the declarations from a dictionary in
            // its enumeration order. A null dictionary writes none.
            writer.WriteStartDocument();
            writer.WriteStartElement(rootName, documentNameSpace);
            if (namespaces != null)
            {
                foreach (KeyValuePair<string, string> namespaceDeclaration in namespaces)
                {
                    writer.WriteAttributeString("xmlns", namespaceDeclaration.Key, null, namespaceDeclaration.Value);
                }
            }
        }

        public static void CloseBuffer(XmlWriter writer)
        {
            // Ends the root element opened by StartBuffer, then flushes and closes the writer.
            // After this the StringBuilder holds the finished text and the writer cannot be
            // reused.
            writer.WriteEndElement();
            writer.WriteEndDocument();
            writer.Flush();
            writer.Close();
        }

        /// <summary>
        /// Gets an attribute value using a local filesManager
        /// </summary>
        public static string GetAttributeValueOfFollowing(FilesManager filesManager,
            string xmlBuffer, string schemaPath, string elementName, string attributeName)
        {
            // A null or empty buffer, element name or attribute name throws at once. The single
            // schema path is passed to the FilesManager overload, so validation follows that
            // overload's rules.
            if (string.IsNullOrEmpty(xmlBuffer) || string.IsNullOrEmpty(elementName)
                || string.IsNullOrEmpty(attributeName))
            {
                throw new XmlException("TK.CommonTools.GetAttributeValueOfFollowing : string argument empty or null");
            }
            XmlReader reader_for_validity = CreateXmlReader(filesManager, xmlBuffer,
                        ignoreComments: true, ignoreWhiteSpace: true, ignoreProcessingInstruction: true, absolutSchemaPath: schemaPath);
            bool readToFollowing = false;
            readToFollowing = reader_for_validity.ReadToFollowing(elementName);

            string output_value;
            if (readToFollowing)
            {
                // Null when the element exists but lacks the attribute. Only a missing element
                // throws.
                output_value = reader_for_validity.GetAttribute(attributeName);
            }
            else
            {
                throw new XmlException("Cannot get the '" + attributeName + "' attribute.");
            }
            return output_value;
        }

        /// <summary>
        /// Reads to the following element and throws an XmlException if it cannot be found.
        /// </summary>
        public static void ReadToMandatoryElement(XmlReader reader, string elementName)
        {
            // On success the reader is positioned on the element's start tag, ready for
            // GetAttribute.
            bool readToFollowing = reader.ReadToFollowing(elementName);
            if (!readToFollowing)
            {
                throw new XmlException("Cannot reach the element '" + elementName + "'.");
            }
        }

        public static void WriteAttributeIfSourceNotNull(string source, string attName, XmlWriter writer)
        {
            // A null source skips the attribute, but an empty string is still written.
            if (source != null){writer.WriteAttributeString(attName, source);}
        }

        public static void WriteMandatoryAttribute(string source, string attName, XmlWriter writer)
        {
            writer.WriteAttributeString(attName, source);
        }

        public static void WriteAsBooleanAttribute(this XmlWriter outputWriter, string attributeValue, string attributeName)
        {
            // Writes the attribute with its value normalized by WriteAsBoolean.
            outputWriter.WriteStartAttribute(attributeName);
            WriteAsBoolean(outputWriter, attributeValue);
            outputWriter.WriteEndAttribute();
        }

        public static void WriteAsBoolean(XmlWriter outputWriter, string attributeValue)
        {
            // '0' and '1' pass through unchanged, and 'true' or 'false' in any letter case become
            // '1' or '0'. Anything else makes Boolean.Parse throw: a FormatException for other
            // text or an ArgumentNullException for null.
            if (attributeValue != "0" && attributeValue != "1")
            {
                bool c_value = Boolean.Parse(attributeValue);
                if (c_value == true) { attributeValue = "1"; } else { attributeValue = "0"; }
            }
            outputWriter.WriteValue(attributeValue);
        }

        public static string GetExceptionMessage(Exception exception)
        {
            // Builds the text with the innermost exception first. For an exception A wrapping B,
            // B's message and stack trace come before A's, and each part is preceded by a newline.
            // A null exception gives an empty string.
            string exceptionMessage = string.Empty;
            if (exception != null)
            {
                if (exception.InnerException != null)
                {
                    exceptionMessage += GetExceptionMessage(exception.InnerException);
                }
                exceptionMessage += Environment.NewLine + exception.Message + Environment.NewLine + exception.StackTrace;
            }
            return exceptionMessage;
        }
    }
}
