/*
 * Converts XML buffers between two dialects: the ToFdt methods build FDT documents (a user message
 * from a standard error, DtmInfo, DtmDocumentation), and the ToPs3 methods build PS3 argument
 * buffers (SetDeviceInfoArgs, SetUserInfoArgs). The constructor registers each converter by format
 * id in tables held by the base class. The DtmInfo and device-parameter paths parse several input
 * buffers into one DtmDeviceType model through the Populate methods, then write it with
 * _GenerateDtmDeviceType. The documentation path parses one data-to-print buffer three times with
 * fresh readers, and each pass extracts a different part. Schema paths are built from the
 * filesManager data folder, the only state shared across methods.
 */
namespace TechnologicalKernel
{
    using System;
    using System.Collections;
    using System.Collections.Generic;
    using System.IO;
    using System.Text;
    using System.Xml;
    using System.Xml.Schema;

    internal partial class CoreDtmDataConvertor : FdtDtmDataConvertor
    {
        /// <summary>
        /// Supplies DataFolderAbsolutePath for every schema path built below, and is handed to the
        /// reader factories; the same instance is also passed to the base constructor.
        /// </summary>
        private CommonTools.IO.FilesManager filesManager;
        #region Constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CoreDtmDataConvertor"/> class.
        /// </summary>
        /// <param name="filesManager">The files manager.</param>
        /// <param name="systemTag">The system tag.</param>
        public CoreDtmDataConvertor(CommonTools.IO.FilesManager filesManager, string systemTag) : base(filesManager, systemTag)
        {
            // The table named ps3FormatsToDelegates receives the converters whose output is FDT
            // XML; each takes the list of input buffers and returns one string.
            ps3FormatsToDelegates.Add(CoreFormatId.StdError, ToFdtStdError);
            // Both error formats go through the same converter, so both must carry the
            // ErrorOccuredArgs element with level and message attributes that ToFdtStdError reads.
            ps3FormatsToDelegates.Add(CoreFormatId.ZallanexError, ToFdtStdError);
            ps3FormatsToDelegates.Add(CoreFormatId.DtmInfo, ToFdtDtmInfo);
            ps3FormatsToDelegates.Add(CoreFormatId.DtmDocumentation, ToFdtDtmDocumentation);

            // The fdtFormatsToDelegates table holds the opposite direction: its converters read
            // FDT XML and return PS3 argument buffers.
            fdtFormatsToDelegates.Add(CoreFormatId.DeviceInfo, ToPs3DeviceInfo);
            fdtFormatsToDelegates.Add(CoreFormatId.UserInfo, ToPs3UserInfo);
            this.filesManager = filesManager;
        }

        #endregion


        #region Private methods

        /// <summary>
        /// Private method to terminate a Xml buffer
        /// </summary>
        /// <param name="writer">The Xml Writer</param>
        /// <param name="outputData">The output Xml Buffer</param>
        /// <returns>The Terminated Xml Buffer</returns>
        private static string _GetClosedXmlBuffer(XmlWriter writer, StringBuilder outputData)
        {
            // Flushing before Close pushes any output the writer still buffers into outputData, so
            // the returned string holds the whole document; the writer cannot be written to
            // afterwards.
            writer.Flush();
            writer.Close();
            return outputData.ToString();
        }

        #endregion


        #region To PS3 converter

        /// <summary>
        /// Convert the given buffer conforms to the DeviceInfo schema as integrated into the 0.5 version of the fdtMasterV11iBase_comm_v_0_5.xsd file into appropriate PS3 Xml data.
        /// </summary>
        /// <param name="inputData">The input data.</param>
        /// <returns>Converted data.</returns>
        private string ToPs3DeviceInfo(IList<string> inputData)
        {
            StringBuilder outputData = new StringBuilder();
            bool validateSchemas = true, readSeamless = true, suppressError = true;
            // Only inputData[0] is read, so further entries are ignored and an empty list throws
            // from the indexer; the reader is set up against the DtmInit schema under the data
            // folder.
            XmlReader reader = Shared.CommonTools.CreateXmlReader(true, inputData[0], validateSchemas, readSeamless, suppressError, Path.Combine(filesManager.DataFolderAbsolutePath, "./Schemas/Interface_FDT_DTM/FdtDtmSpecification/DtmInitSchema.xsd"));
            XmlWriter writer = Shared.CommonTools.CreateXmlWriter(true, outputData);

            // Each row pairs a source attribute name with the name it gets in the output, and here
            // both sides are the same; the mandatory row goes to _CopyAttributes and the optional
            // rows to _CopyAttributesIfExist.
            string[,] mandatoryAttributesArray = { { "name", "name" } };
            string[,] optionalAttributesArray = { { "vendor", "vendor" }, { "date", "date" }, { "descriptor", "descriptor" }, { "version", "version" } };

            // We indicate that the fdtVM0.5:DeviceInfo element (i.e. DTM descriptive information) must be found in the input stream
            bool bDTMMetaDataFound = reader.ReadToDescendant("fdt:VersionInformation");
            string fdtContractParameterTable;
            // Without a VersionInformation element the method returns an empty string instead of
            // throwing, unlike ToPs3UserInfo, so callers must treat an empty result as "nothing
            // found".
            if (bDTMMetaDataFound)
            {
                // The output root is SetDeviceInfoArgs, and copying happens straight after it is
                // started while the reader still sits on the matched element, so the attributes
                // are taken from that element.
                Shared.CommonTools.StartBuffer(writer, "SetDeviceInfoArgs", null);
                _CopyAttributes(reader, writer, mandatoryAttributesArray);
                _CopyAttributesIfExist(reader, writer, optionalAttributesArray);
                Shared.CommonTools.CloseBuffer(writer);
                fdtContractParameterTable = _GetClosedXmlBuffer(writer, outputData);
            }
            else
            {
                fdtContractParameterTable = string.Empty;
            }
            return fdtContractParameterTable;
        }

        /// <summary>
        /// Convert the given buffer conforms to the UserInfo schema as integrated into the 0.5 version of the fdtMasterV11iBase_comm_v_0_5.xsd file into appropriate PS3 Xml data.
        /// </summary>
        /// <param name="inputData">The input data.</param>
        /// <returns>Converted data.</returns>
        private string ToPs3UserInfo(IList<string> inputData)
        {
            StringBuilder outputData = new StringBuilder();
            bool validateSchemas = true, readSeamless = true, suppressError = true;
            // As in ToPs3DeviceInfo only the first buffer is read, here against the user
            // information schema.
            XmlReader reader = Shared.CommonTools.CreateXmlReader(true, inputData[0], validateSchemas, readSeamless, suppressError, Path.Combine(filesManager.DataFolderAbsolutePath, "./Schemas/Interface_FDT_DTM/FdtDtmSpecification/FDTUserInformationSchema.xsd"));
            XmlWriter writer = Shared.CommonTools.CreateXmlWriter(true, outputData);

            // The three mandatory names go to _CopyAttributes and the four optional ones to
            // _CopyAttributesIfExist, each keeping its name in the SetUserInfoArgs output.
            string[,] mandatoryAttributesArray = { { "projectName", "projectName" }, { "userName", "userName" }, { "userLevel", "userLevel" } };
            string[,] optionalAttributesArray = { { "oemService", "oemService" }, { "loginTime", "loginTime" }, { "administrator", "administrator" }, { "loginLocation", "loginLocation" } };

            // We indicate that the FDTMasterV10:UserInformation element must be found in the input stream
            bool bUserInfoFound = reader.ReadToDescendant("FDTUserInformation");
            string fdtContractParameterTable;
            // A buffer without FDTUserInformation is an error on this path, so the caller gets an
            // Exception rather than the empty string ToPs3DeviceInfo returns.
            if (bUserInfoFound)
            {
                Shared.CommonTools.StartBuffer(writer, "SetUserInfoArgs", null);
                _CopyAttributes(reader, writer, mandatoryAttributesArray);
                _CopyAttributesIfExist(reader, writer, optionalAttributesArray);
                Shared.CommonTools.CloseBuffer(writer);
                fdtContractParameterTable = _GetClosedXmlBuffer(writer, outputData);
            }
            else
            {
                throw new Exception("Buffer is not consistent with the schema './Schemas/Interface_FDT_DTM/FdtDtmSpecification/FDTUserInformationSchema.xsd'");
            }
            return fdtContractParameterTable;
        }

