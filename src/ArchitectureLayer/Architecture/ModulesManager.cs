using System;
using System.Collections.Generic;
using System.Windows.Forms;
using System.Xml;
using System.Xml.Schema;

using CommonTools.IO;
using ArchitectureLayer.Properties;
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture.Serialization;
using ArchitectureLayer.Architecture.Shared;
using ArchitectureLayer.Architecture.States;

namespace ArchitectureLayer.Architecture
{
    /// <summary>
    /// Class that is able to handle <b>modules</b> and modules manipulation (instantiation and initialization). 
    /// </summary>
    internal class ModulesManager : IModulesManager, IArchitectureElementOwner
    {
        /// <summary>
        /// Exception message if no modules in the topology.
        /// </summary>
        private const string _EXCEPTION_MODULESTOPOLOGY_NO_MODULE = "Modules topology does not contain modules";
        /// <summary>
        /// Exception message if module already loaded.
        /// </summary>
        private const string _EXCEPTION_MODULE_ALREADY_LOADED = "Module (%1) is already loaded.";
        /// <summary>
        /// Exception message if module does not exist.
        /// </summary>
        private const string _EXCEPTION_MODULE_DOES_NOT_EXIST = "Module (%1) does not exist";
        /// <summary>
        /// Exception message if module does not exist.
        /// </summary>
        private const string _EXCEPTION_MODULES_DO_NOT_EXIST = "Modules (%1) do not exist";
        /// <summary>
        /// Exception message if module.config does not contain valid link definition.
        /// </summary>
        private const string _EXCEPTION_BAD_LINK_DEFINITION = "Module.config does not contain valid link definition (%1).";
        /// <summary>
        /// Exception message if provided port and consumed port are not compatible.
        /// </summary>
        private const string _EXCEPTION_INVALID_LINK = "Module (%1) invalid link : %2/%3 ==> %4/%5";
        /// <summary>
        /// Exception message if circular initialization dependency detected.
        /// </summary>
        private const string _EXCEPTION_CIRCULAR_DEPENDENCY = "Circular dependency detected : %1";
        /// <summary>
        /// Exception message if incompatible initialization sequence detected.
        /// </summary>
        private const string _EXCEPTION_INCOMPATIBLE_DEPENDENCY = "Incompatible initialization sequence detected : at least between %1 and %2";
        /// <summary>
        /// Exception message if Kernel.context contains unexpected data.
        /// </summary>
        private const string _EXCEPTION_KERNEL_CONTEXT_CORRUPTED = "Kernel.context corrupted (%1)";
        /// <summary>
        /// Exception message if name of Kernel.context does not match the kernel data id.
        /// </summary>
        private const string _EXCEPTION_WRONG_KERNEL_CONTEXT = "Wrong kernel.context name (%1 instead of %2)";
        /// <summary>
        /// Exception message if Kernel.context contains an unknown module id.
        /// </summary>
        private const string _EXCEPTION_UNKNOWN_MODULEID = "Kernel.context : unknown moduleId (%1)";
        /// <summary>
        /// Exception message if SavedData contains unexpected data.
        /// </summary>
        private const string _EXCEPTION_SAVEDDATA_CORRUPTED = "SavedData corrupted (%1)";
        /// <summary>
        /// Exception message if name of SavedData does not match the kernel data id.
        /// </summary>
        private const string _EXCEPTION_WRONG_SAVEDDATA = "Wrong SavedData name (%1 instead of %2)";
        /// <summary>
        /// Exception message if SavedData contains a too big data version.
        /// </summary>
        private const string _EXCEPTION_SAVEDDATA_VERSION_TOO_BIG = "SavedData version (%1) is greater than the  supported version(%2)";
        /// <summary>
        /// Exception message if conversion can not be done during SavedData loading.
        /// </summary>
        private const string _EXCEPTION_CONVERSION_CANCELED = "SavedData : canceled conversion from version %1 to version %2 (%3)";
        /// <summary>
        /// Exception message if SavedData contains an unknown module id.
        /// </summary>
        private const string _EXCEPTION_SAVEDDATA_UNKNOWN_MODULEID = "SavedData : unknown moduleId (%1)";
        /// <summary>
        /// Name of the root element of a Modules Topology.
        /// </summary>
        private const string _STATICTOPOLOGY_ELEMENT_NAME = "StaticTopology";
        /// <summary>
        /// Name of the root element of a Modules Topology.
        /// </summary>
        private const string _DYNAMICTOPOLOGY_ELEMENT_NAME = "DynamicTopology";
        /// <summary>
        /// Xpath of Module elements.
        /// </summary>
        private const string _MODULE_ELEMENTS_XPATH = @"//Modules/Module";
        /// <summary>
        /// Name of the module id attribute.
        /// </summary>
        private const string _MODULE_ID_ATTRIBUTE_NAME = "id";
        /// <summary>
        /// Name of the module.config attribute.
        /// </summary>
        private const string _MODULE_CONFIG_PATH_ATTRIBUTE_NAME = "module.config";
        /// <summary>
        /// Xpath of LoadedFrom elements.
        /// </summary>
        private const string _LOADEDFROM_ELEMENTS_XPATH = "//ModuleDefinition/LoadedFrom";
        /// <summary>
        /// Name of the type of module attribute.
        /// </summary>
        public const string _LOADEDFROM_TYPE_ATTRIBUTE_NAME = "type";
        /// <summary>
        /// Name of the assemblypath of module attribute.
        /// </summary>
        public const string _LOADEDFROM_ASSEMBLYPATH_ATTRIBUTE_NAME = "assemblyPath";
        /// <summary>
        /// Xpath of Link elements.
        /// </summary>
        private const string _LINK_ELEMENTS_XPATH = @"//Links/Link";
        /// <summary>
        /// Name of the ProvidedPort elements.
        /// </summary>
        private const string _PROVIDEDPORT_ELEMENT_NAME = "ProvidedPort";
        /// <summary>
        /// Name of the ConsumedPort elements.
        /// </summary>
        private const string _CONSUMEDPORT_ELEMENT_NAME = "ConsumedPort";
        /// <summary>
        /// Name of the module owner id attribute.
        /// </summary>
        private const string _PORT_OWNERID_ATTRIBUTE_NAME = "ownerId";
        /// <summary>
        /// Name of the functional port id attribute.
        /// </summary>
        private const string _PORT_FUNCTIONALPORTID_ATTRIBUTE_NAME = "functionalPortId";
        /// <summary>
        /// Name of the root element of a Modules Context.
        /// </summary>
        private const string _CONTEXT_ELEMENT_NAME = "Context";
        /// <summary>
        /// Xpath of ModuleContext elements.
        /// </summary>
        private const string _MODULECONTEXT_ELEMENTS_XPATH = @"//Context/ModuleContext";
        /// <summary>
        /// Name of the id of ModuleContext element.
        /// </summary>
        private const string _MODULECONTEXT_NAME_ATTRIBUTE_NAME = "name";
        /// <summary>
        /// Name of the moduleId of ModuleContext element.
        /// </summary>
        private const string _MODULECONTEXT_MODULEID_ATTRIBUTE_NAME = "moduleId";
        /// <summary>
        /// Name of SavedData element. 
        /// </summary>
        private const string _SAVEDDATA_ELEMENT_NAME = "SavedData";
        /// <summary>
        /// Name of ZippedSavedData element. 
        /// </summary>
        public const string _ZIPSAVEDDATA_ELEMENT_NAME = "ZippedSavedData";
        /// <summary>
        /// Name of the id of SavedData element.
        /// </summary>
        private const string _SAVEDDATA_NAME_ATTRIBUTE_NAME = "name";
        /// <summary>
        /// Name of the version of SavedData element.
        /// </summary>
        private const string _SAVEDDATA_VERSION_ATTRIBUTE_NAME = "version";
        /// <summary>
        /// Name of the compat version of SavedData element.
        /// </summary>
        private const string _SAVEDDATA_COMPATIBILITY_VERSION_ATTRIBUTE_NAME = "compatibiltyVersion";
        /// <summary>
        /// xPath of ModuleData elements.
        /// </summary>
        private const string _MODULEDATA_ELEMENTS_XPATH = @"ModuleData";
        /// <summary>
        /// Name of the savedFormatVersion of element (module or framework).
        /// </summary>
        internal const string _ELEMENT_COMPAT_VERSION_ATTRIBUTE_NAME = "savedFormatVersion";
        /// <summary>
        /// Name of the savedElementVersion of element (module or framework).
        /// </summary>
        internal const string _ELEMENT_ELEMENT_VERSION_ATTRIBUTE_NAME = "savedElementVersion";
        /// <summary>
        /// Exception message if dynamic loaded modules were not loaded.
        /// </summary>
        private const string _EXCEPTION_UPDATE_DYNAMIC_MODULES_FAILED = "UpdateDynamicModules : %1";
        /// <summary>
        /// Kernel.
        /// </summary>
        private IKernel kernel;
        /// <summary>
        /// Owner's Id.
        /// </summary>
        private string id;
        /// <summary>
        /// Informations about every converters.
        /// </summary>
        private SerializationConverterInformationsList converterInformations;
        /// <summary>
        /// Element's version.
        /// </summary>
        private Version elementVersion;
        /// <summary>
        /// Version of saved elements.
        /// </summary>
        private Version savedElementVersion;
        /// <summary>
        /// Define the version of data expected.
        /// </summary>
        private Version dataCompatibilityVersion;
        /// <summary>
        /// Define the version of the data file.
        /// </summary>
        private Version savedCompatibilityVersion;
        /// <summary>
        /// List of archi elements loaded.
        /// </summary>
        private Dictionary<string, IArchitectureElement> loadedModules = new Dictionary<string, IArchitectureElement>();
        /// <summary>
        /// List of archi elements  dynamically loaded.
        /// </summary>
        private List<string> loadedDynamicModules = new List<string>();
        /// <summary>
        /// List of consumed ports belonging to the modules.
        /// </summary>
        private Dictionary<string, Dictionary<string, Type>> modulesConsumedPorts = new Dictionary<string, Dictionary<string, Type>>();
        /// <summary>
        /// List of provided ports belonging to the modules.
        /// </summary>
        private Dictionary<string, Dictionary<string, IFunctionalPort>> modulesProvidedPorts = new Dictionary<string, Dictionary<string, IFunctionalPort>>();
        /// <summary>
        /// List of initialization dependencies.
        /// </summary>
        private Dictionary<IArchitectureElement, List<IArchitectureElement>> initializationDependencies = new Dictionary<IArchitectureElement, List<IArchitectureElement>>();
        /// <summary>
        /// List of architecture elements to initialize in order.
        /// </summary>
        private List<IArchitectureElement> orderedArchitectureElementsToInitialize = new List<IArchitectureElement>();
        /// <summary>
        /// Architecture elements on the current dependency path while the initialization list is built.
        /// </summary>
        private List<IArchitectureElement> initializationPath = new List<IArchitectureElement>();
        /// <summary>
        /// Manage message error.
        /// </summary>
        private ErrorMessage errorMessageReceived;


