/*
 * Reads the Configurations section of the model XML and hands each Configuration or
 * TemplateConfiguration element to the matching child loader. The constructor creates the two
 * child loaders and registers them so that FindMatchingRegisteredLoader can find them.
 * LoadConfigurations checks the reader with CanLoad and then walks the nodes that follow. Each
 * element's id is looked up in the context's model descriptor. A descriptor already found under
 * that id is handed to the child loader and not added again; any other result is added to the
 * model descriptor.
 */
using ParametersManager.Descriptors.Configurations;
using System.Xml;
namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// Loads all configurations .
    /// </summary>
    internal sealed class ConfigurationsLoader : Loader
    {
        #region private const
        public const string _LOADER_NAME = "Configurations";
        private const string _XML_CONFIGURATIONS_NODE_NAME = "Configurations";
        #endregion

        #region private fields

        /// <summary>
        /// Configurations data allocation loader
        /// </summary>
        private readonly ConfigurationLoader configurationLoader;

        /// <summary>
        /// Template configurations data allocation loader
        /// </summary>
        private readonly TemplateConfigurationLoader templateConfigurationLoader;
        #endregion

        #region constructor
        /// <summary>
        /// Constructor.
        /// Initializes a new instance of class.
        /// </summary>
        /// <param name="myLoadingContext"> Loading context.</param>
        public ConfigurationsLoader(ILoadingContext myLoadingContext)
            : base(_LOADER_NAME, myLoadingContext)
        {
            lock (this.lockObject)
            {
                this.LoaderXmlNodeName = _XML_CONFIGURATIONS_NODE_NAME;
                this.configurationLoader = new ConfigurationLoader(myLoadingContext);
                this.templateConfigurationLoader = new TemplateConfigurationLoader(myLoadingContext);

                // Only registered loaders can match a node, so these two registrations decide
                // which elements LoadConfigurationsDatas handles.
                this.RegisterLoader(this.configurationLoader);
                this.RegisterLoader(this.templateConfigurationLoader);
            }
        }
        #endregion

        #region public method
        
        #region lecture du model principal
        /// <summary>
        /// Loads the specified xml reader.
        /// </summary>
        /// <param name="xmlReader">The xml reader.</param>
        public void LoadConfigurations(XmlReader xmlReader)
        {
            // The lock is held for the whole read, so two loads on the same loader run one after
            // the other.
            lock (this.lockObject)
            {
                // A null reader is ignored without error.
                if (xmlReader != null)
                {
                    bool canLoad = this.CanLoad(xmlReader);

                    if (canLoad)
                    {
                        this.LoadConfigurationsDatas(xmlReader);
                    }
                }
            }
        }
        #endregion
        #endregion

        #region private methods
        #region lecture du model principal

        /// <summary>
        /// Loads the configurations datas from the specified xml reader.
        /// </summary>
        /// <param name="xmlReader">The xml reader.</param>
        private void LoadConfigurationsDatas(XmlReader xmlReader)
        {
            // Read moves through every following node, not only the direct children, and nodes
            // with no matching registered loader are skipped.
            while (xmlReader.Read())
            {
                Loader foundLoader = this.FindMatchingRegisteredLoader(xmlReader);
                
                if (foundLoader != null)
                {
                    bool elementAddNotLoad = true;

                    string nodeName = foundLoader.Name;

                    // The choice rests on the matched loader's Name and not on the XML node name;
                    // any other matched loader is passed over.
                    if ((nodeName == "Configuration") || (nodeName == "TemplateConfiguration"))
                    {
                        bool isTemplateConfiguration = nodeName.Equals("TemplateConfiguration");
                        string itemId = foundLoader.ReadItemId(xmlReader);

                        // A null or empty id skips the element, and its children are then met by
                        // the outer loop one by one.
                        if (itemId	!= null)
                        {
                            bool itemIdNotEmpty = (string.IsNullOrEmpty(itemId) == false);
                            if (itemIdNotEmpty == true)
                            {
                                ConfigurationDescriptor itemLoaded = null;

                                if (isTemplateConfiguration == false)
                                {
                                    itemLoaded = (ConfigurationDescriptor)this.Context.ModelDescriptor.GetConfigurationDescriptor(itemId);
                                }
                                else
                                {
                                    itemLoaded = this.Context.ModelDescriptor.GetTemplateConfigurationDescriptor(itemId);
                                }

                                // A descriptor found by id is reloaded in place below but must not
                                // be added a second time.
                                if (itemLoaded != null)
                                {
                                    elementAddNotLoad = false;
                                }
                                
                                // The subtree reader keeps the child loader inside the current
                                // element; its first Read places it on that element.
                                XmlReader subXmlReader = xmlReader.ReadSubtree();
                                bool canRead = subXmlReader.Read();
                                if (canRead == true)
                                {
                                    if (isTemplateConfiguration == false)
                                    {
                                        itemLoaded = this.configurationLoader.LoadConfiguration(itemLoaded, subXmlReader);
                                    }
                                    else
                                    {
                                        itemLoaded = this.templateConfigurationLoader.LoadConfiguration(itemLoaded, subXmlReader);
                                    }
                                }

                                // Closing the subtree reader moves the outer reader to the end of
                                // the element, so the next outer Read continues after it.
                                subXmlReader.Close();

                                // Configurations and template configurations are added to their
                                // own collections, the same ones used for the lookup above.
                                if (elementAddNotLoad == true)
                                {
                                    if (isTemplateConfiguration == false)
                                    {
                                        this.Context.ModelDescriptor.AddConfigurationDescriptor(itemLoaded);
                                    }
                                    else
                                    {
                                        this.Context.ModelDescriptor.AddTemplateConfigurationDescriptor(itemLoaded);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #endregion
    }
}