        /// <summary>
        /// Convert the given FDT standard error into PS3 error argument.
        /// </summary>
        /// <param name="inputData">The input data.</param>
        /// <returns>Converted data.</returns>
        private string ToFdtStdError(IList<string> inputData)
        {
            StringBuilder outputData = new StringBuilder();
            CommonTools.IO.FilesManager dataFolderAbsolutePath = this.filesManager;
            // Only the first input buffer is converted; any further entries are ignored.
            string str = inputData[0];
            bool checkBufferSchema = true, isSeamless = true, suppressError = true;
            XmlReader reader = Shared.CommonTools.CreateXmlReader(dataFolderAbsolutePath, str, checkBufferSchema, isSeamless, suppressError, Path.Combine(filesManager.DataFolderAbsolutePath, "./data/Schemas/CommonFmk/Interface_CF_TL/ErrorOccuredArgs.xsd"));
            XmlWriter writer = Shared.CommonTools.CreateXmlWriter(true, outputData);
            // Only the first ErrorOccuredArgs element is converted; if none is found the method
            // falls through to the XmlException at its end and nothing is returned.
            if (reader.ReadToDescendant("ErrorOccuredArgs"))
            {
                // We will have to transform it into an UserMessage standard FDT message with error priority
                string strAttr = reader.GetAttribute("level");
                string strLabel = reader.GetAttribute("message");
                // level must be an integer string: a missing attribute or a value such as "high"
                // makes int.Parse throw before anything has been written.
                int errorLevel = int.Parse(strAttr);
                KeyValuePair<string, string> nsAttribute = new KeyValuePair<string, string>(_NS_FDT_PREFIX, _NS_FDT_DATATYPES_SCHEMA);
                Shared.CommonTools.StartBuffer(writer, "FDT", @"x-schema:UserMessageSchema.xml", nsAttribute);
                writer.WriteStartElement("FDTUserMessage");
                // Level 1 becomes messageExclamation; every other number, for example 0 or 2,
                // becomes messageStop.
                switch (errorLevel)
                {
                    case 1:
                        writer.WriteAttributeString("messageType", "messageExclamation");
                        break;

                    default:
                        writer.WriteAttributeString("messageType", "messageStop");
                        break;
                }
                // The message always offers a single OK button, which is also the default, under
                // the fixed title Error.
                writer.WriteAttributeString("messageButtons", "buttonsOk");
                writer.WriteAttributeString("messageDefault", "buttonsOk");
                writer.WriteAttributeString("title", "Error");
                writer.WriteStartElement("TextLine");
                writer.WriteAttributeString(_NS_FDT_PREFIX, "string", strLabel);
                writer.WriteEndElement();
                Shared.CommonTools.CloseBuffer(writer);
                return outputData.ToString();
            }
            throw new XmlException("Buffer is not consistent with the schema './data/Schemas/CommonFmk/Interface_CF_TL/ErrorOccuredArgs.xsd'");
        }
        #endregion

        #region To FDT Converter

        /// <summary>
        /// Appends an DTMParameterStream element to the specified stream.
        /// </summary>
        /// <param name="outputWriter">Writer to write the parameters to.</param>
        /// <param name="deviceInfo">The persistence device information.</param>
        /// <param name="supportedLanguages">The supported data language.</param>
        /// <param name="supportedProtocols">The supported communication protocols.</param>
        /// <param name="helpInfo">The help information associated with the DTM.</param>
        /// <param name="systemTag">The system tag.</param>
        /// <param name="edsFilePath">The EDS file path.</param>
        /// <returns>string</returns>
        public string AppendFdtDtmParameters(XmlWriter outputWriter, string deviceInfo, string supportedLanguages, string supportedProtocols, string helpInfo, string systemTag, string edsFilePath)
        {
            // Forwards to WriteDtmDeviceParameters, so the written DtmDeviceType carries no
            // DataSetFormats and the returned string is the DTM name read from the device info
            // buffer, null when that attribute is absent.
            return this.WriteDtmDeviceParameters(outputWriter, deviceInfo, supportedLanguages, supportedProtocols, helpInfo, edsFilePath);
        }

        /// <summary>
        /// Convert the given DTM data into the DtmInfo schema as defined in the FDT standard.
        /// </summary>
        /// <param name="inputData">The input data.</param>
        /// <returns>Converted data.</returns>
        private string ToFdtDtmInfo(IList<string> inputData)
        {
            // Exactly eight buffers are required, in this order: software info, device info, help
            // info, supported data version, languages, protocols, FDT version and EDS path; seven
            // or nine both throw.
            if (inputData.Count != 8)
            {
                throw new ArgumentException("Not enougth parameter to convert to the DtmInformation schema.");
            }

            KeyValuePair<string, string> nsAttribute = new KeyValuePair<string, string>(_NS_FDT_PREFIX, _NS_FDT_DATATYPES_SCHEMA);
            string softwareInfo = inputData[0];
            string deviceInfo = inputData[1];
            string helpInfo = inputData[2];
            string supportedDataVersion = inputData[3];
            string supportedLanguages = inputData[4];
            string supportedProtocols = inputData[5];
            string fdtVersion = inputData[6];
            string edsFilePath = inputData[7];

            string tmp = "";
            StringBuilder Result = new StringBuilder(tmp);
            XmlWriter result = Shared.CommonTools.CreateXmlWriter(true, Result);
            // DtmInfo gets its children in a fixed order: FDTVersion, VersionInformation, an
            // optional DtmSchemaPaths, then DtmDeviceTypes holding one DtmDeviceType.
            Shared.CommonTools.StartBuffer(result, "FDT", @"x-schema:DTMInformationSchema.xml", nsAttribute);
            result.WriteStartElement("DtmInfo");
            // Throws an XmlException unless the version has four dot-separated parts, before any
            // of the remaining children are written.
            _WriteFdtVersion(result, fdtVersion);
            // The DTM name returned by _WriteVersionInformation is not needed here; only the
            // element it writes matters.
            _WriteVersionInformation(result, softwareInfo);
            _WriteSchemaPath(result);
            result.WriteStartElement("DtmDeviceTypes");
            WriteDtmDeviceType(result, deviceInfo, helpInfo, supportedDataVersion, supportedLanguages, supportedProtocols, edsFilePath);
            // Closes DtmDeviceTypes only; DtmInfo and the root are still open at this point.
            result.WriteEndElement();
            Shared.CommonTools.CloseBuffer(result);
            // Flushing moves everything the writer still buffers into Result before the string is
            // taken.
            result.Flush();
            return Result.ToString();
        }