        /// <summary>
        /// Constructor.
        /// </summary>
        /// <param name="kernelInstance">Kernel instance passed as parameter.</param>
        public ModulesManager(IKernel kernelInstance)
        {
            kernel = kernelInstance;
        }

        /// <summary>
        /// Implementation of ICommonInterface method.
        /// </summary> 
        public void Initialize()
        {
        }

        /// <summary>
        /// Load modules from the modules topology.
        /// </summary>
        /// <param name="modulesTopology">Module topology</param>
        public void LoadModulesTopology(XmlDocument modulesTopology)
        {
            // Only the first StaticTopology or DynamicTopology element is used. A document that
            // has both is handled as static, and the dynamic one is ignored.
            XmlNodeList staticTopology = modulesTopology.GetElementsByTagName(_STATICTOPOLOGY_ELEMENT_NAME);
            XmlNodeList dynamicTopology = modulesTopology.GetElementsByTagName(_DYNAMICTOPOLOGY_ELEMENT_NAME);
            bool isStatic = true;
            XmlElement topology;
            // Only a static topology sets the manager id, the data versions and the converters. A
            // dynamic topology loaded later keeps the values set by the static one.
            if (staticTopology.Count > 0)
            {
                topology = staticTopology[0] as XmlElement;
                LoadElementInformations(topology);
                LoadConverterInformations(topology);
            }
            else if (dynamicTopology.Count > 0)
            {
                topology = dynamicTopology[0] as XmlElement;
                isStatic = false;
            }
            else
            {
                // An XmlSchemaValidationException is thrown here even though no schema is
                // involved, so callers can treat a topology with no root the same way as one with
                // no modules.
                throw new XmlSchemaValidationException( _EXCEPTION_MODULESTOPOLOGY_NO_MODULE );
            }

            // The XPath starts with "//", so it searches the whole owner document rather than only
            // the chosen topology element.
            XmlNodeList modules = topology.SelectNodes(_MODULE_ELEMENTS_XPATH);
            if (modules.Count < 1)
                throw new XmlSchemaValidationException( _EXCEPTION_MODULESTOPOLOGY_NO_MODULE );

            foreach (XmlElement module in modules)
            {
                string moduleId = XmlUtils.GetSafeAttribute(module, _MODULE_ID_ATTRIBUTE_NAME);
                // Module ids are unique across everything already loaded, including modules from
                // earlier dynamic loads. If a dynamic topology reuses an id, it fails here before
                // any of its modules is created.
                if (loadedModules.ContainsKey(moduleId))
                {
                    throw new Exception( _EXCEPTION_MODULE_ALREADY_LOADED.Replace( "%1", moduleId ) );
                }
                string moduleConfigPath = XmlUtils.GetSafeAttribute(module, _MODULE_CONFIG_PATH_ATTRIBUTE_NAME);
                // The first argument is null, so the path is resolved against the kernel data root
                // rather than a module folder.
                string moduleConfigFilePath = kernel.GetFullAbsoluteDataPath(null, moduleConfigPath);
                string moduleDataFolder = FilesManager.GetFolderPathOfFile(moduleConfigPath);

                // load module configuration.
                XmlDocument moduleContext = new XmlDocument();
                // When there is no kernel, the module gets an empty configuration document. With
                // no LoadedFrom element, that falls through to a plain Module.
                if (kernel != null)
                {
                    moduleContext = kernel.FilesManager.BuildXmlDocument(moduleConfigFilePath, moduleContext);
                }
                // instantiate module.
                XmlNodeList loadedFromNodeList = moduleContext.SelectNodes(_LOADEDFROM_ELEMENTS_XPATH);
                XmlElement loadedFromElement = null;
                if (loadedFromNodeList.Count > 0)
                {
                    loadedFromElement = loadedFromNodeList[0] as XmlElement;
                }
                IArchitectureElement newModule;
                // Without a LoadedFrom element, the generic Module type is used. With one, the
                // type named in module.config is created by reflection from the given assembly
                // path.
                if (loadedFromElement == null)
                {
                    newModule = new Module();
                }
                else
                {
                    string typeName = XmlUtils.GetSafeAttribute(loadedFromElement, _LOADEDFROM_TYPE_ATTRIBUTE_NAME);
                    string assemblyPath = XmlUtils.GetSafeAttribute(loadedFromElement, _LOADEDFROM_ASSEMBLYPATH_ATTRIBUTE_NAME);
                    newModule = CsUtils.InstanciateByReflection(assemblyPath, typeName) as IArchitectureElement;
                }

                // instance the module.
                newModule.Load(this, kernel, moduleId, moduleContext, moduleDataFolder);
                // add module to kernel state manager.
                loadedModules.Add(moduleId, newModule);
                // add module to kernel dynamicmodules.
                if (!isStatic)
                {
                    // Dynamic ids are tracked separately. SaveModulesData skips them, and
                    // UnloadDynamicallyLoadedModules only unloads ids found in this list.
                    loadedDynamicModules.Add(newModule.Id);
                }
            }
            // links internal and external loaded modules.
            BuildExternalLinks(topology);
            // build treatment order.
            BuildInitializationList();
        }

