/*
 * Converts the XML documents of the function and screen services between the PS3-side format and
 * the FDT format, one converter per FunctionsFormatId. The constructor registers each converter in
 * one of two tables inherited from FdtDtmDataConvertor. Each converter takes a list of strings,
 * usually checks that it holds exactly one document, walks it with an XmlReader and writes a new
 * document into a StringBuilder through an XmlWriter. The PS3-side readers are built with an .xsd
 * path under the data folder of filesManager; the FDT-side ones are built straight from the input
 * string. The function-list conversion recurses through nested Functions and StandardFunctions
 * elements, turning each element into its FDT counterpart.
 */
using System.Collections.Generic;
using System.IO;
using System.Text;
using System.Xml;
using CommonTools.IO;
using TechnologicalKernel.Shared;
using Tools.Xml;

namespace TechnologicalKernel.Functions
{
    internal class FunctionsDataConvertor:FdtDtmDataConvertor
    {
    
        /// <summary>
        /// Prefixes used when namespaces are declared on output documents; NS_FDT_PREFIX is also
        /// prepended to application ids by ConvertApplicationId.
        /// </summary>
        private const string NS_FDT_PREFIX = "fdt";
        private const string NS_FUNCTION_PREFIX = "func";
        private const string NS_APPLICATION_ID_PREFIX = "appId";
        private const string NS_OPERATION_PHASE_PREFIX = "ops";
	
        /// <summary>
        /// The namespace URIs bound to the func, appId and ops prefixes; attribute writes that pass
        /// these URIs rely on the prefix already being bound in the output.
        /// </summary>
        private const string NS_FUNCTION_NAMESPACE = "x-schema:DTMFunctionsSchema.xml";
	
        private const string APP_ID_PREFIX = "appId";
        private const string NS_APPLICATION_ID_NAMESPACE = "x-schema:FDTApplicationIdSchema.xml";

        private const string NS_OPERATION_PHASE_NAMESPACE = "x-schema:FDTOperationPhaseSchema.xml";
	
        public FunctionsDataConvertor(FilesManager filesManager,string systemTag) :base(filesManager,systemTag)
        {
            // PS3 to FDT direction: the three screen-opening arguments and the function list
            // returned by GetFunctions. With the seven FDT-side entries below, each of the eleven
            // FunctionsFormatId values is registered exactly once.
            ps3FormatsToDelegates.Add(FunctionsFormatId.OpenScreenInModalWindowArgs, FromPS3ToFdtOpenModal);
            ps3FormatsToDelegates.Add(FunctionsFormatId.OpenScreenInEmbbeddedWindowArgs, FromPS3ToFdtOpenEmb);
            ps3FormatsToDelegates.Add(FunctionsFormatId.OpenScreenMessageInModalWindowArgs, FromPS3ToFdtOpenMessageBox);
            ps3FormatsToDelegates.Add(FunctionsFormatId.GetFunctionsRet, FromPS3ToFdtFunction);
            // FDT to PS3 direction: these converters read FDT documents or plain strings and build
            // the PS3 argument or return documents.
            fdtFormatsToDelegates.Add(FunctionsFormatId.SetSystemGuiLabelArgs, FromFdtDtmSystemGUILabel);
            fdtFormatsToDelegates.Add(FunctionsFormatId.OpenScreenInEmbbeddedWindowRet, FromFdtOpenEmbRet);
            fdtFormatsToDelegates.Add(FunctionsFormatId.OpenScreenInModalWindowRet, FromFdtOpenWinRet);
            fdtFormatsToDelegates.Add(FunctionsFormatId.OpenScreenMessageInModalWindowRet, FromFdtToPS3OpenMessageBoxRet);
            fdtFormatsToDelegates.Add(FunctionsFormatId.InvokeFunctionRequestArgs, FromFdtInvokeFunction);
            fdtFormatsToDelegates.Add(FunctionsFormatId.GetFunctionsArgs, FromFdtGetFunctionsArg);
            fdtFormatsToDelegates.Add(FunctionsFormatId.EnablePrivateDialogArgs, FromFdtPrivateDialogEnabledArg);
        }

        /// <summary>
        /// Converts the function appId by prefixing it with the "fdt" string.
        /// </summary>
        private string ConvertApplicationId(string appId)
        {
            // Plain concatenation: an appId of "X" becomes "fdtX"; a null appId gives just "fdt".
            return NS_FDT_PREFIX + appId;
        }
        