        /// <summary>
        /// Convert DTM data to print into DtmSpecificData into DTMInformation stream.
        /// </summary>
        /// <param name="xmlWriter">The target xml document.</param>
        /// <param name="dtmDataToPrint">The source xml data.</param>
        private void _WriteDtmSpecificData(XmlWriter xmlWriter, string dtmDataToPrint)
        {
            // check whether dtm implements printing service
            if (!string.IsNullOrEmpty(dtmDataToPrint))
            {
                CommonTools.IO.FilesManager filesManager = this.filesManager;
                string buffer = dtmDataToPrint;
                bool checkBufferSchema = false, isSeamless = false, suppressError = true;
                // The data-to-print buffer is parsed without schema checking, although a schema
                // path is still handed to the reader factory.
                using (XmlReader reader = Tools.Xml.Reading.CreateXmlReader(filesManager, buffer, checkBufferSchema, isSeamless, suppressError, Path.Combine(filesManager.DataFolderAbsolutePath, @".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\Internal\App\GetDataToPrintRet.xsd")))
                {
                    // Each DataToPrint element in the buffer is handled in turn; ReadSubtree
                    // confines dataProvider to that element, so it reports EOF after its end tag
                    // instead of running on into the next one.
                    while (reader.ReadToFollowing("DataToPrint"))
                    {
                        XmlReader dataProvider = reader.ReadSubtree();
                        dataProvider.Read(); // Read the DataToPrint node.
                        // The second Read steps onto the first child; an empty DataToPrint element
                        // reaches EOF here and contributes nothing.
                        dataProvider.Read();
                        while (!dataProvider.EOF)
                        {
                            if (dataProvider.Name == "ParameterTable")
                            {
                                // WriteNode copies the whole element and moves the reader past it.
                                // The loop therefore continues at the next
                                // sibling without skipping one.
                                xmlWriter.WriteNode(dataProvider, false);
                            }
                            else if (dataProvider.Name == "TopologyTable")
                            {
                                xmlWriter.WriteNode(dataProvider, false);
                            }
                            else
                            {
                                // Any other node, including the closing DataToPrint tag, is
                                // stepped over; on that closing tag this ends the subtree and with
                                // it the inner loop.
                                dataProvider.Skip();
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region ToFdtDtmDocumentation Methods

        /// <summary>
        /// Read the DocumentVariables element.
        /// </summary>
        /// <param name="treeReader">The XML reader positioned on the element to read.</param>
        /// <param name="documentVariables">DocumentVariables object to fill.</param>
        private static void _ReadParameterTable(XmlReader treeReader, FdtDocumentVariables documentVariables)
        {
            // Dispatches on the current element: a run of Parameter siblings becomes rows of
            // documentVariables, a NestedTable becomes a child table filled recursively, and
            // anything else is skipped. The Parameter and NestedTable branches leave the reader
            // past the elements they handled, which the calling loops rely on to move forward.
            if (treeReader.Name == "Parameter")
            {
                // Consumes consecutive Parameter elements; the first node that is not a Parameter
                // start tag ends the run and is left for the caller.
                while (treeReader.IsStartElement() && treeReader.Name == "Parameter")
                {
                    Dictionary<string, string> documentVariable = new Dictionary<string, string>();
                    // Steps from the Parameter start tag onto its first child so the Attribute
                    // loop can begin there.
                    treeReader.Read();
                    while (treeReader.IsStartElement() && treeReader.Name == "Attribute")
                    {
                        string id = string.Empty;
                        string value = string.Empty;
                        // colId and value are both optional; a missing one leaves the empty string
                        // set above.
                        if (treeReader.MoveToAttribute("colId"))
                        {
                            id = treeReader.Value;
                        }
                        if (treeReader.MoveToAttribute("value"))
                        {
                            value = treeReader.Value;
                        }
                        // Add id/value.
                        if (!string.IsNullOrEmpty(id) && (!documentVariable.ContainsKey(id)))
                        {
                            // Example: Attribute colId="c1" value="5" followed by colId="c1"
                            // value="7" keeps c1=5 because the first occurrence wins, and an
                            // Attribute without colId is dropped.
                            documentVariable.Add(id, value);
                        }
                        // Reading from the attribute position moves on to the node after this
                        // Attribute element, which is its next sibling when Attribute elements are
                        // empty.
                        treeReader.Read();
                    }
                    // A Parameter that yielded no columns adds no row.
                    if (documentVariable.Count > 0)
                    {
                        documentVariables.DocumentVariables.Add(documentVariable);
                    }
                    treeReader.Skip(); // consume the Parameter soundless tag
                }
            }
            else if (treeReader.Name == "NestedTable")
            {
                // The child is attached to its parent before it is filled, so the rows and deeper
                // tables read below reach the tree through this reference.
                FdtDocumentVariables childDocumentVariables = new FdtDocumentVariables();
                documentVariables.ChildDocumentVariablesTable.Add(childDocumentVariables);
                // Walks every attribute so that a label anywhere on NestedTable names the child
                // table; without one the name stays empty.
                for (bool hasAttr = treeReader.MoveToFirstAttribute(); hasAttr; hasAttr = treeReader.MoveToNextAttribute())
                {
                    if (treeReader.Name == "label")
                    {
                        childDocumentVariables.Name = treeReader.Value;
                    }
                }
                // Returns from the attribute to the element node so the subtree reader starts at
                // NestedTable itself.
                treeReader.MoveToElement();
                XmlReader nestedNodesReader = treeReader.ReadSubtree();
                nestedNodesReader.Read();
                // The two reads put the subtree reader on NestedTable and then on its first child.
                nestedNodesReader.Read();
                while (!nestedNodesReader.EOF)
                {
                    // Start tags go back through this method and fill the child table; end tags
                    // are consumed one by one until the subtree reader reaches EOF after the
                    // NestedTable end tag.
                    if (nestedNodesReader.IsStartElement())
                    {
                        _ReadParameterTable(nestedNodesReader, childDocumentVariables);
                    }
                    else
                    {
                        nestedNodesReader.ReadEndElement();
                    }
                }
                // Once the subtree reader is exhausted, the outer reader still sits on the
                // NestedTable end tag; Skip moves it past, so the caller continues with the next
                // sibling.
                treeReader.Skip();
            }
            else
            {
                // Any other node is skipped whole so the caller's loop moves forward.
                treeReader.Skip();
            }
        }

        /// <summary>
        /// A class to contain the DTM DocumentVariables elements read by the <see cref="_ReadParameterTable"/> method.
        /// </summary>
        internal class FdtDocumentVariables
        {
            /// <summary>
            /// Gets or sets the name.
            /// </summary>
            /// <value>The name.</value>
            public string Name { get; set; }
            /// <summary>
            /// Gets the document variables.
            /// </summary>
            /// <value>The document variables.</value>
            public List<Dictionary<string, string>> DocumentVariables { get; private set; }
            /// <summary>
            /// Gets the child document variables table.
            /// </summary>
            /// <value>The child document variables table.</value>
            public List<FdtDocumentVariables> ChildDocumentVariablesTable { get; private set; }
            /// <summary>
            /// Initializes a new instance of the <see cref="FdtDocumentVariables"/> class.
            /// </summary>
            public FdtDocumentVariables()
            {
                // Both lists are created here and only the constructor assigns them, so
                // DocumentVariables and ChildDocumentVariablesTable are never null and callers add
                // to them directly.
                this.Name = string.Empty;
                this.DocumentVariables = new List<Dictionary<string, string>>();
                this.ChildDocumentVariablesTable = new List<FdtDocumentVariables>();
            }
            /// <summary>
            /// Initializes a new instance of the <see cref="FdtDocumentVariables"/> class.
            /// </summary>
            /// <param name="name">The name.</param>
            public FdtDocumentVariables(string name) : this()
            {
                // The parameterless constructor runs first, so both lists exist before the name is
                // set.
                this.Name = name;
            }
        }

        /// <summary>
        /// Write the DocumentVariables element in DocumentVariables namespace.
        /// </summary>
        /// <param name="xmlWriter">The document to fill.</param>
        /// <param name="documentVariablesMapping">The document variables mapping (FDT id, DTM id).</param>
        /// <param name="documentVariables">A list of document variable list containing id/value pairs.</param>
        private static void _WriteParameterTable(XmlWriter xmlWriter, Dictionary<string, string> documentVariablesMapping, FdtDocumentVariables documentVariables)
        {
            // documentVariablesMapping maps an FDT attribute name to a DTM column id, and each row
            // maps column ids to values, so every value takes two lookups. A row is written only
            // when the mapping has a name key and the row holds that column; other rows are left
            // out.
            foreach (Dictionary<string, string> _documentVariables in documentVariables.DocumentVariables)
            {
                // For each document variables
                if (documentVariablesMapping.ContainsKey("name")
                    && _documentVariables.ContainsKey(documentVariablesMapping["name"]))
                {
                    // get mandatory attributes
                    string name = string.Empty;
                    string descriptor = string.Empty;
                    string display = string.Empty;
                    string status = string.Empty;
                    string unit = string.Empty;
                    string upperBound = string.Empty;
                    string lowerBound = string.Empty;
                    // Example: mapping {name: c1, Unit: c4} with row {c1: Speed, c4: rpm} gives
                    // name Speed and unit rpm, while descriptor, display, status and both bounds
                    // stay empty but are still written as empty values.
                    name = _documentVariables[documentVariablesMapping["name"]];

                    // get optional ones
                    if (documentVariablesMapping.ContainsKey("descriptor")
                        && _documentVariables.ContainsKey(documentVariablesMapping["descriptor"]))
                    {
                        descriptor = _documentVariables[documentVariablesMapping["descriptor"]];
                    }
                    if (documentVariablesMapping.ContainsKey("display")
                        && _documentVariables.ContainsKey(documentVariablesMapping["display"]))
                    {
                        display = _documentVariables[documentVariablesMapping["display"]];
                    }
                    // Mapping keys are compared with the dictionary's default case-sensitive
                    // comparer, so Unit, LowerRange and UpperRange must be capitalised exactly as
                    // here, while name, descriptor, display and statusFlag start in lower case.
                    if (documentVariablesMapping.ContainsKey("Unit")
                        && _documentVariables.ContainsKey(documentVariablesMapping["Unit"]))
                    {
                        unit = _documentVariables[documentVariablesMapping["Unit"]];
                    }
                    if (documentVariablesMapping.ContainsKey("LowerRange")
                        && _documentVariables.ContainsKey(documentVariablesMapping["LowerRange"]))
                    {
                        lowerBound = _documentVariables[documentVariablesMapping["LowerRange"]];
                    }
                    if (documentVariablesMapping.ContainsKey("UpperRange")
                        && _documentVariables.ContainsKey(documentVariablesMapping["UpperRange"]))
                    {
                        upperBound = _documentVariables[documentVariablesMapping["UpperRange"]];
                    }
                    if (documentVariablesMapping.ContainsKey("statusFlag")
                        && _documentVariables.ContainsKey(documentVariablesMapping["statusFlag"]))
                    {
                        status = _documentVariables[documentVariablesMapping["statusFlag"]];
                    }

                    // write output.
                    xmlWriter.WriteStartElement("DocumentVariable");
                    // These attributes and the prefixed elements below are written with a null
                    // namespace, so the writer resolves _NS_FDT_PREFIX against declarations
                    // already in scope; an enclosing element must bind that prefix.
                    xmlWriter.WriteAttributeString(_NS_FDT_PREFIX, "name", null, name);
                    xmlWriter.WriteAttributeString(_NS_FDT_PREFIX, "descriptor", null, descriptor);
                    xmlWriter.WriteAttributeString(_NS_FDT_PREFIX, "display", null, display);
                    xmlWriter.WriteAttributeString(_NS_FDT_PREFIX, "statusFlag", null, status);
                    // The unit is wrapped in a single enumerator entry with index 1; the four end
                    // calls that follow close EnumeratorEntry, Variable, EnumeratorVariable and
                    // Unit in that order.
                    xmlWriter.WriteStartElement(_NS_FDT_PREFIX, "Unit", null);
                    xmlWriter.WriteStartElement(_NS_FDT_PREFIX, "EnumeratorVariable", null);
                    xmlWriter.WriteStartElement(_NS_FDT_PREFIX, "Variable", null);
                    xmlWriter.WriteStartElement(_NS_FDT_PREFIX, "EnumeratorEntry", null);
                    xmlWriter.WriteAttributeString("index", "1");
                    xmlWriter.WriteAttributeString("name", unit);
                    xmlWriter.WriteAttributeString("descriptor", string.Empty);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                    // Both bounds are written as string data inside one Range; the closing calls
                    // at the end shut UpperRange, Range and Ranges, and the last one closes
                    // DocumentVariable.
                    xmlWriter.WriteStartElement(_NS_FDT_PREFIX, "Ranges", null);
                    xmlWriter.WriteStartElement(_NS_FDT_PREFIX, "Range", null);
                    xmlWriter.WriteStartElement(_NS_FDT_PREFIX, "LowerRange", null);
                    xmlWriter.WriteStartElement(_NS_FDT_PREFIX, "StringData", null);
                    xmlWriter.WriteAttributeString("string", lowerBound);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteStartElement(_NS_FDT_PREFIX, "UpperRange", null);
                    xmlWriter.WriteStartElement(_NS_FDT_PREFIX, "StringData", null);
                    xmlWriter.WriteAttributeString("string", upperBound);
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                    xmlWriter.WriteEndElement();
                }
            }
            // Each nested table becomes its own DocumentVariables element, named only when its
            // label was non-empty, and the recursion writes its rows and deeper tables with the
            // same mapping; rows of the table passed in come before any of its children.
            foreach (FdtDocumentVariables childDocumentVariables in documentVariables.ChildDocumentVariablesTable)
            {
                xmlWriter.WriteStartElement("DocumentVariables");
                if (!string.IsNullOrEmpty(childDocumentVariables.Name))
                {
                    xmlWriter.WriteAttributeString(_NS_FDT_PREFIX, "name", null, childDocumentVariables.Name);
                }
                _WriteParameterTable(xmlWriter, documentVariablesMapping, childDocumentVariables);
                xmlWriter.WriteEndElement();
            }
        }

        /// <summary>
        /// Convert formatted data into fdt xml data.
        /// </summary>
        /// <param name="xmlWriter">The target Xml Writer.</param>
        /// <param name="dtmDataToPrint">The source xml data.</param>
        private void WriteDocumentVariables(XmlWriter xmlWriter, string dtmDataToPrint)
        {
            // check that the dtm has implemented the print service
            if (!string.IsNullOrEmpty(dtmDataToPrint))
            {
                // parameterTableData gathers the rows of every ParameterTable in the buffer into
                // one tree, and documentVariablesMapping gathers the FdtMapping entries; both are
                // written only after the whole buffer has been read.
                FdtDocumentVariables parameterTableData = new FdtDocumentVariables();
                Dictionary<string, string> documentVariablesMapping = new Dictionary<string, string>();
                // Stays null unless a TopologyTable carries driveImagePath, and a null path means
                // no GraphicReference is written.
                string driveImagePath = null;
                CommonTools.IO.FilesManager filesManager = this.filesManager;
                string buffer = dtmDataToPrint;
                bool checkBufferSchema = false, isSeamless = false, suppressError = true;
                using (XmlReader reader = Tools.Xml.Reading.CreateXmlReader(filesManager, buffer, checkBufferSchema, isSeamless, suppressError, Path.Combine(filesManager.DataFolderAbsolutePath, @".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\Internal\App\GetDataToPrintRet.xsd")))
                {
                    while (reader.ReadToFollowing("DataToPrint"))
                    {
                        XmlReader dataProvider = reader.ReadSubtree();
                        dataProvider.Read(); // Read the DataToPrint node.
                        dataProvider.Read();
                        while (!dataProvider.EOF)
                        {
                            if (dataProvider.Name == "ParameterTable")
                            {
                                // The ParameterTable label names the root table; when the buffer
                                // holds several tables, the last label read wins.
                                bool hasAttr = dataProvider.MoveToFirstAttribute();
                                while (hasAttr)
                                {
                                    if (dataProvider.Name == "label")
                                    {
                                        parameterTableData.Name = dataProvider.Value;
                                    }
                                    hasAttr = dataProvider.MoveToNextAttribute();
                                }
                                dataProvider.MoveToElement();
                                // The nested reader covers only this ParameterTable; two reads
                                // land it on the table's first child, which is either the
                                // FdtDocumentVariables mapping block or content for
                                // _ReadParameterTable.
                                XmlReader nestedNodesReader = dataProvider.ReadSubtree();
                                nestedNodesReader.Read();
                                nestedNodesReader.Read();
                                while (!nestedNodesReader.EOF)
                                {
                                    if (nestedNodesReader.Name == "FdtDocumentVariables")
                                    {
                                        //we need to fill the mapping table between DTM and FDT attribute names
                                        nestedNodesReader.Read();
                                        // FdtMapping entries must follow each other directly as
                                        // the reader sees them; the first node with another name
                                        // ends the list.
                                        while (nestedNodesReader.Name == "FdtMapping")
                                        {
                                            string name = null;
                                            string fdtName = null;
                                            bool hasAttr2 = nestedNodesReader.MoveToFirstAttribute();
                                            while (hasAttr2)
                                            {
                                                if (nestedNodesReader.Name == "fdtId")
                                                {
                                                    fdtName = nestedNodesReader.Value;
                                                }
                                                else if (nestedNodesReader.Name == "id")
                                                {
                                                    name = nestedNodesReader.Value;
                                                }
                                                hasAttr2 = nestedNodesReader.MoveToNextAttribute();
                                            }
                                            // An entry needs both fdtId and id, and for a repeated
                                            // fdtId the first entry wins; example: fdtId=name
                                            // id=c1 followed by fdtId=name id=c9 keeps name mapped
                                            // to c1.
                                            if (name != null && fdtName != null && !documentVariablesMapping.ContainsKey(fdtName))
                                            {
                                                documentVariablesMapping.Add(fdtName, name);
                                            }
                                            // Reading from the last attribute moves to the node
                                            // after this FdtMapping element.
                                            nestedNodesReader.Read();
                                        }
                                        // Steps past the node that ended the mapping list,
                                        // normally the closing FdtDocumentVariables tag.
                                        nestedNodesReader.Read();
                                    }
                                    else
                                    {
                                        // Every other child, such as a run of Parameter elements
                                        // or a NestedTable, is parsed into parameterTableData;
                                        // _ReadParameterTable leaves the reader past what it
                                        // consumed.
                                        _ReadParameterTable(nestedNodesReader, parameterTableData);
                                    }
                                }
                                dataProvider.Read(); // move past the ParameterTable end tag
                            }
                            else if (dataProvider.Name == "TopologyTable")
                            {
                                // Only the driveImagePath attribute of a TopologyTable is used;
                                // the last one read wins, and the element's content is skipped.
                                bool hasAttr = dataProvider.MoveToFirstAttribute();
                                while (hasAttr)
                                {
                                    if (dataProvider.Name == "driveImagePath")
                                    {
                                        driveImagePath = dataProvider.Value;
                                    }
                                    hasAttr = dataProvider.MoveToNextAttribute();
                                }
                                dataProvider.MoveToElement();
                                dataProvider.Skip();
                            }
                            else
                            {
                                dataProvider.Skip();
                            }
                        }
                    }
                    // we need to add the Graphic reference
                    this._WriteGraphicReference(xmlWriter, driveImagePath);
                    // we need to transform ParameterTable into DocumentVariables
                    if (documentVariablesMapping.Count > 0)
                    {
                        _WriteParameterTable(xmlWriter, documentVariablesMapping, parameterTableData);
                    }                    
                }
            }
        }

        /// <summary>
        /// Write the Graphic reference.
        /// </summary>
        /// <param name="xmlWriter">The Xml writer.</param>
        /// <param name="strDriveBitmapPath">The drive bitmap path.</param>
        private void _WriteGraphicReference(XmlWriter xmlWriter, string strDriveBitmapPath)
        {
            // Nothing is written for a null or empty path; the descriptor attribute is placed in
            // the FDT datatypes namespace, so the writer reuses or chooses a prefix for it.
            if (!string.IsNullOrEmpty(strDriveBitmapPath))
            {
                xmlWriter.WriteStartElement("GraphicReference");
                xmlWriter.WriteAttributeString("title", "DTM Picture");
                xmlWriter.WriteAttributeString("descriptor", _NS_FDT_DATATYPES_SCHEMA, "DTM Picture Descriptor");
                xmlWriter.WriteAttributeString("path", strDriveBitmapPath);
                xmlWriter.WriteEndElement();
            }
        }
        #endregion

        /// <summary>
        /// Write the DTM Style of the schema if the plug in composing the document has implemented it 
        /// </summary>
        /// <param name="xmlWriter">The Xml writer.</param>
        /// <param name="dtmDataToPrint">The source Xml data.</param>
        private void _WriteDtmStyleForCompleteDocument(XmlWriter xmlWriter, string dtmDataToPrint)
        {
            // check that the dtm has implemented the print service
            if (!string.IsNullOrEmpty(dtmDataToPrint))
            {

                CommonTools.IO.FilesManager filesManager = this.filesManager;
                string buffer = dtmDataToPrint;
                bool checkBufferSchema = false, isSeamless = false, suppressError = true;
                // Parses the whole buffer with its own reader, separate from the passes in
                // WriteDocumentVariables and _WriteDtmSpecificData.
                XmlReader reader = Tools.Xml.Reading.CreateXmlReader(filesManager, buffer, checkBufferSchema, isSeamless, suppressError, Path.Combine(filesManager.DataFolderAbsolutePath, @".\data\Schemas\DtmFmk\Interface_DD_TL\DDTechnoInt\Services\Internal\App\GetDataToPrintRet.xsd"));
                bool exitLoops = false;
                while (reader.ReadToFollowing("DataToPrint"))
                {
                    XmlReader dataProvider = reader.ReadSubtree();
                    dataProvider.Read(); // Read the DataToPrint node.
                    while (dataProvider.Read())
                    {
                        // Name is the qualified name, so a stylesheet is recognised only when it
                        // uses the xsl prefix literally; WriteNode copies it with all its content
                        // into a new DTMStyleForCompleteDocument wrapper.
                        if (dataProvider.Name == "xsl:stylesheet")
                        {
                            xmlWriter.WriteStartElement("DTMStyleForCompleteDocument");
                            xmlWriter.WriteNode(dataProvider, false);
                            xmlWriter.WriteEndElement();
                            // Only the first stylesheet found in any DataToPrint element is
                            // copied; the flag carries the break out of the outer loop as well, so
                            // at most one wrapper is written.
                            exitLoops = true;
                            break;
                        }
                    }
                    if (exitLoops)
                    {
                        break;
                    }
                }
            }
        }

        /// <summary>
        /// Convert formatted data into fdt xml data.
        /// </summary>
        /// <param name="inputData">The input data.</param>
        /// <returns>Converted data.</returns>
        private string ToFdtDtmDocumentation(IList<string> inputData)
        {
            // Exactly three buffers are required: the document title, the version information
            // buffer and the data-to-print buffer.
            if (inputData.Count != 3)
            {
                throw new ArgumentException("Not enougth parameter to convert to the DtmDocumentation schema.");
            }

            KeyValuePair<string, string> nsAttribute = new KeyValuePair<string, string>(_NS_FDT_PREFIX, _NS_FDT_DATATYPES_SCHEMA);
            // The root gets two namespace pairs, the FDT datatypes one and a dtmInfo prefix bound
            // to the DTM information schema, both handed to StartBuffer together.
            KeyValuePair<string, string> nsAttribute2 = new KeyValuePair<string, string>("dtmInfo", "x-schema:DTMInformationSchema.xml");
            string dtmTitle = inputData[0];
            string dtmInfo = inputData[1];
            string dtmDataToPrint = inputData[2];

            StringBuilder Result = new StringBuilder();
            XmlWriter myXmlWriter = Shared.CommonTools.CreateXmlWriter(true, Result);

            KeyValuePair<string, string>[] nsAttributes = new[] { nsAttribute, nsAttribute2 };
            Shared.CommonTools.StartBuffer(myXmlWriter, "FDT", @"x-schema:DTMDocumentationSchema.xml", nsAttributes);

            // The title goes on the root element itself, so it must be written before any child
            // element starts.
            Shared.CommonTools.WriteMandatoryAttribute(dtmTitle, "title", myXmlWriter);

            // Throws when the info buffer has no VersionInformation; otherwise the DTM name it
            // returns becomes the name of the DocumentVariables element below.
            string dtmName = _WriteVersionInformation(myXmlWriter, dtmInfo);

            myXmlWriter.WriteStartElement("DocumentVariables");
            myXmlWriter.WriteAttributeString("name", _NS_FDT_DATATYPES_SCHEMA, dtmName);
            // WriteDocumentVariables fills this element; an empty dtmDataToPrint still leaves an
            // empty DocumentVariables element in the output.
            this.WriteDocumentVariables(myXmlWriter, dtmDataToPrint);
            myXmlWriter.WriteEndElement();

            // The output order is fixed: VersionInformation, DocumentVariables, the optional
            // stylesheet wrapper, then DTMSpecificXMLData, which is written even when it ends up
            // empty.
            this._WriteDtmStyleForCompleteDocument(myXmlWriter, dtmDataToPrint);

            myXmlWriter.WriteStartElement("DTMSpecificXMLData");
            // Copies the raw ParameterTable and TopologyTable elements, the same ones already
            // converted into DocumentVariables above.
            this._WriteDtmSpecificData(myXmlWriter, dtmDataToPrint);
            myXmlWriter.WriteEndElement();

            Shared.CommonTools.CloseBuffer(myXmlWriter);
            return Result.ToString();
        }

        /// <summary>
        /// Write the fdt version.
        /// </summary>
        /// <param name="outputWriter">The Xml writer.</param>
        /// <param name="fdtVersion">The fdt version.</param>
        private static void _WriteFdtVersion(XmlWriter outputWriter, string fdtVersion)
        {
            string[] versions = fdtVersion.Split('.');
            if (versions.Length != 4)
            {
                throw new XmlException("The fdtVersion must be in the \"1.2.3.4\" format.");
            }

            outputWriter.WriteStartElement("FDTVersion");
            outputWriter.WriteAttributeString("major", versions[0]);
            outputWriter.WriteAttributeString("minor", versions[1]);
            outputWriter.WriteAttributeString("release", versions[2]);
            outputWriter.WriteAttributeString("build", versions[3]);
            outputWriter.WriteEndElement();
        }
        /// <summary>
        /// Write the schema paths.
        /// </summary>
        /// <param name="outputWriter">The Xml writer.</param>
        private void _WriteSchemaPath(XmlWriter outputWriter)
        {
            // Lists each subdirectory of the Comm schema folder as one bus category; example: a
            // subfolder Bus1 gives busCategory Bus1 and a path equal to its full path plus a
            // trailing backslash.
            string busCategoryPath = Path.Combine(filesManager.DataFolderAbsolutePath, @"./Schemas/Interface_FDT_DTM/FdtDtmSpecification_xdr/Comm/");
            // A missing folder, or one without subdirectories, writes no DtmSchemaPaths element at
            // all rather than an empty one; entries follow the order Directory.GetDirectories
            // returns, which is not guaranteed to be sorted.
            if (Directory.Exists(busCategoryPath))
            {
                string[] subDirectories = Directory.GetDirectories(busCategoryPath);
                if (subDirectories != null && subDirectories.Length > 0)
                {
                    outputWriter.WriteStartElement("DtmSchemaPaths");
                    foreach (string directory in subDirectories)
                    {
                        outputWriter.WriteStartElement("DtmSchemaPath");
                        DirectoryInfo dirInfo = new DirectoryInfo(directory);
                        outputWriter.WriteAttributeString("busCategory", _NS_FDT_DATATYPES_SCHEMA, dirInfo.Name);
                        outputWriter.WriteAttributeString("path", _NS_FDT_DATATYPES_SCHEMA, dirInfo.FullName + @"\");
                        outputWriter.WriteEndElement();
                    }
                    outputWriter.WriteEndElement();
                }
            }
        }

        /// <summary>
        /// Writes the dtm version.
        /// </summary>
        /// <param name="outputWriter">The XML writer.</param>
        /// <param name="ps3SoftwareInfo">The PS software info.</param>
        /// <returns>DTM name.</returns>
        private static string _WriteVersionInformation(XmlWriter outputWriter, string ps3SoftwareInfo)
        {
            string name = string.Empty;
            // The using block disposes the reader on both the normal path and the throwing path.
            using (XmlReader reader = Shared.CommonTools.CreateXmlReader(ps3SoftwareInfo, true, true, true, new string[] { }))
            {
                // Only the first VersionInformation is used: it is rebuilt in the FDT datatypes
                // namespace with name and any of vendor, version, date and descriptor, and its
                // name attribute is returned, or null when absent.
                bool bFound = reader.ReadToFollowing("VersionInformation");
                if (bFound)
                {
                    outputWriter.WriteStartElement(_NS_FDT_PREFIX, "VersionInformation", _NS_FDT_DATATYPES_SCHEMA);
                    name = reader.GetAttribute("name");
                    Shared.CommonTools.CopyAnAttribute(reader, outputWriter, "name", "name");
                    Shared.CommonTools.CopyAnAttributeIfExists(reader, outputWriter, "vendor", "vendor");
                    Shared.CommonTools.CopyAnAttributeIfExists(reader, outputWriter, "version", "version");
                    Shared.CommonTools.CopyAnAttributeIfExists(reader, outputWriter, "date", "date");
                    Shared.CommonTools.CopyAnAttributeIfExists(reader, outputWriter, "descriptor", "descriptor");
                    outputWriter.WriteEndElement();
                }
                else
                {
                    throw new XmlException(@"Cannot find the 'VersionInformation' element.");
                }
            }
            return name;
        }

        /// <summary>
        /// Write the dtm device type.
        /// </summary>
        /// <param name="outputWriter">The XmlWriter.</param>
        /// <param name="deviceInfo">The dtm device info.</param>
        /// <param name="helpInfo">The dtm help info.</param>
        /// <param name="supportedDataVersion">The DTM supported data version.</param>
        /// <param name="supportedLanguages">The DTM supported data languages.</param>
        /// <param name="supportedProtocols">The DTM supported communication protocols.</param>
        /// <param name="edsFilePath">The DTM EDS file path.</param>
        private void WriteDtmDeviceType(XmlWriter outputWriter, string deviceInfo, string helpInfo, string supportedDataVersion, string supportedLanguages, string supportedProtocols, string edsFilePath)
        {
            // Each Populate call fills separate fields of the model, and all must run before
            // _GenerateDtmDeviceType, which reads classifications, protocols and languages without
            // null checks.
            DtmDeviceType deviceType = new DtmDeviceType();
            this.PopulateDtmDeviceTypeWithDeviceInfo(deviceType, deviceInfo);
            this.PopulateDtmDeviceTypeWithHelpInfo(deviceType, helpInfo);
            // Unlike WriteDtmDeviceParameters, this path reads the data version buffer, so the
            // written device type includes DataSetFormats.
            this.PopulateDtmDeviceTypeWithDataVersion(deviceType, supportedDataVersion);
            this.PopulateDtmDeviceTypeWithLanguages(deviceType, supportedLanguages);
            this.PopulateDtmDeviceTypeWithProtocols(deviceType, supportedProtocols);
            _GenerateDtmDeviceType(deviceType, outputWriter);
        }

        /// <summary>
        /// Writes the dtm device parameters.
        /// </summary>
        /// <param name="outputWriter">The XML writer.</param>
        /// <param name="deviceInfo">The persistence device info.</param>
        /// <param name="supportedLanguages">The supported languages.</param>
        /// <param name="supportedProtocols">The supported protocols.</param>
        /// <param name="helpInfo">The help info.</param>
        /// <param name="edsFilePath">The EDS file path.</param>
        /// <returns>Device tag.</returns>
        private string WriteDtmDeviceParameters(XmlWriter outputWriter, string deviceInfo, string supportedLanguages, string supportedProtocols, string helpInfo, string edsFilePath)
        {
            // Builds the same model as WriteDtmDeviceType except for the data version buffer, so
            // currentDataSet stays null and _WriteDtmDeviceTypeDataSetFormat writes nothing.
            DtmDeviceType deviceType = new DtmDeviceType();
            this.PopulateDtmDeviceTypeWithDeviceInfo(deviceType, deviceInfo);
            this.PopulateDtmDeviceTypeWithHelpInfo(deviceType, helpInfo);
            this.PopulateDtmDeviceTypeWithLanguages(deviceType, supportedLanguages);
            this.PopulateDtmDeviceTypeWithProtocols(deviceType, supportedProtocols);
            _GenerateDtmDeviceType(deviceType, outputWriter);
            // Returns the name attribute of the device info Version element, null when that
            // attribute is missing.
            return deviceType.versionInformation.name;
        }

        /// <summary>
        /// Writes the DTM device node.
        /// </summary>
        /// <param name="outputWriter">The Xml writer.</param>
        /// <param name="currentDeviceType">Current DTM device type.</param>
        private void WriteDtmDeviceNode(XmlWriter outputWriter, DtmDeviceType currentDeviceType)
        {
            // Writes one DtmDevice tagged with the DTM name, with read and write access both set
            // to 1, and one BusInformation per supported protocol in list order.
            outputWriter.WriteStartElement("DtmDevice");
            outputWriter.WriteAttributeString("tag", _NS_FDT_DATATYPES_SCHEMA, currentDeviceType.versionInformation.name);
            outputWriter.WriteAttributeString("readAccess", _NS_FDT_DATATYPES_SCHEMA, "1");
            outputWriter.WriteAttributeString("writeAccess", _NS_FDT_DATATYPES_SCHEMA, "1");
            foreach (string protocol in currentDeviceType.supportedProtocols)
            {
                outputWriter.WriteStartElement("BusInformation");
                outputWriter.WriteAttributeString("busCategory", _NS_FDT_DATATYPES_SCHEMA, protocol);
                outputWriter.WriteStartElement("UserDefinedBus");
                // Declaring the mb prefix on UserDefinedBus lets the next element, written with
                // the same namespace URI, take that prefix; every bus gets the same fixed address
                // element with slaveAddress 0.
                outputWriter.WriteAttributeString("xmlns", "mb", null, @"x-schema:FDTModbusAddressSchema.xml");
                outputWriter.WriteStartElement("ModbusSerial", @"x-schema:FDTModbusAddressSchema.xml");
                outputWriter.WriteAttributeString("slaveAddress", "0");
                outputWriter.WriteEndElement();
                outputWriter.WriteEndElement();
                outputWriter.WriteEndElement();
            }
            outputWriter.WriteEndElement();
        }

        /// <summary>
        /// Populates the DTM device type with device info.
        /// </summary>
        /// <param name="deviceType">A DTM device type that will content DTM info.</param>
        /// <param name="deviceInfo">The DTM device info.</param>
        private void PopulateDtmDeviceTypeWithDeviceInfo(DtmDeviceType deviceType, string deviceInfo)
        {
            CommonTools.IO.FilesManager filesManager = this.filesManager;
            string buffer = deviceInfo;
            bool checkBufferSchema = true, isSeamless = true, suppressError = true;
            // One forward-only reader serves every step, so the buffer must present
            // GetDeviceInfoRet, Version, Bitmaps, Icons and then an optional Classification in
            // that order; an element placed earlier than expected is passed over.
            XmlReader reader = Shared.CommonTools.CreateXmlReader(filesManager, buffer, checkBufferSchema, isSeamless, suppressError, Path.Combine(filesManager.DataFolderAbsolutePath, @"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/App/GetDeviceInfoRet.xsd"));

            // Read VersionInformation element [mandatory]
            Shared.CommonTools.ReadToMandatoryElement(reader, "GetDeviceInfoRet");
            Shared.CommonTools.ReadToMandatoryElement(reader, "Version");
            deviceType.versionInformation = new DtmDeviceType.VersionInformation();
            // A subtree reader over Version limits _ReadDtmInfoVersion to that element.
            _ReadDtmInfoVersion(reader.ReadSubtree(), deviceType.versionInformation);

            // Read Bitmaps element [mandatory]
            Shared.CommonTools.ReadToMandatoryElement(reader, "Bitmaps");
            // Bitmaps and Icons share _ReadDtmInfoAppIcon, which collects the child elements with
            // the given name from its container.
            deviceType.bitmaps = new List<DtmDeviceType.AppIcon>();
            _ReadDtmInfoAppIcon(reader.ReadSubtree(), deviceType.bitmaps, "Bitmap");

            Shared.CommonTools.ReadToMandatoryElement(reader, "Icons");
            deviceType.icons = new List<DtmDeviceType.AppIcon>();
            _ReadDtmInfoAppIcon(reader.ReadSubtree(), deviceType.icons, "Icon");

            // domainId and classifications get empty defaults first, so a buffer without
            // Classification still leaves both non-null for _GenerateDtmDeviceType.
            deviceType.domainId = string.Empty;
            deviceType.classifications = new List<string>();
            if (reader.ReadToFollowing("Classification"))
            {
                // domainId is a field, so it is passed by ref for _ReadClassification to
                // overwrite.
                _ReadClassification(reader.ReadSubtree(), ref deviceType.domainId, deviceType.classifications);
            }
        }

        /// <summary>
        /// Reads the version.
        /// </summary>
        /// <param name="inputReader">The source Xml reader.</param>
        /// <param name="versionInfo">Collection of versions.</param>
        private static void _ReadDtmInfoVersion(XmlReader inputReader, DtmDeviceType.VersionInformation versionInfo)
        {
            // A fresh subtree reader starts with NodeType None; reading until the first element
            // puts it on Version itself, and each missing attribute leaves its field null.
            while (inputReader.NodeType != XmlNodeType.Element)
            {
                inputReader.Read();
            }
            versionInfo.name = inputReader.GetAttribute("name");
            versionInfo.vendor = inputReader.GetAttribute("vendor");
            versionInfo.descriptor = inputReader.GetAttribute("descriptor");
            versionInfo.date = inputReader.GetAttribute("date");
            versionInfo.version = inputReader.GetAttribute("version");
        }
        /// <summary>
        /// Reads the icons or bitmap.
        /// </summary>
        /// <param name="reader">The source Xml reader.</param>
        /// <param name="appIcons">The target list of icons.</param>
        /// <param name="iconEltName">Name of the target icon element.</param>
        private static void _ReadDtmInfoAppIcon(XmlReader reader, List<DtmDeviceType.AppIcon> appIcons, string iconEltName)
        {
            // The initial Read puts the subtree reader on the container element, so the following
            // searches look only among its descendants.
            if (reader.NodeType == XmlNodeType.None)
            {
                reader.Read();
            }

            // Example: Icons holding Icon path a.ico state s1 and Icon path b.ico yields two
            // entries, the second with a null state.
            while (reader.ReadToFollowing(iconEltName))
            {
                DtmDeviceType.AppIcon icon = new DtmDeviceType.AppIcon();
                icon.path = reader.GetAttribute("path");
                icon.state = reader.GetAttribute("state");
                appIcons.Add(icon);
            }
        }
        /// <summary>
        /// Reads the classification.
        /// </summary>
        /// <param name="reader">The source Xml reader.</param>
        /// <param name="domainId">The target domain id.</param>
        /// <param name="classificationIds">The list of target classification ids.</param>
        private static void _ReadClassification(XmlReader reader, ref string domainId, List<string> classificationIds)
        {
            // Moves the fresh subtree reader onto the Classification element so its domainId can
            // be read; a missing attribute gives null.
            while (reader.NodeType != XmlNodeType.Element)
            {
                reader.Read();
            }
            domainId = reader.GetAttribute("domainId");
            reader.ReadToFollowing("ClassificationId");
            // ReadElementString returns the text of one ClassificationId and moves past its end
            // tag; collection continues only while the next node is another ClassificationId, and
            // does not start when none is found.
            while (reader.Name == "ClassificationId")
            {
                classificationIds.Add(reader.ReadElementString());
            }
        }


        /// <summary>
        /// Populates the DTM device type with help info.
        /// </summary>
        /// <param name="deviceType">A DTM device type that will content DTM info.</param>
        /// <param name="helpInfo">The dtm help info.</param>
        private void PopulateDtmDeviceTypeWithHelpInfo(DtmDeviceType deviceType, string helpInfo)
        {
            // Get document elements
            deviceType.helpFiles = new List<DtmDeviceType.HelpFile>();

            CommonTools.IO.FilesManager filesManager = this.filesManager;
            string buffer = helpInfo;
            bool checkBufferSchema = true, isSeamless = true, suppressError = true;
            XmlReader reader = Shared.CommonTools.CreateXmlReader(filesManager, buffer, checkBufferSchema, isSeamless, suppressError, Path.Combine(filesManager.DataFolderAbsolutePath, @"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/App/GetHelpInfoRet.xsd"));
            Shared.CommonTools.ReadToMandatoryElement(reader, "GetHelpInfoRet");
            // Each HelpDocument becomes one HelpFile, added to the list before its fields are
            // filled.
            while (reader.ReadToFollowing("HelpDocument"))
            {
                DtmDeviceType.HelpFile helpFile = new DtmDeviceType.HelpFile();
                deviceType.helpFiles.Add(helpFile);

                helpFile.label = reader.GetAttribute("label");
                helpFile.languageId = reader.GetAttribute("languageId");
                // Read link (Link element, File element)
                XmlReader treeReader = reader.ReadSubtree();
                // Inside the document a Link sets a URL and a File sets a file path; if both
                // appear the later one decides, and with neither, path stays null and isUrl false.
                while (treeReader.Read())
                {
                    if (treeReader.IsStartElement())
                    {
                        if (treeReader.Name == "Link")
                        {
                            helpFile.isUrl = true;
                            helpFile.path = treeReader.GetAttribute("url");
                        }
                        else if (treeReader.Name == "File")
                        {
                            helpFile.isUrl = false;
                            helpFile.path = treeReader.GetAttribute("path");
                        }
                    }
                }
                // Closing the subtree reader leaves the outer reader at the end of this
                // HelpDocument, so the next ReadToFollowing starts after it.
                treeReader.Close();
            }
            reader.Close();
        }

        /// <summary>
        /// Populates the DTM device type with data version.
        /// </summary>
        /// <param name="deviceType">A DTM device type that will content DTM info.</param>
        /// <param name="supportedDataVersion">The current supported data version.</param>
        private void PopulateDtmDeviceTypeWithDataVersion(DtmDeviceType deviceType, string supportedDataVersion)
        {
            deviceType.supportedDataset = new List<DtmDeviceType.SupportedDataSet>();
            // currentDataSet is always created here, which is what makes
            // _WriteDtmDeviceTypeDataSetFormat write DataSetFormats on this path.
            deviceType.currentDataSet = new DtmDeviceType.SupportedDataSet();

            CommonTools.IO.FilesManager filesManager = this.filesManager;
            string buffer = supportedDataVersion;
            bool checkBufferSchema = true, isSeamless = true, suppressError = true;
            XmlReader reader = Shared.CommonTools.CreateXmlReader(filesManager, buffer, checkBufferSchema, isSeamless, suppressError, Path.Combine(filesManager.DataFolderAbsolutePath, @"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/App/GetSupportedDataVersionRet.xsd"));
            Shared.CommonTools.ReadToMandatoryElement(reader, "GetSupportedDataVersionRet");
            // Current is mandatory and supplies the current data set; levelOfSupport is read only
            // for the Supported entries.
            Shared.CommonTools.ReadToMandatoryElement(reader, "Current");
            deviceType.currentDataSet.dataSetId = reader.GetAttribute("dataSetId");
            deviceType.currentDataSet.description = reader.GetAttribute("description");

            // Supported entries are collected in buffer order; with none, the list stays empty.
            while (reader.ReadToFollowing("Supported"))
            {
                DtmDeviceType.SupportedDataSet supportedDataSet = new DtmDeviceType.SupportedDataSet();
                supportedDataSet.dataSetId = reader.GetAttribute("dataSetId");
                supportedDataSet.description = reader.GetAttribute("description");
                supportedDataSet.levelOfSupport = reader.GetAttribute("levelOfSupport");

                deviceType.supportedDataset.Add(supportedDataSet);
            }

            // Drains the remaining nodes so the whole buffer passes through the reader before the
            // method returns.
            while (reader.Read())
            {
                // read to the end of the buffer
            }
        }

        /// <summary>
        /// Populates the DTM device type with languages.
        /// </summary>
        /// <param name="deviceType">A DTM device type that will content DTM info.</param>
        /// <param name="supportedLanguages">The collection of supported languages.</param>
        private void PopulateDtmDeviceTypeWithLanguages(DtmDeviceType deviceType, string supportedLanguages)
        {
            deviceType.supportedLanguages = new List<string>();

            CommonTools.IO.FilesManager filesManager = this.filesManager;
            string buffer = supportedLanguages;
            bool checkBufferSchema = true, isSeamless = true, suppressError = true;
            XmlReader reader = Shared.CommonTools.CreateXmlReader(filesManager, buffer, checkBufferSchema, isSeamless, suppressError, Path.Combine(filesManager.DataFolderAbsolutePath, @"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/App/GetSupportedLanguagesRet.xsd"));
            Shared.CommonTools.ReadToMandatoryElement(reader, "GetSupportedLanguagesRet");
            // Each LanguageId contributes its id attribute, null if missing; an empty result later
            // makes _WriteDtmDeviceTypeSupportedLanguages throw.
            while (reader.ReadToFollowing("LanguageId")) // no enumerate because no child
            {
                string language = reader.GetAttribute("id");
                deviceType.supportedLanguages.Add(language);
            }
        }

        /// <summary>
        /// Populates the DTM device type with protocols.
        /// </summary>
        /// <param name="deviceType">A DTM device type that will content DTM info.</param>
        /// <param name="supportedProtocols">The collection of supported protocols.</param>
        private void PopulateDtmDeviceTypeWithProtocols(DtmDeviceType deviceType, string supportedProtocols)
        {
            deviceType.supportedProtocols = new List<string>();

            CommonTools.IO.FilesManager filesManager = this.filesManager;
            string buffer = supportedProtocols;
            bool checkBufferSchema = true, isSeamless = true, suppressError = true;
            XmlReader reader = Shared.CommonTools.CreateXmlReader(filesManager, buffer, checkBufferSchema, isSeamless, suppressError, Path.Combine(filesManager.DataFolderAbsolutePath, @"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/App/GetSupportedProtocolsRet.xsd"));
            Shared.CommonTools.ReadToMandatoryElement(reader, "GetSupportedProtocolsRet");
            // Each SupportedProtocol's id is added in buffer order; these ids become the bus
            // categories written later.
            bool next = reader.ReadToFollowing("SupportedProtocol");
            while (next)
            {
                string protocol = reader.GetAttribute("id");
                deviceType.supportedProtocols.Add(protocol);
                next = reader.ReadToFollowing("SupportedProtocol");
            }
        }

        /// <summary>
        /// Reads EDSFilePath from the first EDSProviderServiceConfig element in edsFile, parsed
        /// with the same reader overload used for the version information buffer; without that
        /// element, EDSFilePath keeps its previous value.
        /// </summary>
        private void PopulateDtmDeviceTypeWithEDSPath(DtmDeviceType deviceType, string edsFile)
        {
            XmlReader reader = Shared.CommonTools.CreateXmlReader(edsFile, true, true, true, new string[] { });
            bool bFound = reader.ReadToFollowing("EDSProviderServiceConfig");
            if (bFound)
            {
                string strEDSFileFullPath = reader.GetAttribute("EDSFilePath");
                deviceType.EDSFilePath = strEDSFileFullPath;
            }
        }

        /// <summary>
        /// Generates the DTM device type.
        /// </summary>
        /// <param name="deviceType">Type of the device.</param>
        /// <param name="writer">The XML writer.</param>
        private static void _GenerateDtmDeviceType(DtmDeviceType deviceType, XmlWriter writer)
        {
            // Writes the whole model as one DtmDeviceType element in the FDT datatypes namespace,
            // with children in the order of the calls below.
            writer.WriteStartElement(_NS_FDT_PREFIX, "DtmDeviceType", _NS_FDT_DATATYPES_SCHEMA);

            writer.WriteAttributeString("deviceTypeInformation", "#GALRIVAN\n Topology_Support\t= true");
            // Only the first classification id is written, and only when it is non-empty;
            // classifications must not be null at this point.
            if (deviceType.classifications.Count > 0 && !string.IsNullOrEmpty(deviceType.classifications[0]))
            {
                writer.WriteAttributeString("classificationId", deviceType.classifications[0]);
            }
            _WriteDtmDeviceTypeVersion(deviceType, writer);
            _WriteDtmDeviceTypeSupportedLanguages(deviceType, writer);
            _WriteDtmDeviceTypeBusCategories(deviceType, writer);
            _WriteDtmDeviceTypeIcon(deviceType, writer);
            _WriteDtmDeviceTypeDocuments(deviceType, writer);
            _WriteDtmDeviceTypeDeviceBitmap(deviceType, writer);
            _WriteDtmDeviceTypeDeviceClassificationId(deviceType, writer);
            _WriteDtmDeviceTypeDataSetFormat(deviceType, writer);

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes the device type version.
        /// </summary>
        /// <param name="deviceType">The target device type.</param>
        /// <param name="writer">The xml writer.</param>
        private static void _WriteDtmDeviceTypeVersion(DtmDeviceType deviceType, XmlWriter writer)
        {
            writer.WriteStartElement(_NS_FDT_PREFIX, "VersionInformation", _NS_FDT_DATATYPES_SCHEMA);
            // name goes through the mandatory helper, and the other four go through the helper
            // that checks its source for null.
            Shared.CommonTools.WriteMandatoryAttribute(deviceType.versionInformation.name, "name", writer);
            Shared.CommonTools.WriteAttributeIfSourceNotNull(deviceType.versionInformation.vendor, "vendor", writer);
            Shared.CommonTools.WriteAttributeIfSourceNotNull(deviceType.versionInformation.version, "version", writer);
            Shared.CommonTools.WriteAttributeIfSourceNotNull(deviceType.versionInformation.date, "date", writer);
            Shared.CommonTools.WriteAttributeIfSourceNotNull(deviceType.versionInformation.descriptor, "descriptor", writer);
            writer.WriteEndElement();
        }
        /// <summary>
        /// Writes the supported languages of a device type.
        /// </summary>
        /// <param name="deviceType">The target device type.</param>
        /// <param name="writer">The xml writer.</param>
        private static void _WriteDtmDeviceTypeSupportedLanguages(DtmDeviceType deviceType, XmlWriter writer)
        {
            // The language check runs before the writer check, so an empty list throws even when
            // writer is also null; nothing is written in either case.
            if (deviceType.supportedLanguages == null || deviceType.supportedLanguages.Count == 0)
            {
                throw new ArgumentNullException("The device type must at least contain one supported language.");
            }

            if (writer == null)
            {
                throw new ArgumentNullException("The 'writer' attribute cannot be null.");
            }
            else
            {
                writer.WriteStartElement(_NS_FDT_PREFIX, "SupportedLanguages", _NS_FDT_DATATYPES_SCHEMA);
                foreach (string language in deviceType.supportedLanguages)
                {
                    writer.WriteStartElement(_NS_FDT_PREFIX, "LanguageId", _NS_FDT_DATATYPES_SCHEMA);
                    writer.WriteAttributeString("languageId", language);
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes the bus categories of a device type.
        /// </summary>
        /// <param name="deviceType">The target device type.</param>
        /// <param name="writer">The xml writer.</param>
        private static void _WriteDtmDeviceTypeBusCategories(DtmDeviceType deviceType, XmlWriter writer)
        {
            // With no protocols the BusCategories element is left out; each listed category is
            // marked with communicationType required.
            if (deviceType.supportedProtocols.Count != 0)
            {
                writer.WriteStartElement(_NS_FDT_PREFIX, "BusCategories", _NS_FDT_DATATYPES_SCHEMA);
                foreach (string busCategory in deviceType.supportedProtocols)
                {
                    writer.WriteStartElement(_NS_FDT_PREFIX, "BusCategory", _NS_FDT_DATATYPES_SCHEMA);
                    writer.WriteAttributeString("busCategory", busCategory);
                    writer.WriteStartElement(_NS_FDT_PREFIX, "CommunicationTypeEntry", _NS_FDT_DATATYPES_SCHEMA);
                    string commType = "required";
                    writer.WriteAttributeString("communicationType", commType);
                    writer.WriteEndElement();
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }
        /// <summary>
        /// Writes the icon of a device type.
        /// </summary>
        /// <param name="deviceType">The target device type.</param>
        /// <param name="writer">The xml writer.</param>
        private static void _WriteDtmDeviceTypeIcon(DtmDeviceType deviceType, XmlWriter writer)
        {
            List<DtmDeviceType.AppIcon> icons = deviceType.icons;
            if (icons != null)
            {
                foreach (DtmDeviceType.AppIcon icon in icons)
                {
                    writer.WriteStartElement(_NS_FDT_PREFIX, "DeviceIcon", _NS_FDT_DATATYPES_SCHEMA);
                    // The icon state goes through the null-checking helper, while path is
                    // mandatory.
                    Shared.CommonTools.WriteAttributeIfSourceNotNull(icon.state, "deviceGraphicState", writer);
                    Shared.CommonTools.WriteMandatoryAttribute(icon.path, "path", writer);
                    writer.WriteEndElement();
                }
            }
        }
        /// <summary>
        /// Writes the documents of a device type.
        /// </summary>
        /// <param name="deviceType">The target device type.</param>
        /// <param name="writer">The xml writer.</param>
        private static void _WriteDtmDeviceTypeDocuments(DtmDeviceType deviceType, XmlWriter writer)
        {
            List<DtmDeviceType.HelpFile> helpFiles = deviceType.helpFiles;
            // Every help file is classified as help; isUrl chooses between a DocumentUrl and a
            // DocumentFile child, and a HelpFile with no Link or File falls into the DocumentFile
            // branch with a null path.
            if ((helpFiles != null) && (helpFiles.Count != 0))
            {
                writer.WriteStartElement(_NS_FDT_PREFIX, "DtmDocuments", _NS_FDT_DATATYPES_SCHEMA);
                foreach (DtmDeviceType.HelpFile helpFile in helpFiles)
                {
                    writer.WriteStartElement(_NS_FDT_PREFIX, "DtmDocument", _NS_FDT_DATATYPES_SCHEMA);
                    writer.WriteAttributeString("documentClassification", "help");
                    writer.WriteAttributeString("label", helpFile.label);
                    writer.WriteAttributeString("documentLanguageId", helpFile.languageId);
                    if (helpFile.isUrl)
                    {
                        writer.WriteStartElement(_NS_FDT_PREFIX, "DocumentUrl", _NS_FDT_DATATYPES_SCHEMA);
                        writer.WriteAttributeString("url", helpFile.path);
                        writer.WriteEndElement();
                    }
                    else
                    {
                        writer.WriteStartElement(_NS_FDT_PREFIX, "DocumentFile", _NS_FDT_DATATYPES_SCHEMA);
                        writer.WriteAttributeString("file", helpFile.path);
                        writer.WriteEndElement();
                    }
                    writer.WriteEndElement();
                }
                writer.WriteEndElement();
            }
        }

        /// <summary>
        /// Writes the DTM device bitmap.
        /// </summary>
        /// <param name="deviceType">The DTM device type.</param>
        /// <param name="writer">The XML writer.</param>
        private static void _WriteDtmDeviceTypeDeviceBitmap(DtmDeviceType deviceType, XmlWriter writer)
        {
            List<DtmDeviceType.AppIcon> bitmaps = deviceType.bitmaps;
            if (bitmaps != null)
            {
                foreach (DtmDeviceType.AppIcon bitmap in bitmaps)
                {
                    writer.WriteStartElement(_NS_FDT_PREFIX, "DeviceBitmap", _NS_FDT_DATATYPES_SCHEMA);
                    // Unlike icons, bitmaps pass both state and path to the mandatory helper.
                    Shared.CommonTools.WriteMandatoryAttribute(bitmap.state, "deviceGraphicState", writer);
                    Shared.CommonTools.WriteMandatoryAttribute(bitmap.path, "path", writer);
                    writer.WriteEndElement();
                }
            }
        }
        /// <summary>
        /// Writes the device classification id of a device type.
        /// </summary>
        /// <param name="deviceType">The target device type.</param>
        /// <param name="writer">The xml writer.</param>
        private static void _WriteDtmDeviceTypeDeviceClassificationId(DtmDeviceType deviceType, XmlWriter writer)
        {
        }
        /// <summary>
        /// Writes the data set format of a device type.
        /// </summary>
        /// <param name="deviceType">The target device type.</param>
        /// <param name="writer">The xml writer.</param>
        private static void _WriteDtmDeviceTypeDataSetFormat(DtmDeviceType deviceType, XmlWriter writer)
        {
            DtmDeviceType.SupportedDataSet currentDataSet = deviceType.currentDataSet;
            List<DtmDeviceType.SupportedDataSet> supportedDataSets = deviceType.supportedDataset;
            // currentDataSet is non-null only after PopulateDtmDeviceTypeWithDataVersion, so the
            // DtmInfo path writes DataSetFormats and the device-parameter path does not; the
            // model's dataSetId is written under the attribute name dataSetID.
            if (currentDataSet != null)
            {
                writer.WriteStartElement(_NS_FDT_PREFIX, "DataSetFormats", _NS_FDT_DATATYPES_SCHEMA);
                writer.WriteStartElement(_NS_FDT_PREFIX, "Current", _NS_FDT_DATATYPES_SCHEMA);
                writer.WriteAttributeString("dataSetID", currentDataSet.dataSetId);
                // A null or empty description is left out rather than written as an empty
                // attribute.
                if ((currentDataSet.description != null) && (currentDataSet.description.Length != 0))
                {
                    writer.WriteAttributeString("description", currentDataSet.description);
                }
                writer.WriteEndElement();
                if (supportedDataSets != null)
                {
                    foreach (DtmDeviceType.SupportedDataSet dataset in supportedDataSets)
                    {
                        writer.WriteStartElement(_NS_FDT_PREFIX, "Supported", _NS_FDT_DATATYPES_SCHEMA);
                        writer.WriteAttributeString("dataSetID", dataset.dataSetId);
                        if ((dataset.description != null) && (dataset.description.Length != 0))
                        {
                            writer.WriteAttributeString("description", dataset.description);
                        }
                        // levelOfSupport is written for every Supported entry, without the
                        // emptiness check applied to description.
                        writer.WriteAttributeString("levelOfSupport", dataset.levelOfSupport);
                        writer.WriteEndElement();
                    }
                }
                writer.WriteEndElement();
            }
        }
        #region Internal classes

        /// <summary>
        /// Class containing <see cref="DtmDeviceType"/>.
        /// </summary>
        private class DtmDeviceType
        {
            /// <summary>
            /// Version information
            /// </summary>
            public VersionInformation versionInformation;
            /// <summary>
            /// The supported languages.
            /// </summary>
            public List<string> supportedLanguages;
            /// <summary>
            /// The supported protocols.
            /// </summary>
            public List<string> supportedProtocols;
            /// <summary>
            /// The icons.
            /// </summary>
            public List<AppIcon> icons;
            /// <summary>
            /// The help files.
            /// </summary>
            public List<HelpFile> helpFiles;
            /// <summary>
            /// The bitmaps.
            /// </summary>
            public List<AppIcon> bitmaps;
            /// <summary>
            /// Domain id
            /// </summary>
            public string domainId;
            /// <summary>
            /// Classifications.
            /// </summary>
            public List<string> classifications;
            /// <summary>
            /// Current dataset.
            /// </summary>
            public SupportedDataSet currentDataSet;
            /// <summary>
            /// Supported dataset.
            /// </summary>
            public List<SupportedDataSet> supportedDataset;
            /// <summary>
            /// Gets or sets the EDS file path.
            /// </summary>
            /// <value>The EDS file path.</value>
            public string EDSFilePath { get; set; }

            /// <summary>
            /// Class containing <see cref="VersionInformation"/>.
            /// </summary>
            public class VersionInformation
            {
                /// <summary>
                /// Name of the DTM.
                /// </summary>
                public string name;
                /// <summary>
                /// Device vendor.
                /// </summary>
                public string vendor;
                /// <summary>
                ///  Device version.
                /// </summary>
                public string version;
                /// <summary>
                /// Device date.
                /// </summary>
                public string date;
                /// <summary>
                /// Device description.
                /// </summary>
                public string descriptor;
            }
            /// <summary>
            /// Class containing <see cref="AppIcon"/>.
            /// </summary>
            public class AppIcon
            {
                /// <summary>
                /// The icon path.
                /// </summary>
                public string path;
                /// <summary>
                /// The icon state.
                /// </summary>
                public string state;
            }
            /// <summary>
            /// Class containing <see cref="HelpFile"/>.
            /// </summary>
            public class HelpFile
            {
                /// <summary>
                /// The help file label.
                /// </summary>
                public string label;
                /// <summary>
                /// The help file path.
                /// </summary>
                public string path;
                /// <summary>
                /// Is the path an URL.
                /// </summary>
                public bool isUrl;
                /// <summary>
                /// Language ID.
                /// </summary>
                public string languageId;
            }
            /// <summary>
            /// Class containing <see cref="SupportedDataSet"/>.
            /// </summary>
            public class SupportedDataSet
            {
                /// <summary>
                /// The dataset id.
                /// </summary>
                public string dataSetId;
                /// <summary>
                /// The dataset description.
                /// </summary>
                public string description;
                /// <summary>
                /// The dataset level of support.
                /// </summary>
                public string levelOfSupport;
            }
        }

        #endregion
    }
}