        /// <summary>
        /// Load Element informations of the modules topology.
        /// </summary>
        /// <param name="element">Element to process.</param>
        private void LoadElementInformations(XmlElement element)
        {
            // The topology's "name" becomes the manager id. LoadModulesContext and LoadModulesData
            // later require their own "name" attribute to equal it.
            id = XmlUtils.GetSafeAttribute(element, "name");
            string compatibilityVersion = XmlUtils.GetSafeAttribute(element, _ELEMENT_COMPAT_VERSION_ATTRIBUTE_NAME);
            // System.Version needs two to four numeric parts. For example, "1.5" parses, but "1"
            // or an empty value throws while the topology loads.
            dataCompatibilityVersion = new Version(compatibilityVersion);
            string version = XmlUtils.GetSafeAttribute(element, _ELEMENT_ELEMENT_VERSION_ATTRIBUTE_NAME);
            elementVersion = new Version(version);
        }

        /// <summary>
        /// Load Converter informations of the modules topology.
        /// </summary>
        /// <param name="topology">Element to process.</param>
        private void LoadConverterInformations(XmlElement topology)
        {
            converterInformations = new SerializationConverterInformationsList();
            // Converters are chosen relative to the current data compatibility version. That is
            // why LoadElementInformations must run first.
            converterInformations.Load(topology, dataCompatibilityVersion, kernel.GetFullAbsoluteBinPath(""));
        }

        /// <summary>
        /// Build a list of architecture elements to initialize in order.
        /// </summary>
        private void BuildInitializationList()
        {
            // first, we empty the treatment order list.
            orderedArchitectureElementsToInitialize.Clear();
            initializationPath.Clear();
            // we prepare the infrastructure for treatment up.
            foreach (IArchitectureElement element in loadedModules.Values)
            {
                // Every loaded module is prepared, but only elements that registered dependencies
                // are placed in the ordered list below. A module that never called
                // RegisterInitializationDependencies is not initialized by
                // InitializeLoadedArchitectureElements.
                element.PrepareToInitialize();
            }
            // then we build the treatment list for architecture element up.
            foreach (IArchitectureElement architectureElement in initializationDependencies.Keys)
            {
                // Each registered element is passed as its own start point, so a cycle is detected
                // when the walk from that element reaches it again.
                InsertElementInInitializationList(architectureElement, architectureElement);
            }
        }