        private static void AddAppIdNode(XmlWriter writer,string appIdValue)
        {
            // Starts a child element, so the caller must have written all attributes of the
            // enclosing element before calling this.
            writer.WriteStartElement(NS_APPLICATION_ID_PREFIX,"ApplicationId", NS_APPLICATION_ID_NAMESPACE);
            writer.WriteAttributeString("applicationId", appIdValue);
            writer.WriteEndElement();
        }

        #region Conversion of OpenScreenMessageArgs
        
        /// <summary>
        /// Converts the OpenScreenInModalWindowArgs to the FDT function call format
        /// </summary>
        private string FromPS3ToFdtOpenModal(IList<string> inputData)
        {
            string fdtRequest = null;
            // Exactly one document is expected. If _ThrowError returns, fdtRequest stays null and
            // null is returned.
            if (inputData.Count != 1)
            {
                CoreManager._ThrowError(2, "Wrong inputData for the conversion of OpenScreenInModalWindowArgs.");
            }
            else
            {
                // false selects the modal schema and the OpenScreenInModalWindowArgs element in
                // GetFdtOpenScreenRequest.
                fdtRequest = GetFdtOpenScreenRequest(inputData[0],false);
            }
            return fdtRequest;
        }
        
        /// <summary>
        /// Converts the OpenScreenInEmbbeddedWindowArgs to the FDT function call format
        /// </summary>
        private string FromPS3ToFdtOpenEmb(IList<string> inputData)
        {
            string fdtRequest = null;
            if (inputData.Count != 1)
            {
                CoreManager._ThrowError(2, "Wrong inputData for the conversion of OpenScreenInModalWindowArgs.");
            }
            else
            {
                // true selects the embedded-window schema and element name.
                fdtRequest = GetFdtOpenScreenRequest(inputData[0],true);
            }
            return fdtRequest;
        }

        /// <summary>
        /// Converts the OpenScreenMessageInModalWindowArgs to the FDT user message format.
        /// </summary>
        /// <returns></returns>
        private string FromPS3ToFdtOpenMessageBox(IList<string> inputData)
        {
            // Same one-document check as the other converters; the message box takes its own
            // converter because it produces an FDTUserMessage rather than an FDTFunctionCall.
            string fdtRequest = null;
            if (inputData.Count != 1)
            {
                CoreManager._ThrowError(2, "Wrong inputData for the conversion of OpenScreenMessageArgs.");
            }
            else
            {
                fdtRequest = GetFdtOpenScreenMessageRequest(inputData[0]);
            }
            return fdtRequest;
        }
        
