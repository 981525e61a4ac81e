/*
 * Turns a dependencies XML document into runtime Dependency objects, keyed by group name. The
 * Definitions section of one reader is parsed first into reusable DependencyPattern templates
 * whose arguments are AttributePattern placeholders. The Applications section that follows yields
 * either inline dependencies, whose Condition and Action operation trees are resolved at once, or
 * AppRef entries that supply pattern arguments by position and instantiate the pattern.
 * Attributes, constants and operations all come from the DataProvider, and each operation is
 * selected by its name plus the return types of its already-parsed arguments. A defaultProvider
 * read from Applications stays in the instance and serves Attribute elements that give no
 * provider.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;
using System.Xml.Schema;
using ArchitectureLayer.Architecture;
using DependenciesEngine.Runtime;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Operations;
using ParametersManager.Valorizations.Attributes;
using Action = DependenciesEngine.Runtime.Action;

namespace DependenciesEngine.Loading
{
    class Parser
    {
        /// <summary>
        /// Relative schema location that the kernel turns into an absolute data path for the reader
        /// settings; it is used only when a kernel was supplied.
        /// </summary>
        private const string DEPENDENCIES_SCHEMA_PATH =
            @".\data\Schemas\CommonFmk\CommonDomain\DependenciesEngine\Dependencies.xsd";
        
        /// <summary>
        /// XML_ATTRIBUTE_ELT and XML_ATTRIBUTE_NODE hold the same text, so the Attribute checks in
        /// ParseOperation and ParseCondition match the same element.
        /// </summary>
        private const string XML_PATTERN_REF_ATTRIBUTE = "ref";
        private const string XML_CONSTANT_ELT = "Constant";
        private const string XML_ATTRIBUTE_ELT = "Attribute";
        private const string XML_GROUP_ATT = "group";
        private const string XML_CONSTANT_TYPE_ATT = "type";
        private const string XML_CONSTANT_VALUE_ATT = "value";
        private const string XML_PROVIDER_ATT = "provider";
        private const string XML_PATH_ATT = "path";
        private const string XML_ATTRIBUTE_NODE = "Attribute";
        private const string XMl_OPERATION_NODE = "Operation";

        /// <summary>
        /// Set from the defaultProvider attribute of Applications and never cleared. A later
        /// document without that attribute therefore reuses the value from an earlier parse on this
        /// instance.
        /// </summary>
        private string defaultProviderId;

        private readonly DataProvider provider;
        /// <summary>
        /// Null when the single-argument constructor is used. In that case ParseFromFile reads
        /// nothing, and the string overload of ParseBuffer builds its reader without schema
        /// settings.
        /// </summary>
        private IKernel kernel;

        public Parser(DataProvider provider)
        {
            this.provider = provider;
        }

        public Parser(DataProvider provider, IKernel kernel)
        {
            this.kernel = kernel;
            this.provider = provider;
        }

        /// <summary>
        /// Default provider Id getter
        /// </summary>
        /// <returns>Default provider id</returns>
        private string GetDefaultProviderId()
        {
            // Throwing here means an Attribute element with no provider fails outright when no
            // defaultProvider has been seen, instead of asking the DataProvider for a null id.
            if (defaultProviderId == null)
            {
                throw new Exception("The default attributes providerId is null.");
            }
            return defaultProviderId;
        }

        /// <summary>
        /// Parse file containing dependencies and instanciate them.
        /// </summary>
        /// <param name="path">Path of the xml file to parse</param>
        /// <param name="groupId">Group identifier of the dependencies being loaded</param>
        /// <returns>List of dependencies instances indexed by their group</returns>
        public IDictionary<string, List<Dependency>> ParseFromFile(string path, string groupId)
        {
            IDictionary<string, List<Dependency>> res = null;
            XmlReader reader = null;
            try
            {
                // Without a kernel there is no files manager to open the file, so the method
                // returns the null it started with.
                if (kernel != null)
                {
                    XmlReaderSettings settings = kernel.FilesManager.BuildXmlReaderSettings(
                        kernel.GetFullAbsoluteDataPath(null, DEPENDENCIES_SCHEMA_PATH), null);
                    reader = kernel.FilesManager.BuildXmlReader(path, settings);
                    res = ParseBuffer(reader, groupId);
                }
            }
            finally
            {
                // The finally block closes the reader even when parsing throws. The reader is
                // still null if building the settings or the reader failed, hence the check.
                if (reader != null)
                {
                    reader.Close();
                }
            }
            return res;
        }

        /// <summary>
        /// Create an xml reader object from a string buffer.
        /// </summary>
        /// <param name="dependenciesBuffer">Text corresponding the dependencies to parse.</param>
        /// <param name="groupId">Group identifier of the dependencies being loaded</param>
        public IDictionary<string, List<Dependency>> ParseBuffer(string dependenciesBuffer, string groupId)
        {
            XmlReaderSettings settings = null;

            // With no kernel, settings stays null; XmlReader.Create accepts null settings and uses
            // its defaults.
            if (kernel != null)
            {
                settings = kernel.FilesManager.BuildXmlReaderSettings(kernel.GetFullAbsoluteDataPath(null, DEPENDENCIES_SCHEMA_PATH), null);
            }
            var reader = new StringReader(dependenciesBuffer);
            XmlReader xmlReader = XmlReader.Create(reader, settings);

            return ParseBuffer(xmlReader, groupId);
        }

        /// <summary>
        /// Parse buffer
        /// </summary>
        /// <param name="dependenciesBuffer">Buffer to parse</param>
        /// <param name="groupId">Group identifier of the dependencies being loaded</param>
        /// <returns>List of loaded dependencies</returns>
        public IDictionary<string, List<Dependency>> ParseBuffer(XmlReader dependenciesBuffer, string groupId)
        {
            dependenciesBuffer.Read(); // Need to read to load properly the reader.
            // If the first node is not the Dependencies element, for example because it is an XML
            // declaration or a comment, ReadToFollowing moves forward to it.
            if (dependenciesBuffer.Name != "Dependencies")
            {
                dependenciesBuffer.ReadToFollowing("Dependencies");
            }
            // Both sections are found by reading forward on the same reader, so Definitions must
            // come before Applications. The patterns must also exist before any AppRef in
            // Applications can be resolved.
            dependenciesBuffer.ReadToFollowing("Definitions");
            IDictionary<string, DependencyPattern> patterns = ParseDefinitions(dependenciesBuffer.ReadSubtree());
            dependenciesBuffer.ReadToFollowing("Applications");
            return ParseApplication(dependenciesBuffer.ReadSubtree(), patterns, groupId);
        }

        /// <summary>
        /// Read the dependency "Definition" tag and build dependency pattern from it.
        /// </summary>
        /// <param name="inputReader">Buffer from which we want to read the dependency pattern.</param>
        private IDictionary<string, DependencyPattern> ParseDefinitions(XmlReader inputReader)
        {
            IDictionary<string, DependencyPattern> res = new Dictionary<string, DependencyPattern>();
            // The first Read lands on the Definitions element. Each Definition is then handed over
            // as a subtree, so its nested content is consumed before the next ReadToFollowing
            // search.
            inputReader.Read();
            while (inputReader.ReadToFollowing("Definition"))
            {
                DependencyPattern newPattern = ParseDefinition(inputReader.ReadSubtree());
                // Dictionary.Add throws ArgumentException when two Definition elements share the
                // same key.
                res.Add(newPattern.Id, newPattern);
            }
            return res;
        }

        private DependencyPattern ParseDefinition(XmlReader inputReader)
        {
            string id;
            IDictionary<string, AttributePattern> arguments;
            List<string> unnamedArgsList = new List<string>();

            inputReader.Read(); // Need to read to load properly the reader.
            id = inputReader.GetAttribute("name");
            
            // Arguments, Condition and Action are each found by reading forward, so they must
            // appear in that order inside a Definition.
            inputReader.ReadToFollowing("Arguments");
            arguments = FillArgumentDico(inputReader.ReadSubtree(), unnamedArgsList);

            inputReader.ReadToFollowing("Condition");
            ConditionPattern cond = ParseConditionPattern(arguments, inputReader.ReadSubtree());

            inputReader.ReadToFollowing("Action");
            List<ActionPattern> actions = ParseActionsPatternList(arguments, inputReader.ReadSubtree());

            DependencyPattern dependency = new DependencyPattern(id, cond, actions);
            // Names are added in the order the Arg elements appeared. ParseDependencyRef pairs
            // AppRef values with the pattern's Arguments list by position, so this order decides
            // which value goes to which argument.
            foreach (string argumentName in unnamedArgsList)
            {
                dependency.AddArgumentName(argumentName);
            }

            return dependency;
        }

        private List<ActionPattern> ParseActionsPatternList(IDictionary<string, AttributePattern> patterns, XmlReader inputReader)
        {
            List<ActionPattern> res = new List<ActionPattern>();
            // The first Read lands on the Action element. Each OperationDef met by this loop
            // becomes one ActionPattern, and the recursive parse consumes any OperationDef nested
            // inside it, so nested ones are not listed again here.
            inputReader.Read();
            while (inputReader.Read())
            {
                if (inputReader.IsStartElement() && inputReader.Name == "OperationDef")
                {
                    ActionPattern newPattern = ParseActionPattern(patterns, inputReader.ReadSubtree());
                    res.Add(newPattern);
                }
            }
            return res;
        }

        /// <summary>
        /// Each Arg id is recorded twice: as an AttributePattern placeholder keyed by id, and in
        /// argumentsName to keep document order. A repeated id makes dic.Add throw before the name
        /// list receives it. Nodes other than Arg are skipped.
        /// </summary>
        private static IDictionary<string, AttributePattern> FillArgumentDico(XmlReader inputReader, ICollection<string> argumentsName)
        {
            IDictionary<string, AttributePattern> dic = new Dictionary<string, AttributePattern>();
            inputReader.Read();
            while (inputReader.Read())
            {
                if (inputReader.IsStartElement() && inputReader.Name == "Arg")
                {
                    string id = inputReader.GetAttribute("id");
                    AttributePattern pattern = new AttributePattern(id);
                    dic.Add(id, pattern);
                    argumentsName.Add(id);
                }
            }
            return dic;
        }

        private ConditionPattern ParseConditionPattern(IDictionary<string, AttributePattern> arguments, XmlReader inputReader)
        {
            // Two Reads move from the Condition element to the next node, which is expected to be
            // the condition's single child element. The name of that node decides between an
            // operation tree and a bare argument reference.
            inputReader.Read();
            inputReader.Read();
            string nodeName = inputReader.Name;
            IOperationDefinition internalOp;
            if (nodeName == "OperationDef")
            {
                internalOp = ParseOperationDefinition(arguments, inputReader.ReadSubtree());
            }
            else
            {
                // Any other element is taken as a reference to a declared argument, and the
                // placeholder itself becomes the condition's operation. An id not declared under
                // Arguments makes the indexer throw KeyNotFoundException.
                string argumentId = inputReader.GetAttribute("id");
                internalOp = arguments[argumentId];
            }
            return new ConditionPattern(internalOp);
        }

        private OperationPattern ParseOperationDefinition(IDictionary<string, AttributePattern> arguments, XmlReader inputReader)
        {
            inputReader.Read();
            IOperationDefinition child;
            string opName = inputReader.GetAttribute("name");
            // Only the operation's name is stored here, not its argument types. Children are then
            // added in document order.
            OperationPattern operation = new OperationPattern(provider, opName);
            while (inputReader.Read())
            {
                if (inputReader.IsStartElement())
                {
                    switch(inputReader.Name)
                    {
                        // ArgRef adds the same AttributePattern instance held in arguments, so
                        // every reference to one argument id points to one placeholder object.
                        case "ArgRef":
                            string argId = inputReader.GetAttribute("id");
                            child = arguments[argId];
                            operation.AddArgument(child);
                            break;
                        case "OperationDef":
                            // The nested subtree is read to its end by the recursive call, so this
                            // loop continues after the nested element. Elements that are neither
                            // ArgRef nor OperationDef are ignored.
                            child = ParseOperationDefinition(arguments, inputReader.ReadSubtree());
                            operation.AddArgument(child);
                            break;
                    }
                }
            }
            return operation;
        }

        private ActionPattern ParseActionPattern(IDictionary<string, AttributePattern> arguments, XmlReader inputReader)
        {
            // The Read puts the reader on the OperationDef element, so the subtree covers that
            // element and each action pattern wraps exactly one operation tree.
            inputReader.Read();
            OperationPattern operation = ParseOperationDefinition(arguments, inputReader.ReadSubtree());
            return new ActionPattern(operation);
        }

        /// <summary>
        /// Read a XmlReader to instanciate dependency objects. The stream should contain the application xml node.
        /// </summary>
        /// <param name="inputReader">Input stream</param>
        /// <param name="patterns">List of patterns</param>
        /// <param name="groupId">Group identifier of the dependencies being loaded</param>
        /// <returns>List of instanciated dependencies from pattern</returns>
        private IDictionary<string, List<Dependency>> ParseApplication(XmlReader inputReader, IDictionary<string, DependencyPattern> patterns, string groupId)
        {
            Dependency toAdd;
            IDictionary<string, List<Dependency>> dependencies = new Dictionary<string, List<Dependency>>();
            inputReader.Read();
            // The first Read lands on Applications itself. A present defaultProvider replaces any
            // earlier value, and an absent one leaves the earlier value in place.
            string defaultProviderValue = inputReader.GetAttribute("defaultProvider");
            if (defaultProviderValue != null)
            {
                defaultProviderId = defaultProviderValue;
            }
            while (inputReader.Read())
            {
                if (inputReader.IsStartElement())
                {
                    // Every start element read by this loop is treated as one dependency: AppRef
                    // instantiates a pattern, and any other element name is parsed as an inline
                    // dependency. Passing subtrees makes the callee consume their inner elements,
                    // so this loop sees only the dependency elements themselves.
                    if (inputReader.Name == "AppRef")
                    {
                        toAdd = ParseDependencyRef(inputReader.ReadSubtree(), patterns, groupId);
                    }

                    else
                    {
                        toAdd = ParseDependency(inputReader.ReadSubtree(), groupId);
                    }
                    // Grouping uses the groupName held by the built dependency, not the groupId
                    // parameter, because an empty groupId lets each element supply its own group
                    // attribute.
                    AddDependency(toAdd.groupName, toAdd, dependencies);
                }
            }
            return dependencies;
        }

        /// <summary>
        /// Add a new dependency to the dependency collection instanciated in caller method. This caller method fills a dictionnary of dependencies for a group.
        /// If the group already exists in the dictionnary, the dependency is appended to the list of dependencies otherwise a new entry is added to the dictionnary.
        /// </summary>
        /// <param name="groupName">Name of the dependencies group</param>
        /// <param name="toAdd">The dependency to add</param>
        /// <param name="dependenciesCollection">The collection to add</param>
        private void AddDependency(string groupName, Dependency toAdd, IDictionary<string, List<Dependency>> dependenciesCollection)
        {
            List<Dependency> depList;
            // Example: dependencies built in groups A, B, A give {A: [first, third], B: [second]},
            // so document order is kept within each group.
            if (dependenciesCollection.ContainsKey(groupName))
            {
                depList = dependenciesCollection[groupName];
            }
            else
            {
                depList = new List<Dependency>();
                dependenciesCollection.Add(groupName, depList);
            }
            depList.Add(toAdd);
        }

        /// <summary>
        ///  Read a XmlReader to instanciate a dependency object. The stream should contain the node of the target dependency.
        /// </summary>
        /// <param name="reader"> Input stream.</param>
        /// <param name="groupId">Group identifier of the dependencies being loaded</param>
        /// <returns>Instanciated dependency</returns>
        private Dependency ParseDependency(XmlReader reader, string groupId)
        {
            reader.Read(); // Need to read to load properly the reader.
            // A non-empty groupId from the caller wins over the element's group attribute. Only
            // for a null or empty groupId is the attribute read, and it may itself be absent.
            if (string.IsNullOrEmpty(groupId))
            {
                groupId = reader.GetAttribute(XML_GROUP_ATT);
            }
            // Condition must come before Action inside the dependency element, since both are
            // found by reading forward.
            reader.ReadToFollowing("Condition");
            Condition cond = ParseCondition(reader.ReadSubtree());
            reader.ReadToFollowing("Action");
            List<Action> actions = ParseActionsList(reader.ReadSubtree());
            return new Dependency(groupId, cond, actions);
        }

        private List<Action> ParseActionsList(XmlReader reader)
        {
            List<Action> actionsList = new List<Action>();
            reader.Read();
            while (reader.Read())
            {
                // Each Operation element met here becomes an Action. Its subtree is consumed by
                // ParseAction, so Operation elements nested inside it are not taken as separate
                // actions.
                if (reader.IsStartElement() && reader.Name == XMl_OPERATION_NODE)
                {
                    Action newAction = ParseAction(reader.ReadSubtree());
                    actionsList.Add(newAction);
                }
            }
            return actionsList;
        }

        /// <summary>
        /// Read a XmlReader to instanciate a dependency object from a dependency pattern. The stream should contain the node of the target dependency.
        /// </summary>
        /// <param name="inputReader">Input stream.</param>
        /// <param name="patterns">Dependencies patterns.</param>
        /// <param name="groupId">Group identifier of the dependencies being loaded</param>
        /// <returns>Instanciated dependency</returns>
        private Dependency ParseDependencyRef(XmlReader inputReader, IDictionary<string, DependencyPattern> patterns, string groupId)
        {
            inputReader.Read(); // Need to read to load properly the reader.
            string patternRef = inputReader.GetAttribute(XML_PATTERN_REF_ATTRIBUTE);
            if (string.IsNullOrEmpty(groupId))
            {
                groupId = inputReader.GetAttribute(XML_GROUP_ATT);
            }
            // The indexer throws KeyNotFoundException when ref names no Definition, and
            // ArgumentNullException when the ref attribute is missing.
            DependencyPattern pattern = patterns[patternRef];
            IList<string> argumentsNameList = pattern.Arguments;
            Dictionary<string, IAttribute> argumentsValues = new Dictionary<string, IAttribute>();
            IAttribute value;
            // paramId pairs the n-th child value with the n-th argument name. For example, with
            // Arg ids x and y and children Attribute then Constant, x gets the attribute and y the
            // constant. More children than names makes the list index throw, and fewer leaves the
            // later names without an entry in argumentsValues.
            int paramId = 0;
            string typeId, constantValue, providerId, path;
            while (inputReader.Read())
            {
                // Every start element inside the AppRef counts, at any depth, so an element other
                // than Constant or Attribute aborts parsing with the exception below.
                if (inputReader.IsStartElement())
                {
                    switch(inputReader.Name)
                    {
                        case XML_CONSTANT_ELT :
                            typeId = inputReader.GetAttribute(XML_CONSTANT_TYPE_ATT);
                            constantValue = inputReader.GetAttribute(XML_CONSTANT_VALUE_ATT);
                            value = provider.GetConstant(typeId, constantValue);
                            break;
                        case XML_ATTRIBUTE_ELT :
                            providerId = inputReader.GetAttribute(XML_PROVIDER_ATT);
                            path = inputReader.GetAttribute(XML_PATH_ATT);
                            // A missing provider falls back to the default from Applications, and
                            // GetDefaultProviderId throws if none was given.
                            if(providerId == null)
                            {
                                providerId = GetDefaultProviderId();
                            }
                            value = provider.GetAttribute(providerId, path);
                            break;
                        default :
                            throw new Exception("Error while parsing 'AppRef' node.");
                    }
                    argumentsValues.Add(argumentsNameList[paramId], value);
                    paramId++;
                }
            }
            return pattern.BuildNew(argumentsValues, groupId);
        }

        /// <summary>
        /// Read a XmlReader to instanciate an condition object. The stream should contain the condition xml node.
        /// </summary>
        /// <param name="reader">Input stream</param>
        private Condition ParseCondition(XmlReader reader)
        {
            IOperationNode op = null;
            reader.Read();
            while (reader.Read())
            {
                // The loop scans forward to the first node named Attribute or Operation and parses
                // only that one. A condition made only of a Constant never matches, leaves op null
                // and ends in the exception below.
                if (reader.Name == XML_ATTRIBUTE_NODE)
                {
                    op = ParseAttribute(reader.ReadSubtree());
                    break;
                }

                if (reader.Name == XMl_OPERATION_NODE)
                {
                    op = ParseOperation(reader.ReadSubtree());
                    break;
                }
            }
            if (op == null)
            {
                throw new XmlException("Unable to parse the condition.");
            }
            return new Condition(op);
        }

        /// <summary>
        /// Read a XmlReader to instanciate an action object. The stream should contain the action xml node.
        /// </summary>
        /// <param name="reader">Input stream</param>
        private Action ParseAction(XmlReader reader)
        {
            IOperationNode op;
            // On the fresh subtree reader this stops on the Operation element that opens the
            // subtree, so that whole element becomes the action's single operation node.
            if (reader.ReadToDescendant(XMl_OPERATION_NODE))
            {
                op = ParseOperation(reader.ReadSubtree());
            }
            else
            {
                throw new XmlException("Unable to find operation associated to action.");
            }
            return new Action(new IOperationNode[] { op });
        }

        /// <summary>
        /// Read a XmlReader to instanciate an operation object. The stream should contain the operation xml node.
        /// </summary>
        /// <param name="reader">Input stream</param>
        private IOperationNode ParseOperation(XmlReader reader)
        {
            // Children are parsed before the lookup because the operation is chosen by name plus
            // the return types of its arguments, in order. For example, an Attribute child
            // followed by a Constant child asks for the name with [attribute type, constant type],
            // so swapping the children can select a different operation or none.
            reader.Read();
            string opName = reader.GetAttribute("name");
            List<IOperationNode> parameters = new List<IOperationNode>();
            List<IDataType> paramTypes = new List<IDataType>();
            IOperationNode param;
            while (reader.Read())
            {
                if (reader.IsStartElement())
                {
                    switch (reader.Name)
                    {
                        case XML_ATTRIBUTE_ELT:
                            param = ParseAttribute(reader.ReadSubtree());
                            break;
                        case XML_CONSTANT_ELT:
                            param = ParseConstant(reader.ReadSubtree());
                            break;
                        case XMl_OPERATION_NODE:
                            param = ParseOperation(reader.ReadSubtree());
                            break;
                        default:
                            // Only Attribute, Constant and nested Operation elements may appear
                            // inside an Operation; any other start element stops parsing.
                            throw new XmlException("Unknown node :'" + reader.Name + "'");
                    }
                    parameters.Add(param);
                    paramTypes.Add(param.GetReturnType());
                }
            }
            IOperation op = provider.GetOperation(opName, paramTypes.ToArray());
            // Null means no registered provider supports this name with these argument types. It
            // is reported as an XmlException naming the operation.
            if (op == null)
            {
                throw new XmlException("The requested operation is not supported :'" + opName + "' for these arguments.");
            }

            // Parameters stay in document order, matching the type order used for the lookup.
            return new OperationNode(op, parameters.ToArray());
        }

        private IOperationNode ParseAttribute(XmlReader reader)
        {
            reader.Read();
            // The attribute is fetched from the DataProvider during parsing, so an unknown
            // provider id throws XmlException here rather than when the operation executes.
            string providerId = reader.GetAttribute(XML_PROVIDER_ATT);
            if (providerId == null)
            {
                providerId = GetDefaultProviderId();
            }
            string path = reader.GetAttribute(XML_PATH_ATT);
            IAttribute attribute = provider.GetAttribute(providerId, path);
            return new AttributeOperation(attribute);
        }

        private IOperationNode ParseConstant(XmlReader reader)
        {
            reader.Read();
            string typeId = reader.GetAttribute(XML_CONSTANT_TYPE_ATT);
            string value = reader.GetAttribute(XML_CONSTANT_VALUE_ATT);
            // Constants, like attributes, become AttributeOperation leaves. The first provider
            // registered for the type builds the value, and an unknown type throws XmlException
            // from GetConstant.
            IAttribute attribute = provider.GetConstant(typeId, value);
            return new AttributeOperation(attribute);
        }
    }
}