        /// <summary>
        /// Insert an architecture element in the treatment order list for architecture elements up.
        /// </summary>
        /// <param name="originalElement">Element to start with.</param>
        /// <param name="element">Next element on the path.</param>
        private int InsertElementInInitializationList(IArchitectureElement originalElement, IArchitectureElement element)
        {
            // Returns the element's index in the ordered list. Each element is placed after the
            // highest-placed of its dependencies. For example, if A depends on B and C, and B is
            // at index 0 and C at index 2, A is inserted at index 3.
            int result;

            // we get the architecture elements dependencies for initialization.
            List<IArchitectureElement> dependencies = initializationDependencies[element];
            // if the element does not contain a dependency.
            if (dependencies.Count < 1)
            {
                // if the element is not yet added to the order list.
                if (!orderedArchitectureElementsToInitialize.Contains(element))
                {
                    // A leaf is appended at the end. Inserting dependents after their dependencies
                    // shifts later entries, which is why indices are looked up again rather than
                    // cached.
                    orderedArchitectureElementsToInitialize.Add(element);
                }
                // retrieve the index.
                result = orderedArchitectureElementsToInitialize.IndexOf(element);
            }
            else
            {
                // we apply to each dependencies, the executivefunction backward (for treatment up).
                IArchitectureElement last = null;
                int innerIndex;
                initializationPath.Add(element);
                foreach (IArchitectureElement dependency in dependencies)
                {
                    // if dependency is start element, we find a cycle.
                    if (originalElement == dependency || initializationPath.Contains(dependency))
                    {
                        // Cycles that come back to the start element or to any element on the
                        // current path, such as B to C to B reached from A, are caught here.
                        throw new Exception( _EXCEPTION_CIRCULAR_DEPENDENCY.Replace( "%1", originalElement.FullId ) );
                    }
                    // retrieve index of the depedency used in initialization list.
                    innerIndex = orderedArchitectureElementsToInitialize.IndexOf(dependency);
                    // A dependency that is already placed is not walked again. Its existing index
                    // is compared with the others to find the latest one.
                    if (innerIndex < 0)
                    {
                        // if dependency is not in the initialization list.
                        innerIndex = InsertElementInInitializationList(originalElement, dependency);
                    }
                    // retain the maximum index.
                    if (last == null || orderedArchitectureElementsToInitialize.IndexOf(last) < innerIndex)
                    {
                        last = dependency;
                    }
                }
                initializationPath.Remove(element);

                // we compute the start index according to the dependencies.
                int originalIndex = -1;
                // last is null only when the list was empty. With no dependencies, the first
                // branch is taken, so originalIndex stays -1 only in theory.
                if (last != null)
                {
                    originalIndex = orderedArchitectureElementsToInitialize.IndexOf(last);
                }
                // if the element is not yet added to the initialization list.
                if (!orderedArchitectureElementsToInitialize.Contains(element))
                {
                    // insert element in initialization list.
                    result = originalIndex + 1;
                    // Insert after the latest dependency, so that dependency initializes first.
                    // Because later entries shift, the returned index is valid only until the next
                    // insert.
                    orderedArchitectureElementsToInitialize.Insert(result, element);
                }
                else
                {
                    // check dependencies
                    result = orderedArchitectureElementsToInitialize.IndexOf(element);
                    // An element that was already placed earlier than one of its dependencies
                    // would initialize too soon. An order is never silently reordered; this throws
                    // instead.
                    if (result < originalIndex)
                    {
                        throw new Exception( _EXCEPTION_INCOMPATIBLE_DEPENDENCY.Replace( "%1", element.FullId ).Replace( "%2", last.FullId ) );
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Link internal and external loaded modules.
        /// </summary>
        /// <param name="topology">List of loaded modules.</param>
        private void BuildExternalLinks(XmlNode topology)
        {
            XmlNodeList links = topology.SelectNodes(_LINK_ELEMENTS_XPATH);
            foreach (XmlElement link in links)
            {
                // FirstChild and LastChild include comment and text nodes. A comment inside a Link
                // makes the child count differ from 2 and is rejected.
                XmlElement providedPortElement = link.FirstChild as XmlElement;
                XmlElement consumedPortElement = link.LastChild as XmlElement;
                if (providedPortElement == null || link.ChildNodes.Count != 2 || consumedPortElement == null)
                {
                    throw new XmlSchemaValidationException( _EXCEPTION_BAD_LINK_DEFINITION.Replace( "%1", link.OuterXml ) );
                }
                if (!providedPortElement.Name.Equals( _PROVIDEDPORT_ELEMENT_NAME) || !consumedPortElement.Name.Equals( _CONSUMEDPORT_ELEMENT_NAME))
                {
                    throw new XmlSchemaValidationException( _EXCEPTION_BAD_LINK_DEFINITION.Replace( "%1", link.OuterXml ) );
                }

                string providedPortOwnerId = XmlUtils.GetSafeAttribute(providedPortElement, _PORT_OWNERID_ATTRIBUTE_NAME);
                string providedPortId = XmlUtils.GetSafeAttribute(providedPortElement, _PORT_FUNCTIONALPORTID_ATTRIBUTE_NAME);
                string consumedPortOwnerId = XmlUtils.GetSafeAttribute(consumedPortElement, _PORT_OWNERID_ATTRIBUTE_NAME);
                string consumedPortId = XmlUtils.GetSafeAttribute(consumedPortElement, _PORT_FUNCTIONALPORTID_ATTRIBUTE_NAME);

                // Checking provided port element.
                if (!modulesProvidedPorts.ContainsKey(providedPortOwnerId))
                {
                    throw new XmlException( _EXCEPTION_BAD_LINK_DEFINITION.Replace( "%1", link.OuterXml ) );
                }
                if (!modulesProvidedPorts[providedPortOwnerId].ContainsKey(providedPortId))
                {
                    throw new XmlException( _EXCEPTION_BAD_LINK_DEFINITION.Replace( "%1", link.OuterXml ) );
                }
                IFunctionalPort providedPort = modulesProvidedPorts[providedPortOwnerId][providedPortId];
                // Checking consumed port element.
                if (!modulesConsumedPorts.ContainsKey(consumedPortOwnerId))
                {
                    throw new XmlSchemaValidationException( _EXCEPTION_BAD_LINK_DEFINITION.Replace( "%1", link.OuterXml ) );
                }
                if (!modulesConsumedPorts[consumedPortOwnerId].ContainsKey(consumedPortId))
                {
                    throw new XmlSchemaValidationException( _EXCEPTION_BAD_LINK_DEFINITION.Replace( "%1", link.OuterXml ) );
                }
                Type consumedPortType = modulesConsumedPorts[consumedPortOwnerId][consumedPortId];

                // Checking if the provided port type matches consumed port type.
                if (!consumedPortType.IsInstanceOfType(providedPort))
                {
                    throw new Exception( _EXCEPTION_INVALID_LINK.Replace( "%1", id ).Replace( "%2", providedPortOwnerId ).Replace( "%3", providedPortId ).Replace( "%4", consumedPortOwnerId ).Replace( "%5", consumedPortId ) );
                }

                // If there is no error we can build the link.
                loadedModules[consumedPortOwnerId].SetConsumedPort(consumedPortId, providedPort);
            }
        }

        /// <summary>
        /// Implementation of IModulesManager method.
        /// </summary> 
        public void LoadModulesContext(XmlDocument modulesContext)
        {
            XmlElement root = modulesContext.DocumentElement;
            if (root == null)
            {
                throw new XmlSchemaValidationException( _EXCEPTION_KERNEL_CONTEXT_CORRUPTED.Replace( "%1", "null" ) );
            }
            if (!root.Name.Equals( _CONTEXT_ELEMENT_NAME))
            {
                throw new XmlSchemaValidationException( _EXCEPTION_KERNEL_CONTEXT_CORRUPTED.Replace( "%1", root.OuterXml ) );
            }
            string moduleContextName = XmlUtils.GetSafeAttribute(root, _MODULECONTEXT_NAME_ATTRIBUTE_NAME);
            // The context must belong to this topology. The comparison is case-sensitive, and it
            // fails while id is still unset because no static topology was loaded.
            if (!moduleContextName.Equals(id))
            {
                throw new Exception( _EXCEPTION_WRONG_KERNEL_CONTEXT.Replace( "%1", moduleContextName ).Replace( "%2", id ) );
            }

            XmlNodeList moduleContexts = modulesContext.SelectNodes(_MODULECONTEXT_ELEMENTS_XPATH);

            foreach (XmlElement moduleContextElement in moduleContexts)
            {
                string moduleId = XmlUtils.GetSafeAttribute(moduleContextElement, _MODULECONTEXT_MODULEID_ATTRIBUTE_NAME);
                // Every ModuleContext must name an already loaded module. Unlike in
                // CheckModulesConsistency, this check does not require every module to have a
                // context.
                if (!loadedModules.ContainsKey(moduleId))
                {
                    throw new Exception( _EXCEPTION_UNKNOWN_MODULEID.Replace( "%1", moduleId ) );
                }

                // Load the context parameters.
                IArchitectureElement module = loadedModules[moduleId];
                // The context is loaded before the module registers its context element. This
                // order is kept for each module in turn.
                module.LoadContext(moduleContextElement);

                // Identify the elements that share common parameters.
                module.RegisterElement(moduleContextElement);
            }
        }

        /// <summary>
        /// Implementation of IModulesManager method.
        /// </summary> 
        public bool LoadModulesData(XmlDocument modulesData)
        {
            bool result = false;
            XmlElement root = modulesData.DocumentElement;
            if (root == null)
            {
                throw new XmlSchemaValidationException( _EXCEPTION_SAVEDDATA_CORRUPTED.Replace( "%1", "null" ) );
            }
            if (!root.Name.Equals( _SAVEDDATA_ELEMENT_NAME) && !root.Name.Equals( _ZIPSAVEDDATA_ELEMENT_NAME))
            {
                throw new XmlSchemaValidationException( _EXCEPTION_SAVEDDATA_CORRUPTED.Replace( "%1", root.OuterXml ) );
            }
            // Compressed saves wrap the real SavedData document as text. It is decompressed and
            // replaces the document contents, so the caller's modulesData is changed in place.
            if (root.Name.Equals( _ZIPSAVEDDATA_ELEMENT_NAME))
            {
                string uncompressXml = FilesManager.Decompress(root.InnerText);
                modulesData.RemoveChild(root);
                // External resolution is turned off before the decompressed text is parsed, so DTD
                // or entity references in it are not fetched.
                modulesData.XmlResolver = null;
                modulesData.InnerXml = uncompressXml;
                root = modulesData.DocumentElement;
            }
            // After decompression, the name is read from the inner SavedData, not from the
            // wrapper, which SaveModulesData writes with the same values.
            string moduleDataId = XmlUtils.GetSafeAttribute(root, _SAVEDDATA_NAME_ATTRIBUTE_NAME);
            if (!moduleDataId.Equals(id))
            {
                throw new Exception( _EXCEPTION_WRONG_SAVEDDATA.Replace( "%1", moduleDataId ).Replace( "%2", id ) );
            }

            // check version.
            bool compatibleData = CheckDataCompatibility(root);
            if (compatibleData)
            {
                result = true;
            }

            if (result)
            {
                XmlDocument dataToProcessDocument = new XmlDocument();
                XmlElement dataToProcessRoot = dataToProcessDocument.CreateElement("Root");
                dataToProcessDocument.AppendChild(dataToProcessRoot);
                // The data is copied under a new Root element, so converters can append each new
                // version as a sibling without touching the caller's document.
                dataToProcessRoot.InnerXml = root.OuterXml;
                root = (XmlElement)dataToProcessRoot.FirstChild;
                // the root is a module level, there is only one child tag for the module.
                XmlElement parserElement = root;
                // make conversion(s) if it is necessary.
                // we convert step by step the data.
                // load an array of converters.
                List<SerializationConverterInformation> converterInformationsArray = converterInformations.GetConverters(savedCompatibilityVersion);
                foreach (SerializationConverterInformation converterInformation in converterInformationsArray)
                {
                    XmlElement currentParserElement = parserElement;
                    parserElement = dataToProcessDocument.CreateElement( _SAVEDDATA_ELEMENT_NAME);
                    dataToProcessRoot.AppendChild(parserElement);
                    parserElement.SetAttribute( _SAVEDDATA_VERSION_ATTRIBUTE_NAME, converterInformation.ToVersion.ToString());
                    parserElement.SetAttribute( _SAVEDDATA_NAME_ATTRIBUTE_NAME, id);
                    ISerializationConverter converter = converterInformation.LoadConverter();
                    try
                    {
                        converter.Convert(currentParserElement, parserElement);
                    }
                    catch (Exception exception)
                    {
                        // Converter errors are rethrown with only the message, so the original
                        // stack trace and type are lost to callers.
                        throw new Exception( _EXCEPTION_CONVERSION_CANCELED.Replace( "%1", converterInformation.FromVersion.ToString() ).Replace( "%2", converterInformation.ToVersion.ToString() ).Replace( "%3", exception.Message ) );
                    }
                }
                // With no converters, parserElement is still the copied root, and the data is read
                // unchanged.
                if (parserElement != root)
                {
                    root = parserElement;
                }

                // load data of each module.
                errorMessageReceived = null;
                XmlNodeList moduleDatas = root.SelectNodes( _MODULEDATA_ELEMENTS_XPATH);
                foreach (XmlElement moduleData in moduleDatas)
                {
                    string moduleId = XmlUtils.GetSafeAttribute(moduleData, _MODULECONTEXT_MODULEID_ATTRIBUTE_NAME);
                    if (!loadedModules.ContainsKey(moduleId))
                    {
                        throw new Exception( _EXCEPTION_SAVEDDATA_UNKNOWN_MODULEID.Replace( "%1", moduleId ) );
                    }
                    loadedModules[moduleId].LoadData(moduleData);
                    // errorMessageReceived is set by NotifyErrorMessage and is reset before the
                    // modules load their data. After an error in this load, it stops and returns
                    // false.
                    if (errorMessageReceived != null)
                    {
                        result = false;
                        break;
                    }
                }
                // PostLoadData runs only when every module loaded its data without a reported
                // error. It runs in a second pass, so each module's PostLoadData sees the data of
                // all the others.
                if (result)
                {
                    foreach (XmlElement moduleData in moduleDatas)
                    {
                        string moduleId = XmlUtils.GetSafeAttribute(moduleData, _MODULECONTEXT_MODULEID_ATTRIBUTE_NAME);
                        if (!loadedModules.ContainsKey(moduleId))
                        {
                            throw new Exception( _EXCEPTION_SAVEDDATA_UNKNOWN_MODULEID.Replace( "%1", moduleId ) );
                        }
                        loadedModules[moduleId].PostLoadData();
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Check if data to read can be converted or not.  
        /// </summary>
        /// <param name="dataToCheck"></param>
        private bool CheckDataCompatibility(XmlElement dataToCheck)
        {
            bool compatible = true;
            // retrieve the data version.
            string elementVersion = XmlUtils.GetSafeAttribute(dataToCheck, _SAVEDDATA_VERSION_ATTRIBUTE_NAME);
            // Unlike the compatibility version, the "version" attribute is required and must parse
            // as a System.Version.
            savedElementVersion = new Version(elementVersion);

            string version = dataToCheck.GetAttribute(_SAVEDDATA_COMPATIBILITY_VERSION_ATTRIBUTE_NAME);
            version = string.IsNullOrEmpty(version) ? "1.0.0.0" : version;
            savedCompatibilityVersion = new Version(version);
            // check if the data version is smaller than the supported one.
            if (savedCompatibilityVersion.CompareTo(dataCompatibilityVersion) > 0)
            {
                compatible = false;

                ErrorMessage errorMessage = null;
                errorMessage = new ErrorMessage(null, false, ErrorMessage.MessageType.ERRROR, Resources.ERROR_DURING_LOADING_OF_DATA_FULLID.Replace("%1", this.FullId) + " " + Resources.EXCEPTION_SAVEDDATA_VERSION_TOO_BIG.Replace("%1", savedCompatibilityVersion.ToString()).Replace("%2", dataCompatibilityVersion.ToString()));
                // Each NotifyErrorMessage call also reports a fatal error through the kernel, so
                // two fatal notifications are sent for one incompatibility.
                NotifyErrorMessage(errorMessage);
                // kernel must not be null here, which means Release must not have been called yet.
                errorMessage = new ErrorMessage(null, false, ErrorMessage.MessageType.ERRROR, "ERROR:" + Resources.ERROR_DURING_LOADING_OF_DATA + '\n' + Resources.EXCEPTION_DATA_VERSION_GREATER.Replace("%1", savedCompatibilityVersion.ToString()).Replace("%2", dataCompatibilityVersion.ToString()) + '\n' + Resources.PLEASE_DOWNLOAD_DTM_MESSAGE.Replace("%1", kernel.DomainId));
                NotifyErrorMessage(errorMessage);
            }
            return compatible;
        }

        /// <summary>
        /// Trigger all the initialization functions of the modules from the modules
        /// manager specialized function. <br />
        /// Called by <see cref="Kernel.Initialize">Kernel.Initialize()</see>.
        /// </summary>
        public void InitializeLoadedArchitectureElements()
        {
            // go through the elements and initialize if none are referring to anything
            // at first, then trigger those who are looking for information to the initialized elements.
            // the treatment order is : down to up.
            for (int i = 0; i < orderedArchitectureElementsToInitialize.Count; i++)
            {
                IArchitectureElement element = orderedArchitectureElementsToInitialize[i];
                // The list is ordered so that dependencies come first. Each call also initializes
                // modules loaded earlier, because the list covers every registered element and not
                // only new ones.
                element.Initialize();
            }
        }

        /// <summary>
        /// Register the initialization dependencies of an architetcure element.
        /// </summary>
        /// <param name="architectureElement">Architetcure element requiring others architecture elements to be initialized.</param>
        /// <param name="requiredInitializedElements">Required architetcure elements to be initialized.</param>
        public void RegisterInitializationDependencies(IArchitectureElement architectureElement, List<IArchitectureElement> requiredInitializedElements)
        {
            // Registering again replaces the previous list. The list object is kept by reference,
            // and UnregisterInitializationDependencies edits it in place.
            initializationDependencies[architectureElement] = requiredInitializedElements;
        }

        /// <summary>
        /// Unregister the initialization dependencies of an architetcure element.
        /// </summary>
        /// <param name="architectureElement">Architetcure element not requiring any architecture element to be initialized.</param>
        public void UnregisterInitializationDependencies(IArchitectureElement architectureElement)
        {
            initializationDependencies.Remove(architectureElement);
            // The element is also removed from every other element's dependency list, so that
            // ordering the list again does not look up a key that is no longer present.
            orderedArchitectureElementsToInitialize.Remove(architectureElement);
            foreach (List<IArchitectureElement> dependencites in initializationDependencies.Values)
            {
                if (dependencites.Contains(architectureElement))
                {
                    dependencites.Remove(architectureElement);
                }
            }
        }

        /// <summary>
        /// Implementation of ISynchronizationListener method.
        /// </summary>
        /// <param name="domainId">Attribute that permits each element to know the sender of the request.</param>
        /// <param name="addedInformations">list of added informations to syncrhonize provided by the domain.</param>
        /// <param name="removedInformations">list of removed informations to syncrhonize provided by the domain.</param>
        public void NotifyDomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
        {
            foreach (IArchitectureElement element in loadedModules.Values)
            {
                element.NotifyDomainInformationsListChanged(domainId, addedInformations, removedInformations);
            }
        }

        /// <summary>
        /// Implementation of ISynchronizationListener method.
        /// </summary>
        /// <param name="addedRemoteDomainId">Added domain id.</param>
        /// <param name="addedRemoteDomainInformationsList">List of informations concerning the added domain.</param>
        public void NotifyDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
        {
            foreach (IArchitectureElement element in loadedModules.Values)
            {
                element.NotifyDomainAdded(addedRemoteDomainId, addedRemoteDomainInformationsList);
            }
        }

        /// <summary>
        /// Implementation of ISynchronizationListener method.
        /// </summary>
        /// <param name="removedRemoteDomainId">Added domain id.</param>
        public void NotifyDomainRemoved(string removedRemoteDomainId)
        {
            foreach (IArchitectureElement element in loadedModules.Values)
            {
                element.NotifyDomainRemoved(removedRemoteDomainId);
            }
        }

        /// <summary>
        /// update the dynamic modules.
        /// </summary>
        /// <param name="modulesToUnload">List of module ids to unload.</param>
        /// <param name="modulesToLoad">Modules topology to load.</param>
        /// <param name="modulesContext">Modules context to load.</param>
        /// <returns>retourne booléen true si aucune erreur sinon false</returns>
        public bool UpdateDynamicModules(List<string> modulesToUnload, string modulesToLoad, string modulesContext)
        {
            bool result = true;
            // si la commande peut être lancée.
            if (kernel.StatesManager.FunctionCanBeLaunched(Functions.ArchiLayer_UpdateDynamicModules))
            {
                // TOPOLOGY_CHANGE_REQUESTED is set only around the update. DoUpdateDynamicModules
                // catches its own exceptions, so the condition is always reset afterwards.
                kernel.StatesManager.ChangeCondition(Conditions.TOPOLOGY_CHANGE_REQUESTED, true);
                result = DoUpdateDynamicModules(modulesToUnload, modulesToLoad, modulesContext);
                kernel.StatesManager.ChangeCondition(Conditions.TOPOLOGY_CHANGE_REQUESTED, false);
            }
            return result;
        }

        /// <summary>
        /// Post-initialize new loaded modules.
        /// </summary>
        public void PostInitializeDynamicModules()
        {
            // This goes over the whole ordered list, so modules that were already loaded are
            // post-initialized again as well as the new ones.
            for (int i = 0; i < orderedArchitectureElementsToInitialize.Count; i++)
            {
                IArchitectureElement element = orderedArchitectureElementsToInitialize[i];
                element.PostInitialize();
            }
        }

        /// <summary>
        /// If update fails, return false, otherwise return true.
        /// </summary>
        /// <param name="modulesToUnload"></param>
        /// <param name="modulesToLoad"></param>
        /// <param name="modulesContext"></param>
        /// <returns></returns>
        private bool DoUpdateDynamicModules(List<string> modulesToUnload, string modulesToLoad, string modulesContext)
        {
            bool result = true;
            try
            {
                // unload selected modules.
                if (modulesToUnload != null)
                {
                    // Modules are unloaded before the new topology loads, so a new module can
                    // reuse the id of one that was just unloaded.
                    UnloadDynamicallyLoadedModules(modulesToUnload);
                }

                // load new modules topology.
                if (modulesToLoad != null)
                {
                    // A failure partway through leaves whatever was unloaded or loaded before the
                    // exception. The error is only reported as fatal, and false is returned.
                    LoadDynamicModulesTopology(modulesToLoad, modulesContext, true /*initialize new loaded modules*/);
                }
            }
            catch (Exception exception)
            {
                kernel.ServicesManager.NotifyError(ErrorLevel.FatalError, _EXCEPTION_UPDATE_DYNAMIC_MODULES_FAILED.Replace( "%1", GetExceptionMessage( exception ) ) );
                result = false;
            }
            return result;
        }

        /// <summary>
        /// Get complete exception inner message.
        /// </summary>
        /// <param name="exception"></param>
        /// <returns></returns>
        private string GetExceptionMessage(Exception exception)
        {
            string result = string.Empty;
            if (exception != null)
            {
                if (exception.InnerException != null)
                {
                    // The innermost exception is written first, followed by each outer one with
                    // its stack trace.
                    result += GetExceptionMessage(exception.InnerException);
                }
                result += System.Environment.NewLine + exception.Message + System.Environment.NewLine + exception.StackTrace;
            }
            return result;
        }

        /// <summary>
        /// Unload the dynamically loaded modules.
        /// </summary>
        /// <param name="modulesIdsToUnload">Ids of the dynamic modules to unload</param>
        private void UnloadDynamicallyLoadedModules(IEnumerable<string> modulesIdsToUnload)
        {
            List<IArchitectureElement> listOfModulesToUnload = new List<IArchitectureElement>();
            // for each module to remove.
            foreach (string moduleId in modulesIdsToUnload)
            {
                // if the module supplied for unloading is part of the dynamically loaded modules, we add it to the list
                // to be unloaded.
                if (loadedModules.ContainsKey(moduleId) && loadedDynamicModules.Contains(moduleId))
                {
                    listOfModulesToUnload.Add(loadedModules[moduleId]);
                }
            }
            // notify the modules that it will be zeased.
            NotifyReleaseRequested(listOfModulesToUnload);
            // do the unloading operation of the dynamic module.
            PrepareToRelease(listOfModulesToUnload);

            // remove references of unloaded modules.
            foreach (string moduleId in modulesIdsToUnload)
            {
                if (loadedDynamicModules.Contains(moduleId))
                {
                    loadedModules.Remove(moduleId);
                    loadedDynamicModules.Remove(moduleId);
                }
            }
        }

        /// <summary>
        /// Load dynamic modules and initialize only those that are loaded.
        /// </summary>
        /// <param name="modulesTopology">topology of the modules to be loaded</param>
        /// <param name="modulesContext">the context of the modules</param>
        /// <param name="initialize">Initialize newly loaded modules or not</param>
        public void LoadDynamicModulesTopology(string modulesTopology, string modulesContext, bool initialize)
        {
            // instantiate modules that are loaded from the topology.
            XmlDocument modulesTopologyDocument = new XmlDocument();
            // External resolution is off, so DTDs or entities in the supplied strings are not
            // fetched.
            modulesTopologyDocument.XmlResolver = null;
            // An empty string leaves the document without a root. The ChildNodes checks below then
            // skip loading, and CheckModulesConsistency sees no modules.
            if (!modulesTopology.Equals(string.Empty))
            {
                modulesTopologyDocument.InnerXml = modulesTopology;
            }
            // the manue context
            XmlDocument modulesContextDocument = new XmlDocument();
            modulesContextDocument.XmlResolver = null;
            if (!modulesContext.Equals(string.Empty))
            {
                modulesContextDocument.InnerXml = modulesContext;
            }

            // check that the modulefile contains modules and their context.
            CheckModulesConsistency(modulesTopologyDocument, modulesContextDocument);
            if (modulesTopologyDocument.ChildNodes.Count > 0)
            {
                LoadModulesTopology(modulesTopologyDocument);
            }
            if (modulesContextDocument.ChildNodes.Count > 0)
            {
                LoadModulesContext(modulesContextDocument);
            }
            // initialize new loaded modules.
            if (initialize)
                InitializeLoadedArchitectureElements();
        }

        /// <summary>
        /// Check that this file contains consistence modules and their contxt.
        /// </summary>
        /// <param name="modulesTopology">modules topology</param>
        /// <param name="modulesContext">modules context</param>
        private void CheckModulesConsistency(XmlNode modulesTopology, XmlNode modulesContext)
        {
            //créer une liste de module id
            XmlNodeList modules = modulesTopology.SelectNodes(_MODULE_ELEMENTS_XPATH);
            XmlNodeList moduleContexts = modulesContext.SelectNodes(_MODULECONTEXT_ELEMENTS_XPATH);

            List<string> ids = new List<string>();
            foreach (XmlElement module in modules)
            {
                string Id = XmlUtils.GetSafeAttribute(module, _MODULE_ID_ATTRIBUTE_NAME);
                // A duplicate id within the same topology is rejected here, before
                // LoadModulesTopology sees it.
                if (ids.Contains(Id))
                {
                    throw new Exception( _EXCEPTION_MODULE_ALREADY_LOADED.Replace( "%1", Id ) );
                }
                ids.Add(Id);
            }

            //retirer les modules ayant un contexte de la liste.
            foreach (XmlElement moduleContext in moduleContexts)
            {
                string Id = XmlUtils.GetSafeAttribute(moduleContext, _MODULECONTEXT_MODULEID_ATTRIBUTE_NAME);
                // A second context for the same module fails here, because the first one already
                // removed its id.
                if (!ids.Contains(Id))
                {
                    throw new Exception( _EXCEPTION_MODULE_DOES_NOT_EXIST.Replace( "%1", Id ) );
                }
                ids.Remove(Id);
            }

            // s'il reste des modules sans contexte c'est qu'il y a une erreur.
            if (ids.Count > 0)
            {
                string displayedList = string.Empty;
                ids.ForEach(delegate(string name)
                {
                    if (!displayedList.Equals(string.Empty))
                    {
                        displayedList += ", ";
                    }
                    displayedList += name;
                });
                throw new Exception( _EXCEPTION_MODULES_DO_NOT_EXIST.Replace( "%1", displayedList ) );
            }
        }

        #region IArchitectureElementOwner Membres

        /// <summary>
        /// Get the identity of the owner.
        /// </summary>
        public string Id
        {
            get
            {
                return id;
            }
            set
            {
                id = value;
            }
        }

        /// <summary>
        /// It is the same Id as Id !!!
        /// WARNING DOUBLONS...
        /// </summary>
        public string FullId
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// List of consumed ports.
        /// </summary>
        /// <param name="architectureElementId">Id of the architecture element that can get the consumed port.</param>
        /// <param name="consumedPortId">Id of the consumed port to register.</param>
        /// <param name="consumedportType">Type of the consumed port to register.</param>
        public void RegisterConsumedPort(string architectureElementId, string consumedPortId, Type consumedportType)
        {
            if (!modulesConsumedPorts.ContainsKey(architectureElementId))
            {
                modulesConsumedPorts[architectureElementId] = new Dictionary<string, Type>();
            }
            Dictionary<string, Type> currentModuleConsumedPort = modulesConsumedPorts[architectureElementId];
            // The first registration of a port id wins. Later registrations with the same id are
            // ignored silently and do not replace the type.
            if (!currentModuleConsumedPort.ContainsKey(consumedPortId))
            {
                currentModuleConsumedPort.Add(consumedPortId, consumedportType);
            }
        }

        /// <summary>
        /// List of provided ports.
        /// </summary>
        /// <param name="architectureElementId">Id of the architecture element that can provide the functional port.</param>
        /// <param name="providedPortId">Id of the provided port to register.</param>
        /// <param name="providedPort">Instancied functional port provided by a module.</param>
        public void RegisterProvidedPort(string architectureElementId, string providedPortId, IFunctionalPort providedPort)
        {
            if (!modulesProvidedPorts.ContainsKey(architectureElementId))
            {
                modulesProvidedPorts[architectureElementId] = new Dictionary<string, IFunctionalPort>();
            }
            Dictionary<string, IFunctionalPort> currentModuleProvidedPort = modulesProvidedPorts[architectureElementId];
            // The first provided port instance registered under an id is kept. A later one with
            // the same id is ignored.
            if (!currentModuleProvidedPort.ContainsKey(providedPortId))
            {
                currentModuleProvidedPort.Add(providedPortId, providedPort);
            }
        }

        /// <summary>
        /// Unregister consumed ports.
        /// </summary>
        /// <param name="architectureElementId">Id of the architecture element for which the consumed ports will be removed.</param>
        public void UnregisterConsumedPorts(string architectureElementId)
        {
            if (modulesConsumedPorts.ContainsKey(architectureElementId))
            {
                modulesConsumedPorts.Remove(architectureElementId);
            }
        }

        /// <summary>
        /// Unregister provided ports.
        /// </summary>
        /// <param name="architectureElementId">Id of the architecture element for which the provided ports will be removed.</param>
        public void UnregisterProvidedPorts(string architectureElementId)
        {
            if (modulesProvidedPorts.ContainsKey(architectureElementId))
            {
                modulesProvidedPorts.Remove(architectureElementId);
            }
        }

        /// <summary>
        /// Stop all the loaded modules.
        /// </summary>
        public void StopAllModules()
        {
            foreach (IArchitectureElement architectureElement in loadedModules.Values)
            {
                architectureElement.Stop();
            }
        }

        /// <summary>
        /// Start all the loaded modules.
        /// </summary>
        public void StartAllModules()
        {
            // clone la list pour itérer dessus au cas où la liste Modules est impactée en cours d'itération.
            Dictionary<string, IArchitectureElement> loadedElementsCloned = new Dictionary<string, IArchitectureElement>(loadedModules);
            foreach (IArchitectureElement architectureElement in loadedElementsCloned.Values)
            {
                // on arrète le start lorsqu'un module le désigne.
                Module module = (Module)architectureElement;
                // Starting stops at the first module that is already started. Modules after it in
                // dictionary order are not started.
                if (module.IsStarted)
                {
                    break;
                }
                architectureElement.Start();
            }
        }

        /// <summary>
        /// Save the accurate data of each module.
        /// </summary>
        /// <returns></returns>
        public XmlDocument SaveModulesData()
        {
            XmlDocument resultDocument = new XmlDocument();
            XmlElement result = resultDocument.CreateElement( _SAVEDDATA_ELEMENT_NAME);
            result.SetAttribute( _SAVEDDATA_NAME_ATTRIBUTE_NAME, id);
            result.SetAttribute( _SAVEDDATA_VERSION_ATTRIBUTE_NAME, elementVersion.ToString());
            result.SetAttribute( _SAVEDDATA_COMPATIBILITY_VERSION_ATTRIBUTE_NAME, dataCompatibilityVersion.ToString());
            foreach (string moduleId in loadedModules.Keys)
            {
                // Dynamically loaded modules are never saved. Only modules from the static
                // topology appear in saved data.
                if (!loadedDynamicModules.Contains(moduleId))
                {
                    loadedModules[moduleId].Save(result);
                }
            }
            // The inner SavedData is compressed into the text of a ZippedSavedData element.
            // LoadModulesData reverses this using the same FilesManager pair.
            string resultToCompress = FilesManager.Compress(result.OuterXml);
            XmlDocument standardSavedDataDocument = new XmlDocument();
            XmlElement standardSavedData = standardSavedDataDocument.CreateElement( _ZIPSAVEDDATA_ELEMENT_NAME);
            // The wrapper repeats the name and versions, so they can be read without
            // decompressing. LoadModulesData still checks the inner copy.
            standardSavedData.SetAttribute( _SAVEDDATA_NAME_ATTRIBUTE_NAME, id);
            standardSavedData.SetAttribute( _SAVEDDATA_VERSION_ATTRIBUTE_NAME, elementVersion.ToString());
            standardSavedData.SetAttribute( _SAVEDDATA_COMPATIBILITY_VERSION_ATTRIBUTE_NAME, dataCompatibilityVersion.ToString());
            XmlText data = standardSavedDataDocument.CreateTextNode(resultToCompress);
            standardSavedData.AppendChild(data);
            standardSavedDataDocument.AppendChild(standardSavedData);
            return standardSavedDataDocument;
        }

        /// <summary>
        /// Unload architecture elements of the loaded topology.
        /// </summary>
        public void UnloadModules()
        {
            // clone the list of loaded architecture elements.
            List<IArchitectureElement> modulesRemovedFromTopology = new List<IArchitectureElement>(loadedModules.Values);
            // All modules get BeforeRelease first, then all get PrepareToRelease, the same
            // two-phase order used for dynamic unloads.
            NotifyReleaseRequested(modulesRemovedFromTopology);
            PrepareToRelease(modulesRemovedFromTopology);
            modulesRemovedFromTopology.Clear();

            loadedModules.Clear();
            loadedDynamicModules.Clear();
            modulesConsumedPorts.Clear();
            modulesProvidedPorts.Clear();
            initializationDependencies.Clear();
            orderedArchitectureElementsToInitialize.Clear();
            // converterInformations is set only by a static topology. Calling this after only a
            // dynamic load would throw NullReferenceException.
            converterInformations.Clean();
        }

        /// <summary>
        /// Prepare to leave an architecure element tree.
        /// </summary>
        /// <param name="listOfModulesToUnload">List of architecure element to leave.</param>
        private void NotifyReleaseRequested(IEnumerable<IArchitectureElement> listOfModulesToUnload)
        {
            foreach (IArchitectureElement architectureElement in listOfModulesToUnload)
            {
                architectureElement.BeforeRelease();
            }
        }

        /// <summary>
        /// Ask an architecure element tree to leave.
        /// </summary>
        /// <param name="listOfModulesToUnload">List of architecure element to leave.</param>
        private void PrepareToRelease(IEnumerable<IArchitectureElement> listOfModulesToUnload)
        {
            foreach (IArchitectureElement architectureElement in listOfModulesToUnload)
            {
                string architecElementFullId = architectureElement.FullId;
                architectureElement.PrepareToRelease();
            }
        }

        /// <summary>
        /// Release object for UnloadDynamicModules.
        /// </summary>
        /// <remarks>
        /// When released remove kernel access.
        /// </remarks>
        public void Release()
        {
            // After Release, any call that uses kernel, such as NotifyErrorMessage or
            // UpdateDynamicModules, throws NullReferenceException.
            kernel = null;
        }

        #endregion


        #region IModule Membres (copie et adaptation de Module.cs)

        /// <summary>
        /// Implementation of IArchitectureElementManager method.
        /// </summary>
        /// <remarks>
        /// There is no module.config in this case so only internal element data folder is give.
        /// </remarks>
        public string DataFolderRelativePath
        {
            get
            {
                return string.Empty;
            }
        }

        /// <summary>
        /// Implementation of IModule method.
        /// </summary>
        /// <param name="errorMessage"></param>
        public void NotifyErrorMessage(ErrorMessage errorMessage)
        {
            // The last message is stored, and LoadModulesData uses it to stop loading module data
            // once an error has been reported.
            errorMessageReceived = errorMessage;
            kernel.ServicesManager.NotifyError(ErrorLevel.FatalError, errorMessageReceived.Message);
        }
        #endregion
    }
}