        private string GetFdtOpenScreenRequest(string ps3OpenScreenrequest,bool isEmbedded)
        {
            string fdtRequest = null;
            #region Reader

            XmlReader reader;
            string eltName;
            // The schema path and the element name to look for are chosen together, so the reader
            // and the later ReadToFollowing agree on which argument format is read.
            if(isEmbedded)
            {
                reader = Shared.CommonTools.CreateXmlReader(filesManager,
                                                             ps3OpenScreenrequest,
                                                             true,
                                                             true,
                                                             true,
                                                             Path.Combine(filesManager.DataFolderAbsolutePath,
                                                                          @"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/External/HMI/OpenScreenInEmbbeddedWindowArgs.xsd"));
                eltName = @"OpenScreenInEmbbeddedWindowArgs";
            }
            else
            {
                reader = Shared.CommonTools.CreateXmlReader(filesManager,
                                                             ps3OpenScreenrequest,
                                                             true,
                                                             true,
                                                             true,
                                                             Path.Combine(filesManager.DataFolderAbsolutePath,
                                                                          @"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/External/HMI/OpenScreenInModalWindowArgs.xsd"));
                eltName = @"OpenScreenInModalWindowArgs";
            }
           

            #endregion

            #region Writer
            var sb = new StringBuilder();
            XmlWriter writer = Shared.CommonTools.CreateXmlWriter(true, sb);

            // The func, appId and ops prefixes are declared on the output root so the namespaced
            // attributes and the ApplicationId child below are written with those prefixes.
            Dictionary<string, string> namespaces = new Dictionary<string, string>();
            namespaces.Add(NS_FUNCTION_PREFIX, NS_FUNCTION_NAMESPACE);
            namespaces.Add(NS_APPLICATION_ID_PREFIX, NS_APPLICATION_ID_NAMESPACE);
            namespaces.Add(NS_OPERATION_PHASE_PREFIX, NS_OPERATION_PHASE_NAMESPACE);
            writer.StartBuffer("FDT", "x-schema:DTMFunctionCallSchema.xml", namespaces);

            writer.WriteStartElement("FDTFunctionCall");

            #region Insertion of OpenScreenMessage node
            // Skips ahead to the argument element so the following GetAttribute calls read its
            // attributes.
            reader.ReadToFollowing(eltName);
            string functionIdVal = reader.GetAttribute("functionId");// mandatory

            // Passing the namespace URI rather than a prefix lets the writer use the func prefix
            // declared above.
            writer.WriteAttributeString("functionId", NS_FUNCTION_NAMESPACE, functionIdVal);

            //operation phase -- optional
            string operationPhaseVal = reader.GetAttribute("operationPhase");
            // operationPhase is written only when the input has it; an absent attribute reads as
            // null.
            if (operationPhaseVal != null)
            {
                writer.WriteAttributeString("operationPhase", NS_OPERATION_PHASE_NAMESPACE, operationPhaseVal);
            }
            //applicationId
            bool appIdAttrExists = reader.MoveToAttribute("applicationId");
            // Written after both attributes because it opens a child element; for
            // applicationId="Foo" the output gets <appId:ApplicationId applicationId="fdtFoo"/>
            // inside FDTFunctionCall.
            if (appIdAttrExists)
            {
                //New node
                AddAppIdNode(writer, ConvertApplicationId(reader.Value));
                // Returns the reader from the attribute node to its element.
                reader.MoveToElement();
            }
            #endregion
            writer.WriteEndElement();

            #region OutputReaderManagement

            reader.Close();

            #endregion
            Shared.CommonTools.CloseBuffer(writer);

            #region OutputWriterManagement

            writer.Close();
            // The buffer is read only after Close, which flushes any output still held by the
            // writer.
            fdtRequest = sb.ToString();
            #endregion

            #endregion

            return fdtRequest;
        }

        /// <summary>
        /// Return FdtOpenScreenMessageRequest.
        /// </summary>
        /// <returns></returns>
        private string GetFdtOpenScreenMessageRequest(string ps3OpenScreenMessage)
        {
            string fdtRequest = null;
            #region Reader

            XmlReader reader = Shared.CommonTools.CreateXmlReader(filesManager,
                                                             ps3OpenScreenMessage,
                                                             true,
                                                             true,
                                                             true, Path.Combine(filesManager.DataFolderAbsolutePath,
                                                                                @"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/External/HMI/OpenScreenMessageInModalWindowArgs.xsd"));
            string eltName = @"OpenScreenMessageInModalWindowArgs";
            #endregion

            #region Writer
            var sb = new StringBuilder();
            XmlWriter writer = Shared.CommonTools.CreateXmlWriter(true, sb);
            // Only the fdt prefix is declared here; the TextLine attributes below depend on it.
            KeyValuePair<string, string> fdtns = new KeyValuePair<string, string>(NS_FDT_PREFIX, _NS_FDT_DATATYPES_SCHEMA);
            writer.StartBuffer("FDT", "x-schema:FDTUserMessageSchema.xml", fdtns);
            writer.WriteStartElement("FDTUserMessage");

            #region Insertion of OpenScreenMessage node
            reader.ReadToFollowing(eltName);

            //MessageType
            string iconType = reader.GetAttribute("iconType");
            // The output value is built by concatenation: an iconType of "Error" gives messageType
            // "messageError".
            writer.WriteAttributeString("messageType", "message" + iconType);
            //messageButtons
            string buttons = reader.GetAttribute("buttonsList");
            // Same pattern: a buttonsList of "OkCancel" gives "buttonsOkCancel", and defaultButton
            // below is prefixed with "button".
            writer.WriteAttributeString("messageButtons", "buttons" + buttons);
            //messageDefault
            string buttonDefault = reader.GetAttribute("defaultButton");
            writer.WriteAttributeString("messageDefault", "button" + buttonDefault);
            //title -- optional
            string titleVal = reader.GetAttribute("title");
            // Written whether or not the input had a title.
            writer.WriteAttributeString("title", titleVal);

            //TextLine
            while (reader.ReadToFollowing("TextLine"))
            {
                writer.WriteStartElement("TextLine");
                string line = reader.GetAttribute("value");
                // With a null namespace the writer resolves the fdt prefix from the declaration
                // made by StartBuffer.
                writer.WriteAttributeString("fdt", "string", null, line);
                writer.WriteEndElement();
            }
            #endregion

            writer.WriteEndElement();
            #region Close readers/writers
            reader.Close();

            Shared.CommonTools.CloseBuffer(writer);
            writer.Close();

            fdtRequest = sb.ToString();
            #endregion

            #endregion

            return fdtRequest;
        }
        #endregion

