/*
 * Loads a module of bricks from XML, wires the bricks' ports together, and forwards lifecycle
 * calls to the loaded bricks. OnLoad reads the module definition and builds each brick by
 * reflection from its own config file, passing this module as the brick's owner. It then calls
 * BuildInternalLinks, which reads the provided and consumed port dictionaries that
 * RegisterProvidedPort and RegisterConsumedPort fill. Each link joins two bricks, publishes a
 * brick port to this module's owner, or records which bricks wait for an external port that
 * SetConsumedPort hands over later. Start, stop, save, release and notifications go to every
 * brick, saved data and contexts are routed by brick id, and several steps add their elapsed time
 * to a static duration shared by all modules.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Reflection;
using System.Xml;
using System.Xml.Schema;
using System.IO;
using ArchitectureLayer.Architecture.Serialization;
using ArchitectureLayer.Architecture.Shared;
using CommonTools.IO;
using ArchitectureLayer.Languages;

namespace ArchitectureLayer.Architecture
{
    /// <summary>
    /// Plays two roles: it is an element owned by its own owner, and through
    /// IArchitectureElementOwner it is the owner that receives port registrations for its bricks.
    /// </summary>
    internal class Module : ArchitectureElement, IArchitectureElementOwner, IModule
    {
        public Module()
        {
        }
        /// <summary>
        /// Keyed by the id attribute of each Brick declaration, so two declarations with the same
        /// id make Add throw ArgumentException during OnLoad.
        /// </summary>
        private readonly Dictionary<string, IArchitectureElement> loadedBricks = new Dictionary<string, IArchitectureElement>(); //List of bricks contained in the module
        /// <summary>
        /// The outer key is the id of the registering element and the inner key is the port id.
        /// RegisterProvidedPort fills it, and BuildInternalLinks reads it to resolve
        /// InternalProvidedPort link ends.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, IFunctionalPort>> brickProvidedPorts = new Dictionary<string, Dictionary<string, IFunctionalPort>>(); //List of bricks provided ports
        /// <summary>
        /// Same layout as the provided ports, but it holds only owner, port id and expected type,
        /// because a consumed port gets its instance only when a provider is linked to it.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, TargetPortInformation>> brickConsumedPorts = new Dictionary<string, Dictionary<string, TargetPortInformation>>(); //List of bricks consumed ports
        /// <summary>
        /// Each external port id maps to exactly one brick port, and PublishBrickPort throws on a
        /// second publication under the same id.
        /// </summary>
        private readonly Dictionary<string, IFunctionalPort> moduleProvidedPorts = new Dictionary<string, IFunctionalPort>(); //List of module provided ports (brick ports that are provided outside the module)
        /// <summary>
        /// One external id can feed several brick consumed ports, hence the list. SetConsumedPort
        /// hands the same provided port to every entry.
        /// </summary>
        private readonly Dictionary<string, List<TargetPortInformation>> moduleConsumedPortInformations = new Dictionary<string, List<TargetPortInformation>>(); //List on informations to build consumed ports instances that need to be filled when external consumed port is set
        private readonly Dictionary<int, Dictionary<string, string>> translationsFiles = new Dictionary<int, Dictionary<string, string>>(); //List of languages files of this module (key : numeric language id, value : dico
        /// <summary>
        /// Static, so one total is shared by all Module instances. It sums the wall-clock time
        /// spent in OnLoad, OnLoadData, PrepareToInitialize, Start and OnLoadContext.
        /// </summary>
        protected static TimeSpan totalDuration = TimeSpan.Zero;
        protected override void OnLoad(XmlDocument architectureElementConfiguration)
        {
            DateTime startTime = DateTime.Now;
            
            XmlElement moduleDefinitionRootElement = architectureElementConfiguration.DocumentElement;
            // A document with no root element has a null DocumentElement and is rejected here, as
            // is any root not named ModuleDefinition.
            if (moduleDefinitionRootElement == null || !architectureElementConfiguration.DocumentElement.Name.Equals(_MODULEDEFINITION_ELEMENT_NAME))
            {
                throw new XmlSchemaValidationException(_EXCEPTION_NO_MODULEDEFINITION);
            }

            //============================== Build bricks instances ========================================================
            XmlNodeList bricksDeclarations = moduleDefinitionRootElement.SelectNodes(_BRICK_ELEMENTS_XPATH);
            // The XPath starts with //, so Brick elements under any Bricks element anywhere in the
            // document are built, in document order.
            foreach (XmlElement brickDeclaration in bricksDeclarations)
            {
                string brickId = XmlUtils.GetSafeAttribute(brickDeclaration, _BRICK_ID_ATTRIBUTE_NAME);
                string brickConfigPath = XmlUtils.GetSafeAttribute(brickDeclaration, _BRICK_CONFIGPATH_ATTRIBUTE_NAME);
                // The brick config path from the declaration is resolved against this module's
                // data location to get the file that is actually read.
                string brickConfigDataPath = kernel.GetFullAbsoluteDataPath(this, brickConfigPath);
                // This relative path is reduced to a folder path and passed to the brick's Load
                // along with its configuration.
                string brickConfigTreeViewPath = Path.Combine(DataFolderRelativePath, brickConfigPath);
                brickConfigTreeViewPath = FilesManager.GetFolderPathOfFile(brickConfigTreeViewPath);
                XmlDocument brickConfiguration = new XmlDocument();
                // When there is no kernel, the configuration stays an empty document, and the
                // LoadedFrom check below then throws.
                if (kernel != null)
                {
                    brickConfiguration = kernel.FilesManager.BuildXmlDocument(brickConfigDataPath, brickConfiguration);
                }
                XmlNodeList loadedFromDeclarationList = brickConfiguration.SelectNodes(_LOADEDFROM_ELEMENTS_XPATH);
                // A brick config must contain at least one LoadedFrom element; only the first one
                // is used.
                if (loadedFromDeclarationList.Count < 1)
                {
                    throw new XmlSchemaValidationException(_EXCEPTION_NO_LOADEDFROM);
                }
                XmlElement loadedFromDeclaration = loadedFromDeclarationList[0] as XmlElement;
                string instanciationType = XmlUtils.GetSafeAttribute(loadedFromDeclaration, "type");
                string instanciationAssemblyPath = XmlUtils.GetSafeAttribute(loadedFromDeclaration, "assemblyPath");
                // The assembly path from the brick config is resolved against the bin folder
                // before the type is loaded from it.
                instanciationAssemblyPath = kernel.GetFullAbsoluteBinPath(instanciationAssemblyPath);
                // The created object is cast with as, so a type that does not implement
                // IArchitectureElement gives null instead of an InvalidCastException.
                IArchitectureElement brickInstance = CsUtils.InstanciateByReflection(instanciationAssemblyPath, instanciationType) as IArchitectureElement;
                // The brick is loaded with this module as owner and with its id, configuration and
                // folder path.
                brickInstance.Load(this, kernel, brickId, brickConfiguration, brickConfigTreeViewPath);
                // The brick is added only after its Load returns, so a brick whose Load throws is
                // never added to loadedBricks.
                loadedBricks.Add(brickId, brickInstance);
            }

            //============================== Build internal links from bricks to bricks and/or from bricks to module ======================
            BuildInternalLinks(moduleDefinitionRootElement);
            // The time spent building links is included in this load's duration, because it is
            // measured after BuildInternalLinks returns.
            DateTime endTime = DateTime.Now;
            TimeSpan partialDuration =  endTime - startTime;
            totalDuration += partialDuration;
        }

        /// <summary>
        /// Each Link needs exactly two element children. The first must be InternalProvidedPort or
        /// ExternalConsumedPort, and the second InternalConsumedPort or ExternalProvidedPort.
        /// Internal to internal calls LinkTwoBricks, internal to external calls PublishBrickPort,
        /// external to internal calls StoreModuleConsumedPortLinkInformations, and external to
        /// external throws. Links are handled in document order, and a throwing link stops the loop
        /// while earlier links stay in effect.
        /// </summary>
        private void BuildInternalLinks(XmlElement moduleDefinitionElement)
        {
            //============================ Build all links =================================================
            XmlNodeList links = moduleDefinitionElement.SelectNodes(_LINK_ELEMENTS_XPATH);
            foreach (XmlElement linkOrder in links)
            {
                XmlElement firstLink = linkOrder.FirstChild as XmlElement;
                XmlElement secondLink = linkOrder.LastChild as XmlElement;
                // ChildNodes counts every child node, not just elements, so a comment placed
                // inside a Link makes the count differ from 2 and the link is rejected.
                if (firstLink == null || linkOrder.ChildNodes.Count != 2 || secondLink == null)
                {
                    // In the message, %1 becomes the link's own XML and %2 this module's id.
                    throw new XmlSchemaValidationException(_EXCEPTION_MODULECONFIG_INVALID_LINK_DEFINITION.Replace("%1", linkOrder.OuterXml).Replace("%2", id));
                }

                bool isFirstLinkBrickPort = false; //first link is a brick port (not an external port)
                bool isSecondLinkBrickPort = false; //second link is a brick port (not an external port)
                string firstLinkPortOwnerId = string.Empty; //first brick port owner id value
                string firstLinkPortId = string.Empty; //first brick port id value
                string secondLinkPortOwnerId = string.Empty; //second brick port owner id value
                string secondLinkPortId = string.Empty; //second brick port id value
                string firstLinkExternalPortId = string.Empty; //if first link is a module port, external port name
                string secondLinkExternalPortId = string.Empty; //if second link is a module port, external port name
                //First link portion inspection
                if (firstLink.Name.Equals(_INT_PROVIDEDPORT_ELEMENT_NAME))
                {//The first link is a brick port
                    firstLinkPortOwnerId = XmlUtils.GetSafeAttribute(firstLink, _INT_PORT_OWNERID_ATTRIBUTE_NAME);
                    firstLinkPortId = XmlUtils.GetSafeAttribute(firstLink, _INT_PORT_PORTID_ATTRIBUTE_NAME);
                    isFirstLinkBrickPort = true;
                }
                else if (firstLink.Name.Equals(_EXT_CONSUMEDPORT_ELEMENT_NAME))
                {//The first link is an external port
                    firstLinkExternalPortId = XmlUtils.GetSafeAttribute(firstLink, _EXT_PORT_PORTID_ATTRIBUTE_NAME);
                }
                else
                {//Unrecognized link type
                    throw new XmlSchemaValidationException(_EXCEPTION_MODULECONFIG_INVALID_LINK_DEFINITION.Replace("%1", linkOrder.OuterXml).Replace("%2", id));
                }
                //SecondLink portion inspection
                if (secondLink.Name.Equals(_INT_CONSUMEDPORT_ELEMENT_NAME))
                {//The second link is a brick port
                    secondLinkPortOwnerId = XmlUtils.GetSafeAttribute(secondLink, _INT_PORT_OWNERID_ATTRIBUTE_NAME);
                    secondLinkPortId = XmlUtils.GetSafeAttribute(secondLink, _INT_PORT_PORTID_ATTRIBUTE_NAME);
                    isSecondLinkBrickPort = true;
                }
                else if (secondLink.Name.Equals(_EXT_PROVIDEDPORT_ELEMENT_NAME))//The second link is an external port
                {
                    secondLinkExternalPortId = XmlUtils.GetSafeAttribute(secondLink, _EXT_PORT_PORTID_ATTRIBUTE_NAME);
                }
                else
                {//Unrecognized link type
                    throw new XmlSchemaValidationException(_EXCEPTION_MODULECONFIG_INVALID_LINK_DEFINITION.Replace("%1", linkOrder.OuterXml).Replace("%2", id));
                }

                //====================== Built a link on one of the four cases ==================================
                if (isFirstLinkBrickPort)
                {//The first link is a brick port
                    // The port must have been registered under exactly this owner id and port id.
                    // Either lookup failing throws with both ids and the link XML in the message.
                    if (!brickProvidedPorts.ContainsKey(firstLinkPortOwnerId) || !brickProvidedPorts[firstLinkPortOwnerId].ContainsKey(firstLinkPortId)) //test if the port exists
                    {
                        throw new Exception(_EXCEPTION_UNEXISTING_BRICK_PROVIDED_PORT.Replace("%1", firstLinkPortOwnerId).Replace("%2", firstLinkPortId).Replace("%3", linkOrder.OuterXml).Replace("%4", id));
                    }
                    IFunctionalPort firstLinkPortInstance = brickProvidedPorts[firstLinkPortOwnerId][firstLinkPortId];
                    if (isSecondLinkBrickPort)
                    {//From brick to brick 
                        // The consumer end is checked the same way against the consumed-port
                        // registrations.
                        if (!brickConsumedPorts.ContainsKey(secondLinkPortOwnerId) || !brickConsumedPorts[secondLinkPortOwnerId].ContainsKey(secondLinkPortId)) //test if port exists
                        {
                            throw new Exception(_EXCEPTION_UNEXISTING_BRICK_CONSUMED_PORT.Replace("%1", secondLinkPortOwnerId).Replace("%2", secondLinkPortId).Replace("%3", linkOrder.OuterXml).Replace("%4", id));
                        }
                        TargetPortInformation secondLinkPortInstance = brickConsumedPorts[secondLinkPortOwnerId][secondLinkPortId];
                        LinkTwoBricks(firstLinkPortInstance, secondLinkPortInstance);
                    }
                    else
                    {//From brick to module out : no connection but update some directories
                        // A provided port linked to an external id is not connected to anything
                        // inside the module; it is only exposed to the owner.
                        PublishBrickPort(firstLinkPortInstance, secondLinkExternalPortId);
                    }
                }
                else if (isSecondLinkBrickPort)
                {//The first link is a module port but not the second, no connection but update some directories
                    // The external consumed port has no instance yet, so only the brick's waiting
                    // information is checked and stored here.
                    if (!brickConsumedPorts.ContainsKey(secondLinkPortOwnerId) || !brickConsumedPorts[secondLinkPortOwnerId].ContainsKey(secondLinkPortId))
                    {
                        throw new Exception(_EXCEPTION_UNEXISTING_BRICK_CONSUMED_PORT.Replace("%1", secondLinkPortOwnerId).Replace("%2", secondLinkPortId).Replace("%3", linkOrder.OuterXml).Replace("%4", id));
                    }
                    TargetPortInformation secondLinkPortInstance = brickConsumedPorts[secondLinkPortOwnerId][secondLinkPortId];
                    StoreModuleConsumedPortLinkInformations(firstLinkExternalPortId, secondLinkPortInstance);
                }
                else
                {//No recognized port type
                    // This is reached only when both ends are external ports, which would connect
                    // nothing inside the module.
                    throw new Exception(_EXCEPTION_MODULECONFIG_INVALID_LINK_DEFINITION.Replace("%1", linkOrder.OuterXml).Replace("%2", id));
                }
            }
        }

        #region Links
        /// <summary>
        /// Build effective link between a producing port and a consumng port(both from the module)
        /// </summary>
        /// <param name="sourceBrickProvidedPort">producing port</param>
        /// <param name="targetBrickConsumedPortInformation">consuming port</param>
        private void LinkTwoBricks(IFunctionalPort sourceBrickProvidedPort, TargetPortInformation targetBrickConsumedPortInformation)
        {
            string sourcePortOwnerId = sourceBrickProvidedPort.Owner.FullId;
            string sourcePortId = sourceBrickProvidedPort.Id;
            string targetPortOwnerId = targetBrickConsumedPortInformation.OwnerId;
            string targetPortId = targetBrickConsumedPortInformation.ConsumedPortId;

            // IsInstanceOfType requires the provider object to be assignable to the consumed
            // port's declared type. For example, if that type is an interface, the provider's
            // class must implement it.
            if (!targetBrickConsumedPortInformation.ConsumedPortType.IsInstanceOfType(sourceBrickProvidedPort))
            {
                throw new Exception(_EXCEPTION_MODULECONFIG_LINK_BAD_TYPES.Replace("%1", id).Replace("%2", sourcePortOwnerId).Replace("%3", sourcePortId).Replace("%4", targetPortOwnerId).Replace("%5", targetPortId));
            }

            // The consuming brick is looked up by the owner id recorded at registration, so that
            // id must match a key of loadedBricks.
            loadedBricks[targetPortOwnerId].SetConsumedPort(targetPortId, sourceBrickProvidedPort);
        }


        /// <summary>
        /// Publish an internal brick port as a module port (build the configuration)
        /// </summary>
        /// <param name="sourceBrickProvidedPort">Port to publish</param>
        /// <param name="targetExternalPortId">external port corresponding to this port</param>
        private void PublishBrickPort(IFunctionalPort sourceBrickProvidedPort, string targetExternalPortId)
        {
            string sourcePortOwnerId = sourceBrickProvidedPort.Owner.FullId;
            string sourcePortId = sourceBrickProvidedPort.Id;
            // The existing comment names the rule; the message reports both the new port and the
            // one already published under this external id.
            if (moduleProvidedPorts.ContainsKey(targetExternalPortId)) //Control that the targetExternalPortName is not already in use
            {
                IFunctionalPort alreadyProvidedBrickPort = moduleProvidedPorts[targetExternalPortId];
                throw new Exception(_EXCEPTION_MODULECONFIG_LINK_DUPLICATED_SOURCE.Replace("%1", id).Replace("%2", targetExternalPortId).Replace("%3", sourcePortOwnerId).Replace("%4", sourcePortId).Replace("%5", alreadyProvidedBrickPort.Owner.Id).Replace("%6", alreadyProvidedBrickPort.Id));
            }
            // The brick port is stored locally and then registered with this module's owner under
            // this module's id, so from outside it appears as a port of the module itself.
            moduleProvidedPorts.Add(targetExternalPortId, sourceBrickProvidedPort);
            elementOwner.RegisterProvidedPort(id, targetExternalPortId, sourceBrickProvidedPort);
        }

        /// <summary>
        /// Store informations about connection between an external port and a brick's port
        /// </summary>
        /// <param name="sourceExternalPortIdValue">id of external module port</param>
        /// <param name="targetBrickConsumedPortInformation">Informations about brick port</param>
        private void StoreModuleConsumedPortLinkInformations(string sourceExternalPortIdValue, TargetPortInformation targetBrickConsumedPortInformation)
        {
            // The first link for an external id creates its list, and later links with the same id
            // append to it.
            if (!moduleConsumedPortInformations.ContainsKey(sourceExternalPortIdValue))
            {
                moduleConsumedPortInformations.Add(sourceExternalPortIdValue, new List<TargetPortInformation>());
            }         
            moduleConsumedPortInformations[sourceExternalPortIdValue].Add(targetBrickConsumedPortInformation);
            // The owner is called once per link, so an external id used by several links reaches
            // the owner several times, each with that link's consumed type.
            elementOwner.RegisterConsumedPort(id, sourceExternalPortIdValue, targetBrickConsumedPortInformation.ConsumedPortType);
        }

        /// <summary>
        /// The inner dictionary is created on first use. The first registration of a port id wins,
        /// and a later registration with the same id is ignored even if its type differs.
        /// </summary>
        public void RegisterConsumedPort(string architectureElementId, string consumedPortId, Type consumedportType)
        {
            if (!brickConsumedPorts.ContainsKey(architectureElementId))
            {
                brickConsumedPorts[architectureElementId] = new Dictionary<string, TargetPortInformation>();
            }
            Dictionary<string, TargetPortInformation> portsList = brickConsumedPorts[architectureElementId];
            if (!portsList.ContainsKey(consumedPortId))
            {
                TargetPortInformation consumedPort = new TargetPortInformation(architectureElementId, consumedPortId, consumedportType);
                portsList.Add(consumedPortId, consumedPort);
            }
        }

        /// <summary>
        /// Follows the same rule as RegisterConsumedPort: the first instance registered under an
        /// owner and port id is kept, and later ones are ignored.
        /// </summary>
        public void RegisterProvidedPort(string architectureElementId, string providedPortId, IFunctionalPort providedPort)
        {
            if (!brickProvidedPorts.ContainsKey(architectureElementId))
            {
                brickProvidedPorts[architectureElementId] = new Dictionary<string, IFunctionalPort>();
            }
            Dictionary<string, IFunctionalPort> portsList = brickProvidedPorts[architectureElementId];
            if (!portsList.ContainsKey(providedPortId))
            {
                portsList.Add(providedPortId, providedPort);
            }
        }

        /// <summary>
        /// Has no effect on the port dictionaries; OnPrepareToRelease clears them directly.
        /// </summary>
        public void UnregisterConsumedPorts(string architectureElementId)
        {
        }

        public void UnregisterProvidedPorts(string architectureElementId)
        {
        }
        #endregion Links

        /// <summary>
        /// Forwards to every loaded brick in dictionary enumeration order.
        /// </summary>
        public override void BeforeRelease()
        {
            foreach (IArchitectureElement content in loadedBricks.Values)
            {
                content.BeforeRelease();
            }
        }

        #region Lifecycle

        protected override void OnInitialize()
        {
            //nothing
        }

        /// <summary>
        /// Returns the paths of the files in this module's lang data folder. When the data folder
        /// is zipped, the listing comes from FilesManager; otherwise it comes from the file system.
        /// </summary>
        private string[] FillTranslationsDico()
        {
            string[] filesPathList = null;
            string langFolder = kernel.GetFullAbsoluteDataPath(this, "lang");
            bool dir = false;
            if (kernel != null && kernel.FilesManager.DataFolderZipped)
            {
                dir = kernel.FilesManager.IsDirectory(langFolder);
                if (dir)
                {
                    filesPathList = kernel.FilesManager.GetAbsoulteDataPathFromZip(langFolder);
                }
            }
            else
            {
                dir = Directory.Exists(langFolder);
                if (dir)
                {
                    filesPathList = Directory.GetFiles(langFolder);
                }
            }
            // The result stays null when no lang folder exists, and Start passes it as it is to
            // AddTranslationsFromFiles.
            return filesPathList;
        }

        protected override void OnLoadData(XmlElement moduleSavedData)
        {
            DateTime startTime = DateTime.Now;
            // The element must be named ModuleData. When it is null, the message gets an empty
            // string in place of the XML.
            if (moduleSavedData == null || !moduleSavedData.Name.Equals(_MODULEDATA_ELEMENT_NAME))
            {
                throw new XmlSchemaValidationException(_EXCEPTION_MODULEDATA_CORRUPTED.Replace("%1", moduleSavedData == null ? string.Empty : moduleSavedData.OuterXml));
            }
            string savedDataModuleId = XmlUtils.GetSafeAttribute(moduleSavedData, _MODULEDATA_MODULEID_ATTRIBUTE_NAME);
            if (!savedDataModuleId.Equals(id)) //test that savedData are related to this module and not a brick of a one brick application
            {
                throw new Exception(_EXCEPTION_WRONG_MODULEDATA.Replace("%1", savedDataModuleId).Replace("%2", id));
            }

            // Incompatible data makes the method return silently, so no brick receives saved data
            // and the elapsed time is not added.
            bool compatible = CheckDataCompatibility(moduleSavedData);
            if (!compatible)
            {
                return;
            }

            // These are the converters that lead from the saved compatibility version to the
            // current one; each one is applied in list order.
            List<SerializationConverterInformation> conversionsList = converterInformations.GetConverters(SavedCompatibilityVersion);

            //build conversion XML structure
            XmlElement currentCreatedElement = moduleSavedData;
            // Each converter reads the previous element and writes a new ModuleData appended next
            // to the original under the same parent. For example, converters from 1 to 2 and from
            // 2 to 3 create two new elements, and bricks read from the last one. With an empty
            // list, the bricks read the original element.
            foreach (SerializationConverterInformation converterInformation in conversionsList)
            {
                XmlElement oldCreatedElement = currentCreatedElement;
                currentCreatedElement = moduleSavedData.OwnerDocument.CreateElement(_MODULEDATA_ELEMENT_NAME);
                moduleSavedData.ParentNode.AppendChild(currentCreatedElement);
                currentCreatedElement.SetAttribute("version", converterInformation.ToVersion.ToString());
                currentCreatedElement.SetAttribute(_MODULEDATA_MODULEID_ATTRIBUTE_NAME, id);
                ISerializationConverter converter = converterInformation.LoadConverter();
                try
                {
                    converter.Convert(oldCreatedElement, currentCreatedElement);
                }
                catch (Exception e)
                {
                    // Only the converter's message is kept in the new exception, along with the
                    // versions it was converting between.
                    throw new Exception(_EXCEPTION_CONVERSION_CANCELED.Replace("%1", converterInformation.FromVersion.ToString()).Replace("%2", converterInformation.ToVersion.ToString()).Replace("%3", e.Message));
                }
            }
            errorMessageReceived = null;
            XmlNodeList bricksSavedDatas = currentCreatedElement.SelectNodes(_BRICKDATA_ELEMENTS_XPATH);
            foreach (XmlElement brickSavedData in bricksSavedDatas)
            {
                string savedDataBrickId = XmlUtils.GetSafeAttribute(brickSavedData, _BRICKCONTEXT_BRICKID_ATTRIBUTE_NAME);
                // Saved data for a brick id that was not loaded is skipped without error.
                if (loadedBricks.ContainsKey(savedDataBrickId))
                {
                    loadedBricks[savedDataBrickId].LoadData(brickSavedData);
                }
                // errorMessageReceived is set by NotifyErrorMessage and is reset before this
                // loop. Once any brick reports an error, this loop stops after the current brick
                // and skips the rest of this load.
                if (errorMessageReceived != null)
                {
                    break;
                }
            }
            DateTime endTime = DateTime.Now;
            TimeSpan partialDuration = endTime - startTime;
            totalDuration += partialDuration;
        }

        /// <summary>
        /// Registers this module with an empty dependency list and then lets each brick register
        /// its own dependencies.
        /// </summary>
        public override void PrepareToInitialize()
        {
            DateTime startTime = DateTime.Now;
            kernel.ModulesManager.RegisterInitializationDependencies(this, new List<IArchitectureElement>()); //no initialization dependencies
            foreach (IArchitectureElement content in loadedBricks.Values)
            {
                content.PrepareToInitialize();
            }
            DateTime endTime = DateTime.Now;
            TimeSpan partialDuration = endTime - startTime;
            totalDuration += partialDuration;
        }

        /// <summary>
        /// Forwards to each loaded brick once all data has been loaded.
        /// </summary>
        protected override void OnPostLoadData()
        {
            foreach (IArchitectureElement part in loadedBricks.Values)
            {
                part.PostLoadData();
            }
        }

        /// <summary>
        /// The steps run in this order: release every provided port, ask the owner to drop this
        /// module's ports, let bricks prepare, unregister this module from the elements provider,
        /// then clear all dictionaries. The clearing comes last because the earlier steps still
        /// read the ports and bricks.
        /// </summary>
        protected override void OnPrepareToRelease()
        {
            foreach (Dictionary<string, IFunctionalPort> ports in brickProvidedPorts.Values)
            {
                foreach (IFunctionalPort port in ports.Values)
                {
                    port.Release();
                }
            }

            UnregisterFunctionalPorts();
            foreach (IArchitectureElement part in loadedBricks.Values)
            {
                part.PrepareToRelease();
            }
            kernel.ElementsProvider.UnregisterElement(FullId);

            brickProvidedPorts.Clear();
            brickConsumedPorts.Clear();
            moduleProvidedPorts.Clear();
            moduleConsumedPortInformations.Clear();
            loadedBricks.Clear();
            // Resetting the flag makes the next Start look up the languages manager and read the
            // translation files again.
            isFirstStart = true;
            if (translationsAdded && languagesgManager != null)
            {
                languagesgManager.RemoveTranslation(FullId);
            }
        }


        /// <summary>
        /// Asks the owner to drop the ports registered under this module's id, which covers those
        /// published by PublishBrickPort and StoreModuleConsumedPortLinkInformations.
        /// </summary>
        private void UnregisterFunctionalPorts()
        {
            elementOwner.UnregisterProvidedPorts(id);
            elementOwner.UnregisterConsumedPorts(id);
        }

        /// <summary>
        /// Writes a ModuleData element carrying the module id, element version and compatibility
        /// version. Each brick then appends its own data inside it, in dictionary order, which
        /// OnLoadData later reads back by brick id.
        /// </summary>
        public override void Save(XmlElement parentData)
        {
            XmlElement moduleSavedData = parentData.OwnerDocument.CreateElement(_MODULEDATA_ELEMENT_NAME);
            moduleSavedData.SetAttribute(_MODULEDATA_MODULEID_ATTRIBUTE_NAME, id);
            moduleSavedData.SetAttribute(_MODULEDATA_VERSION_ATTRIBUTE_NAME, elementVersion.ToString());
            moduleSavedData.SetAttribute(_COMPATIBILITY_VERSION_ATTRIBUTE_NAME, dataCompatibilityVersion.ToString());
            parentData.AppendChild(moduleSavedData);
            foreach (string brickHashKey in loadedBricks.Keys)
            {
                loadedBricks[brickHashKey].Save(moduleSavedData);
            }
        }

        #endregion


        /// <summary>
        /// Set an external provided port of this objet (provided by the owner of this module)
        /// </summary>
        /// <param name="consumedPortId">External provided port id value</param>
        /// <param name="functionalPort">Port provided externally</param>
        public override void SetConsumedPort(string consumedPortId, IFunctionalPort functionalPort)
        {
            //control that portId is a valid port Id for this module
            if (!moduleConsumedPortInformations.ContainsKey(consumedPortId))
            {
                // Only external ids that appeared as ExternalConsumedPort in a link are accepted.
                throw new Exception(_EXCEPTION_UNKNOWN_CONSUMED_PORT.Replace("%1", id).Replace("%2", consumedPortId));
            }
            List<TargetPortInformation> ports = moduleConsumedPortInformations[consumedPortId];
            foreach (TargetPortInformation inf in ports)
            {
                // Every brick that waits on this external id receives the same provided port
                // instance.
                loadedBricks[inf.OwnerId].SetConsumedPort(inf.ConsumedPortId, functionalPort);
            }
        }

        #region Lifecycle

        /// <summary>
        /// True until the first Start and again after release; it makes translations load only once
        /// per load cycle.
        /// </summary>
        private bool isFirstStart = true;
        public override void Start()
        {
            DateTime startTime = DateTime.Now;
            if (isFirstStart)
            {
                isFirstStart = false;
                IList<ILanguagesManager> languagesManagers = kernel.ElementsProvider.GetElements<ILanguagesManager>();
                // Translations are added only when exactly one languages manager exists. With none
                // or several, nothing is added and translationsAdded stays false.
                if (languagesManagers.Count == 1)
                {
                    languagesgManager = languagesManagers[0];
                    languagesgManager.AddTranslationsFromFiles(FullId, FillTranslationsDico());
                    translationsAdded = true;
                }
            }
            foreach (IArchitectureElement content in loadedBricks.Values)
            {
                content.Start();
            }
            // Set only after every brick has started, so if a brick's Start throws, IsStarted
            // stays at its previous value.
            isModuleStarted = true;
            DateTime endTime = DateTime.Now;
            TimeSpan partialDuration = endTime - startTime;
            totalDuration += partialDuration;
        }

        /// <summary>
        /// Stops each brick in dictionary order and then clears the started flag.
        /// </summary>
        public override void Stop()
        {
            foreach (IArchitectureElement content in loadedBricks.Values)
            {
                content.Stop();
            }
            isModuleStarted = false;
        }

        #endregion


        /// <summary>
        /// Only direct BrickContext children are read. An unknown brick id throws. The brick gets
        /// the first child as its context, which is null when that child is not an element, and is
        /// then registered with the whole BrickContext element.
        /// </summary>
        protected override void OnLoadContext(XmlElement elementContext)
        {
            DateTime startTime = DateTime.Now;
            XmlNodeList brickContexts = elementContext.SelectNodes(_BRICKCONTEXT_ELEMENTS_XPATH);
            foreach (XmlElement brickContext in brickContexts)
            {
                string brickId = XmlUtils.GetSafeAttribute(brickContext, _BRICKCONTEXT_BRICKID_ATTRIBUTE_NAME);
                if (!loadedBricks.ContainsKey(brickId))
                {
                    throw new Exception(_EXCEPTION_UNKNOWN_BRICK.Replace("%1", FullId).Replace("%2", brickId));
                }
                XmlElement actualContext = brickContext.FirstChild as XmlElement;
                loadedBricks[brickId].LoadContext(actualContext);
                loadedBricks[brickId].RegisterElement(brickContext);
            }
            DateTime endTime = DateTime.Now;
            TimeSpan partialDuration = endTime - startTime;
            totalDuration += partialDuration;
        }

        #region Notifications
        /// <summary>
        /// Forwards the change to every loaded brick unchanged.
        /// </summary>
        public override void NotifyDomainInformationsListChanged(string domainId, List<string> addedInformations, List<string> removedInformations)
        {
            foreach (IArchitectureElement part in loadedBricks.Values)
            {
                part.NotifyDomainInformationsListChanged(domainId, addedInformations, removedInformations);
            }
        }

        /// <summary>
        /// Forwards the added domain and its information list to every loaded brick.
        /// </summary>
        public override void NotifyDomainAdded(string addedRemoteDomainId, List<string> addedRemoteDomainInformationsList)
        {
            foreach (IArchitectureElement part in loadedBricks.Values)
            {
                part.NotifyDomainAdded(addedRemoteDomainId, addedRemoteDomainInformationsList);
            }
        }


        /// <summary>
        /// Forwards the removal to every loaded brick.
        /// </summary>
        public override void NotifyDomainRemoved(string removedRemoteDomainId)
        {
            foreach (IArchitectureElement part in loadedBricks.Values)
            {
                part.NotifyDomainRemoved(removedRemoteDomainId);
            }
        }
        #endregion Notifications

        #region Accesseurs
        /// <summary>
        /// Reflects the last Start or Stop call on this module.
        /// </summary>
        public bool IsStarted
        {
            get { return isModuleStarted; }
        }
        #endregion


        private bool isModuleStarted;
        private bool translationsAdded;
        private ILanguagesManager languagesgManager;

        #region XPath Config file constants

        /// <summary>
        /// The messages use numbered placeholders that callers fill with string.Replace, which
        /// replaces every occurrence of each placeholder.
        /// </summary>
        private const string _EXCEPTION_NO_MODULEDEFINITION = "Module.config does not contain ModuleDefinition";
        private const string _EXCEPTION_NO_LOADEDFROM = "Brick.config does not contain LoadedFrom node";
        private const string _EXCEPTION_UNEXISTING_BRICK_PROVIDED_PORT = "Module %4 : brick provided port %1/%2 does not exist (link content : %3)";
        private const string _EXCEPTION_UNEXISTING_BRICK_CONSUMED_PORT = "Module %4 : brick consumed port %1/%2 does not exist (link content : %3)";
        private const string _EXCEPTION_MODULECONFIG_INVALID_LINK_DEFINITION = "Module %2 : module.config does not contain valid link definition (%1)";
        private const string _EXCEPTION_MODULECONFIG_LINK_BAD_TYPES = "Module %1 invalid link : %2/%3 ==> %4/%5";
        private const string _EXCEPTION_MODULECONFIG_LINK_DUPLICATED_SOURCE = "Module %1 external port %2 : duplicated source ==> %3/%4 # %5/%6";
        private const string _EXCEPTION_UNKNOWN_CONSUMED_PORT = "Module %1 does not require port %2";
        private const string _EXCEPTION_UNKNOWN_BRICK = "Module.context (%1): unknown brickId (%2)";
        private const string _EXCEPTION_MODULEDATA_CORRUPTED = "ModuleData corrupted (%1)";
        private const string _EXCEPTION_WRONG_MODULEDATA = "Wrong ModuleData name (%1 instead of %2)";
        private const string _EXCEPTION_MODULEDATA_VERSION_TOO_BIG = "ModuleData version (%1) is greater than the  supported version(%2)";
        private const string _EXCEPTION_CONVERSION_CANCELED = "ModuleData : canceled conversion from version %1 to version %2 (%3)";
        private const string _EXCEPTION_MODULEDATA_UNKNOWN_BRICKID = "ModuleData : unknown brickId (%1)";

        private const string _MODULEDEFINITION_ELEMENT_NAME = "ModuleDefinition";
        //############################################## Bricks #########################################################
        private const string _BRICK_ELEMENTS_XPATH = "//Bricks/Brick";
        private const string _BRICK_ID_ATTRIBUTE_NAME = "id";
        /// <summary>
        /// The attribute that holds the brick's config path is literally named brick.config.
        /// </summary>
        private const string _BRICK_CONFIGPATH_ATTRIBUTE_NAME = "brick.config";
        private const string _LOADEDFROM_ELEMENTS_XPATH = "//BrickDefinition/LoadedFrom";
        //############################################### Links ########################################################
        private const string _INT_PROVIDEDPORT_ELEMENT_NAME = "InternalProvidedPort";
        private const string _EXT_PROVIDEDPORT_ELEMENT_NAME = "ExternalProvidedPort";
        private const string _INT_CONSUMEDPORT_ELEMENT_NAME = "InternalConsumedPort";
        private const string _EXT_CONSUMEDPORT_ELEMENT_NAME = "ExternalConsumedPort";
        /// <summary>
        /// Like the brick XPath, this matches Link elements under a Links element at any depth.
        /// </summary>
        private const string _LINK_ELEMENTS_XPATH = "//Links/Link";
        private const string _INT_PORT_OWNERID_ATTRIBUTE_NAME = "ownerId";
        private const string _INT_PORT_PORTID_ATTRIBUTE_NAME = "functionalPortId";
        private const string _EXT_PORT_PORTID_ATTRIBUTE_NAME = "externalPortId";

        /// <summary>
        /// A relative XPath, so only direct children of the context or data element match.
        /// </summary>
        private const string _BRICKCONTEXT_ELEMENTS_XPATH = "BrickContext";
        private const string _BRICKCONTEXT_BRICKID_ATTRIBUTE_NAME = "brickId";

        private const string _MODULEDATA_ELEMENT_NAME = "ModuleData";
        /// <summary>
        /// Public, unlike the other names, so the same attribute name can be used outside this
        /// class.
        /// </summary>
        public const string _MODULEDATA_MODULEID_ATTRIBUTE_NAME = "moduleId";
        private const string _MODULEDATA_VERSION_ATTRIBUTE_NAME = "version";
        private const string _BRICKDATA_ELEMENTS_XPATH = "BrickData";

        private ErrorMessage errorMessageReceived;
        /// <summary>
        /// Stores the error so that the brick loop in OnLoadData stops after the brick that
        /// reported it, and passes the error on to this module's owner.
        /// </summary>
        public void NotifyErrorMessage(ErrorMessage errorMessage)
        {
            errorMessageReceived = errorMessage;
            elementOwner.NotifyErrorMessage(errorMessage);
        }

        #endregion XPath Config file constants
    }
}