        #region Conversion of SystemGUILAbelArgs
        /// <summary>
        /// Convert SystemGUILAbel from standard FDT to FDTDTM
        /// </summary>
        private static string FromFdtDtmSystemGUILabel(IList<string> inputData)
        {
            // Reads an FDT SystemGuiLabel document and writes a PS3 SetSystemGuiLabelArgs element
            // carrying the label; no root buffer or namespaces are used on the output.
            string ps3FormatFunctions = null;
            if (inputData.Count != 1)
            {
                CoreManager._ThrowError(2, "The inputData must only contain the SystemGUILabel.");
            }
            else
            {
                var sb = new StringBuilder();

                // Writer
                XmlWriter writer = Shared.CommonTools.CreateXmlWriter(true, sb);
                writer.WriteStartElement("SetSystemGuiLabelArgs");

                //Reader
                XmlReader reader = inputData[0].CreateXmlReader(true, true, true);
                reader.ReadToFollowing("SystemGuiLabel");
                // The attribute is looked up in the FDT datatypes namespace, so an unqualified
                // systemGuiLabel attribute would not match and label would be null.
                string label = reader.GetAttribute("systemGuiLabel", _NS_FDT_DATATYPES_SCHEMA);

                // Close readers and writers
                reader.Close();
                // Closing the reader first is harmless here because label is already held as a
                // string.
                writer.WriteAttributeString("label", label);
                writer.WriteEndElement();
                writer.Close();
                ps3FormatFunctions = sb.ToString();
            }
            return ps3FormatFunctions;
        }
        #endregion

        #region Conversion of GetFunctionsRet

        /// <summary>
        /// Converts the functions given as an argument to the FDT format.
        /// </summary>
        private string FromPS3ToFdtFunction(IList<string> inputData)
        {
            // The fdt and appId namespaces are declared on the output root because the recursive
            // writers emit fdt-qualified name attributes and appId:ApplicationId elements.
            var fdtns = new KeyValuePair<string,string>(NS_FDT_PREFIX,_NS_FDT_DATATYPES_SCHEMA);
            var appIdns = new KeyValuePair<string, string>(NS_APPLICATION_ID_PREFIX,NS_APPLICATION_ID_NAMESPACE);

            string retValue = null;

            if (inputData.Count != 1)
            {
                CoreManager._ThrowError(2, "The inputData must contain one argument : the functions in the ps3 format.");
            }
            else
            {

                XmlReader reader = Shared.CommonTools.CreateXmlReader(filesManager, inputData[0], true, true, true,Path.Combine(filesManager.DataFolderAbsolutePath,@"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/App/GetFunctionsRet.xsd"));
                
                // Positions the reader on ProvidedFunctions so the defaultFunctionId copy below
                // reads that element's attribute.
                reader.ReadToFollowing("ProvidedFunctions");
                
                var sb = new StringBuilder();

                XmlWriter writer = Shared.CommonTools.CreateXmlWriter(true, sb);
                writer.StartBuffer("FDT", NS_FUNCTION_NAMESPACE, fdtns,appIdns);

                // The attribute lands on the element left open by StartBuffer, so this copy must
                // happen before any child element is written.
                reader.CopyAnAttributeIfExists(writer, "defaultFunctionId", "defaultFunctionId");

                // Every top-level Functions element is handed to WriteFunctions as its own
                // subtree; other elements are skipped here.
                while (reader.Read())
                {
                    if (reader.Name == "Functions")
                        WriteFunctions(reader.ReadSubtree(), writer);
                }
                // Closes the element opened by StartBuffer; unlike the other buffered conversions,
                // no CloseBuffer call is made before Close.
                writer.WriteEndElement();
                writer.Close();
                retValue = sb.ToString();
            }

            return retValue;
        }

        /// <summary>
        /// Writes one Functions element and, through recursion, everything under it; the reader
        /// passed in is a subtree reader rooted on the input Functions element.
        /// </summary>
        private void WriteFunctions(XmlReader inputReader,XmlWriter outputWriter)
        {
            // A subtree reader starts before its root, so this Read is needed to place it on the
            // Functions element before its attributes are read.
            inputReader.Read();
            outputWriter.WriteStartElement("Functions");
            // label and help are copied under the same names; name is written separately because
            // it moves into the FDT datatypes namespace.
            _CopyAttributes(inputReader,outputWriter, new[,]
                                                          {{"label", "label"},
                                                           {"help", "help"}});

            string name = inputReader.GetAttribute("name");
            outputWriter.WriteAttributeString("name", _NS_FDT_DATATYPES_SCHEMA, name);
            //Commands case
            while (inputReader.Read())
            {
                if (inputReader.IsStartElement())
                {
                    // Each recognised child is passed on as its own subtree, so its descendants
                    // are written by the matching helper; Functions and StandardFunctions nest
                    // recursively, and unknown elements are ignored.
                    switch (inputReader.Name)
                    {
                        case "Status":
                            WriteStatus(inputReader.ReadSubtree(), outputWriter);
                            break;
                        case "Function":
                            WriteFunction(inputReader.ReadSubtree(),outputWriter);
                            break;
                        case "StandardFunction":
                            WriteStdFunction(inputReader.ReadSubtree(),outputWriter);
                            break;
                        case "Functions":
                            WriteFunctions(inputReader.ReadSubtree(), outputWriter);
                            break;
                        case "StandardFunctions":
                            WriteStdFunctions(inputReader.ReadSubtree(), outputWriter);
                            break;
                    }
                }
            }
            outputWriter.WriteEndElement();
        }

        /// <summary>
        /// Copies the four status flags and adds a toggle attribute derived from the enabled value
        /// through WriteAsBooleanAttribute.
        /// </summary>
        private static void WriteStatus(XmlReader reader,XmlWriter writer)
        {
            // Moves the subtree reader onto the Status element, as in WriteFunctions.
            reader.Read();
            writer.WriteStartElement("Status");
            _CopyAttributes(reader, writer,new[,]
                                             {{"checked", "checked"},
                                              {"enabled", "enabled"},
                                              {"hidden", "hidden"},
                                              {"separator", "separator"}});
            
            string enabled = reader.GetAttribute("enabled");
            writer.WriteAsBooleanAttribute(enabled, "toggle");

            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes one Function element: label, help and functionId always, name in the FDT
        /// datatypes namespace, and hasGUI, printable and resizable only through
        /// _CopyAttributesIfExist.
        /// </summary>
        private static void WriteFunction(XmlReader reader, XmlWriter writer)
        {
            reader.Read();
            writer.WriteStartElement("Function");
            _CopyAttributes(reader, writer, new[,]
                                             {{"label", "label"},
                                              {"help", "help"},
                                              {"functionId", "functionId"}});

            string name = reader.GetAttribute("name");
            writer.WriteAttributeString("name", _NS_FDT_DATATYPES_SCHEMA, name);
            _CopyAttributesIfExist(reader, writer, new[,]
                                             {{"hasGUI", "hasGUI"},
                                              {"printable", "printable"},
                                              {"resizable", "resizable"}});
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        // An Icon is rebuilt from its path attribute alone; a Status child goes
                        // through WriteStatus.
                        case "Icon":
                            string iconPath = reader.GetAttribute("path");
                            WriteFdtIconElt(writer, iconPath);
                            break;
                        case "Status":
                            WriteStatus(reader.ReadSubtree(), writer);
                            break;
                    }
                }
            }
            writer.WriteEndElement();
        }

        /// <summary>
        /// Like WriteFunction but for StandardFunction, which has no label and may also carry an
        /// ApplicationId child.
        /// </summary>
        private void WriteStdFunction(XmlReader reader, XmlWriter writer)
        {
            reader.Read();
            writer.WriteStartElement("StandardFunction");
            _CopyAttributes(reader, writer, new[,]
                                             {{"help", "help"},
                                              {"functionId", "functionId"}});

            string name = reader.GetAttribute("name");
            // Unlike WriteFunction, the fdt prefix is given explicitly for the name attribute.
            writer.WriteAttributeString("fdt", "name", _NS_FDT_DATATYPES_SCHEMA, name);
            // Here the printable and resizable pairs use different names on the two sides:
            // printable with printableStandardFunction and resizable with
            // resizableStandardFunction.
            _CopyAttributesIfExist(reader, writer, new[,]
                                             {{"hasGUI", "hasGUI"},
                                              {"printable", "printableStandardFunction"},
                                              {"resizable", "resizableStandardFunction"}});
            while(reader.Read())
            {
                if(reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case "Icon":
                            string iconPath = reader.GetAttribute("path");
                            WriteFdtIconElt(writer, iconPath);
                            break;
                        case "Status":
                            WriteStatus(reader.ReadSubtree(), writer);
                            break;
                        case "ApplicationId":
                            WriteApplicationId(reader.ReadSubtree(), writer);
                            break;
                    }
                }
            }
            writer.WriteEndElement();
        }

        private static void WriteFdtIconElt(XmlWriter writer,string iconPath)
        {
            writer.WriteStartElement("Icon");
            writer.WriteAttributeString("path", iconPath);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Reads the applicationId attribute of an input ApplicationId subtree and writes an
        /// appId:ApplicationId element with the "fdt" prefix added, so "X" becomes "fdtX".
        /// </summary>
        private void WriteApplicationId(XmlReader reader, XmlWriter writer)
        {
            reader.Read();
            string applicationId = reader.GetAttribute("applicationId");
            applicationId = ConvertApplicationId(applicationId);
            writer.WriteStartElement("appId","ApplicationId",NS_APPLICATION_ID_NAMESPACE);
            writer.WriteAttributeString("applicationId", applicationId);
            writer.WriteEndElement();
        }

        /// <summary>
        /// Writes a StandardFunctions group: help is copied, name moves into the FDT datatypes
        /// namespace, and the ApplicationId, Status, Function and nested Functions children are
        /// delegated.
        /// </summary>
        private void WriteStdFunctions(XmlReader inputReader, XmlWriter outputWriter)
        {
            inputReader.Read();
            outputWriter.WriteStartElement("StandardFunctions");
            _CopyAttributes(inputReader,outputWriter, new [,] { { "help", "help"}});

            string name = inputReader.GetAttribute("name");
            outputWriter.WriteAttributeString("name", _NS_FDT_DATATYPES_SCHEMA, name);
            while(inputReader.Read())
            {
                if(inputReader.IsStartElement())
                {
                    switch (inputReader.Name)
                    {
                        case "ApplicationId":
                            WriteApplicationId(inputReader.ReadSubtree(), outputWriter);
                            break;
                        case "Status":
                            WriteStatus(inputReader.ReadSubtree(), outputWriter);
                            break;
                        case "Function":
                            WriteFunction(inputReader.ReadSubtree(), outputWriter);
                            break;
                        case "Functions":
                            WriteFunctions(inputReader.ReadSubtree(), outputWriter);
                            break;
                    }
                }
            }
            outputWriter.WriteEndElement();
        }
        #endregion

        #region Conversion of OpenScreenInEmbbeddedWindowRet
        
        /// <summary>
        /// Converts the OpenScreenWindowRet
        /// </summary>
        private static string FromFdtOpenEmbRet(IList<string> inputData)
        {
            string retValue = null;
            if (inputData.Count != 1)
            {
                CoreManager._ThrowError(2, "");
            }
            else
            {
                // bool.Parse accepts "true" or "false" in any case and throws FormatException on
                // anything else; "true" yields success="True" because bool.ToString capitalises.
                bool success = bool.Parse(inputData[0]);
                var sb = new StringBuilder();

                XmlWriter writer = Shared.CommonTools.CreateXmlWriter(true, sb);

                writer.WriteStartElement("OpenScreenInEmbbeddedWindowRet");
                writer.WriteAttributeString("success", success.ToString());
                writer.WriteEndElement();

                writer.Close();
                retValue = sb.ToString();
            }
            return retValue;
        }
        #endregion

        #region Conversion of OpenScreenInModalWindowRet
        
        /// <summary>
        /// Converts the OpenScreenWindowRet
        /// </summary>
        private static string FromFdtOpenWinRet(IList<string> inputData)
        {
            string retValue = null;
            if (inputData.Count != 1)
            {
                CoreManager._ThrowError(2, "");
            }
            else
            {
                // Same parsing and output as FromFdtOpenEmbRet, only under the modal element name.
                bool success = bool.Parse(inputData[0]);
                var sb = new StringBuilder();

                XmlWriter writer = Shared.CommonTools.CreateXmlWriter(true, sb);

                writer.WriteStartElement("OpenScreenInModalWindowRet");
                writer.WriteAttributeString("success", success.ToString());
                writer.WriteEndElement();

                writer.Close();
                retValue = sb.ToString();
            }
            return retValue;
        }
        #endregion

        #region Conversion of OpenScreenMessageInModalWindowRet
        /// <summary>
        /// Converts the FDT user message result to the OpenScreenMessageInModalWindowRet format.
        /// </summary>
        private static string FromFdtToPS3OpenMessageBoxRet(IList<string> inputData)
        {
            // No count check is made here, so an empty list fails at the index access below.
            string outputString = null;
            var sb = new StringBuilder();
            XmlWriter writer = Shared.CommonTools.CreateXmlWriter(true, sb);
            
            #region Reader/Writer management
            writer.WriteStartElement("OpenScreenMessageInModalWindowRet");
            // The output element is already open, so the two attributes read from FDTUserMessage
            // go onto it in order.
            XmlReader reader = inputData[0].CreateXmlReader(true, true, true);
            reader.ReadToFollowing("FDTUserMessage");
            // resultMessage is written as result and resultStatus as status; missing input
            // attributes read as null.
            string result = reader.GetAttribute("resultMessage");
            writer.WriteAttributeString("result", result);

            string status = reader.GetAttribute("resultStatus");
            writer.WriteAttributeString("status", status);
            
            writer.WriteEndElement();

            writer.Close();
            #endregion

            outputString = sb.ToString();
            return outputString;
        }
        #endregion

        #region Convert InvokeFunctionArgs

        /// <summary>
        /// Converts the InvokeFunctionArgs
        /// </summary>
        private static  string FromFdtInvokeFunction(IList<string> inputData)
        {
            // Turns an FDTFunctionCall into InvokeFunctionArgs carrying functionId and, when
            // present, operationPhase.
            string retValue;
            var sb = new StringBuilder();

            XmlWriter writer = Shared.CommonTools.CreateXmlWriter(true, sb);

            writer.WriteStartElement("InvokeFunctionArgs");

            XmlReader reader = inputData[0].CreateXmlReader(true, true, true);
            #region Argument reader code
            reader.ReadToFollowing("FDTFunctionCall");

            // Matched by qualified name, so the input must use the func prefix literally; the same
            // holds for ops:operationPhase below.
            string functionId = reader.GetAttribute("func:functionId");
            writer.WriteAttributeString("functionId", functionId);

            reader.CopyAnAttributeIfExists(writer, "ops:operationPhase", "operationPhase");

            #endregion

            writer.WriteEndElement();
            writer.Close();
            retValue = sb.ToString();
            return retValue;
        }
        #endregion

        #region Convert GetFunctionsArgs
        private static string FromFdtGetFunctionsArg(IList<string> inputData)
        {
            string retValue = null;
            if (inputData.Count != 1)
            {
                CoreManager._ThrowError(2, "inputData is not in the correct format.");
            }
            else
            {
                var sb = new StringBuilder();

                // Writer
                XmlWriter writer = Shared.CommonTools.CreateXmlWriter(true, sb);
                writer.WriteStartElement("GetFunctionsArgs");

                //Reader
                XmlReader reader = inputData[0].CreateXmlReader(true, true, true);
                // Reads operationPhase unqualified from the first FDT element; if it is missing,
                // the value read is null.
                reader.ReadToFollowing("FDT");
                string operationPhase = reader.GetAttribute("operationPhase");

                // Close readers and writers
                reader.Close();
                writer.WriteAttributeString("operationPhase", operationPhase);
                writer.WriteEndElement();

                writer.Close();
                retValue = sb.ToString();
            }
            return retValue;
        }
        #endregion

        #region Convert EnablePrivateDialogArgs
        private static string FromFdtPrivateDialogEnabledArg(IList<string> inputData)
        {
            string retValue = null;
            if (inputData.Count != 1)
            {
                CoreManager._ThrowError(2, "inputData is not in the correct format.");
            }
            else
            {
                var sb = new StringBuilder();

                // Writer
                XmlWriter writer = Shared.CommonTools.CreateXmlWriter(true, sb);
                writer.WriteStartElement("EnablePrivateDialogArgs");
                // The input string is written unchanged as the enabled value, with no parsing or
                // validation.
                writer.WriteAttributeString("enabled", inputData[0]);
                // Close writer
                writer.WriteEndElement();
                writer.Close();
                retValue = sb.ToString();
            }
            return retValue;
        }
        #endregion

    }
}
