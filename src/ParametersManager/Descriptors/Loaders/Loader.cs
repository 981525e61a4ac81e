#region Using Directives
using System;
using System.Xml;
using ParametersManager.Architecture;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Model;
using ParametersManager.Descriptors.Configurations;
using ParametersManager.Descriptors.Groups;
using ParametersManager.Descriptors.Parameters;
using System.Collections.Generic;
using ParametersManager.Descriptors.Attributes;
#endregion

namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// This class defines a basic implementation of the generic loader to be used with PM descriptors
    /// </summary>
    internal class Loader
    {
        #region Interfaces

        /// <summary>
        /// Defines a loading context
        /// </summary>
        public class LoadingContext : ILoadingContext
        {
            /// <summary>
            /// Parameter manager's domain ID
            /// </summary>
            private readonly String domainId;

            /// <summary>
            /// Parameter manager's associated data type factories
            /// </summary>
            private readonly DataTypeFactoriesManager dataTypeFactoriesManager;

            /// <summary>
            /// Current attribute descriptor
            /// </summary>
            private AttributeDescriptor attributeDescriptor;

            /// <summary>
            /// Current configuration descriptor
            /// </summary>
            private ConfigurationDescriptor configurationDescriptor;

            /// <summary>
            /// Current group descriptor
            /// </summary>
            private GroupDescriptor groupDescriptor;

            /// <summary>
            /// Current model descriptor
            /// </summary>
            private ModelDescriptor modelDescriptor;

            /// <summary>
            /// Current parameter descriptor
            /// </summary>
            private ParameterDescriptor parameterDescriptor;

            /// <summary>
            /// Parameter Manager's port
            /// </summary>
            private readonly IParametersManagerPort parametersManagerPort;

            /// <summary>
            /// Constructor
            /// Construeix el LoadingContext a partir del parametersManagerPort
            /// </summary>
            /// <param name="myDomainId"> </param>
            /// <param name="myParameterManagerPort"> </param>
            /// <param name="myDataTypeFactoriesManager"> </param>
            public LoadingContext(String myDomainId, IParametersManagerPort myParameterManagerPort, DataTypeFactoriesManager myDataTypeFactoriesManager)
            {
                // Fields are set only here; domain id, port and factories are read-only after
                // construction.
                domainId = myDomainId;
                parametersManagerPort = myParameterManagerPort;
                dataTypeFactoriesManager = myDataTypeFactoriesManager;
            }

            /// <summary>
            /// Low-level parameter manager's domain ID
            /// </summary>
            public String DomainId
            {
                get
                {
                    return domainId;
                }
            }

            /// <summary>
            /// Parameter manager's port
            /// </summary>
            public IParametersManagerPort ParameterManagerPort
            {
                get
                {
                    return parametersManagerPort;
                }
            }

            /// <summary>
            /// Current model descriptor
            /// </summary>
            public ModelDescriptor ModelDescriptor
            {
                get
                {
                    return modelDescriptor;
                }
                set
                {
                    modelDescriptor = value;
                }
            }

            /// <summary>
            /// Current configuration descriptor
            /// </summary>
            public ConfigurationDescriptor ConfigurationDescriptor
            {
                get
                {
                    return configurationDescriptor;
                }
                set
                {
                    configurationDescriptor = value;
                }
            }

            /// <summary>
            /// Current group descriptor
            /// </summary>
            public GroupDescriptor GroupDescriptor
            {
                get
                {
                    return groupDescriptor;
                }
                set
                {
                    groupDescriptor = value;
                }
            }

            /// <summary>
            /// Current parameter descriptor
            /// </summary>
            public ParameterDescriptor ParameterDescriptor
            {
                get
                {
                    return parameterDescriptor;
                }
                set
                {
                    parameterDescriptor = value;
                }
            }

            /// <summary>
            /// Current attribute descriptor
            /// </summary>
            public AttributeDescriptor AttributeDescriptor
            {
                get
                {
                    return attributeDescriptor;
                }
                set
                {
                    attributeDescriptor = value;
                }
            }

            /// <summary>
            /// Parameter manager's associated data type factories
            /// </summary>
            public DataTypeFactoriesManager DataTypeFactoriesManager
            {
                get
                {
                    return dataTypeFactoriesManager;
                }
            }
        }

        /// <summary>
        /// Defines a loading context
        /// </summary>
        public interface ILoadingContext
        {
            /// <summary>
            /// Low-level parameter manager's domain ID
            /// </summary>
            String DomainId
            {
                get;
            }

            /// <summary>
            /// Parameter manager's port
            /// </summary>
            IParametersManagerPort ParameterManagerPort
            {
                get;
            }

            /// <summary>
            /// Current model descriptor
            /// </summary>
            ModelDescriptor ModelDescriptor
            {
                get;
                set;
            }

            /// <summary>
            /// Current configuration descriptor
            /// </summary>
            ConfigurationDescriptor ConfigurationDescriptor
            {
                get;
                set;
            }

            /// <summary>
            /// Current group descriptor
            /// </summary>
            GroupDescriptor GroupDescriptor
            {
                get;
                set;
            }

            /// <summary>
            /// Current parameter descriptor
            /// </summary>
            ParameterDescriptor ParameterDescriptor
            {
                get;
                set;
            }

            /// <summary>
            /// Current attribute descriptor
            /// </summary>
            AttributeDescriptor AttributeDescriptor
            {
                get;
                set;
            }

            /// <summary>
            /// Parameter manager's associated data type factories
            /// </summary>
            DataTypeFactoriesManager DataTypeFactoriesManager
            {
                get;
            }
        }
        #endregion

        /// <summary>
        /// Loading context
        /// </summary>
        private readonly ILoadingContext loadingContext;

        /// <summary>
        /// Get a flag value indicating that the loader shall also
        /// process nodes with 'XmlDeclaration' type (default is false)
        /// </summary>
        private bool handleXmlDeclarationType;

        /// <summary>
        /// Loader's name
        /// </summary>
        protected readonly String loaderName = String.Empty;

        /// <summary>
        /// List of all the registered loaders
        /// </summary>
        private readonly IList<Loader> registeredLoaders = new List<Loader>();

        /// <summary>
        /// Name of the XML attribute containing the item's associated ID
        /// </summary>
        protected String itemXmlAttributeName = String.Empty;

        /// <summary>
        /// Name of the XML node processed by the loader
        /// </summary>
        protected String loaderXmlNodeName = String.Empty;

        /// <summary>
        /// Lock object
        /// </summary>
        protected Object lockObject = new Object();

        /// <summary>
        /// Default constructor
        /// </summary>
        /// <param name="myName"> Loader's name </param>
        /// <param name="myLoadingContext"> Loading context </param>
        protected Loader(String myName, ILoadingContext myLoadingContext)
        {
            // The lock guards only the assignment of name and context; registered loaders and node
            // names are not locked when they change.
            lock (lockObject)
            {
                loaderName = myName;
                loadingContext = myLoadingContext;
            }
        }

        /// <summary>
        /// Loading context
        /// </summary>
        protected ILoadingContext Context
        {
            get
            {
                return loadingContext;
            }
        }

        /// <summary>
        /// Get/Set the name of the XML node processed by the loader
        /// </summary>
        protected String LoaderXmlNodeName
        {
            get
            {
                return loaderXmlNodeName;
            }
            set
            {
                loaderXmlNodeName = value;
            }
        }

        /// <summary>
        /// Name of the XML attribute containing the item's associated ID
        /// </summary>
        protected String ItemXmlAttributeName
        {
            get
            {
                return itemXmlAttributeName;
            }
            set
            {
                itemXmlAttributeName = value;
            }
        }

        /// <summary>
        /// Loader's name
        /// </summary>
        public virtual String Name
        {
            get
            {
                String loaderNameTemp;

                // The name is read under the same lock used by the constructor.
                lock (lockObject)
                {
                    loaderNameTemp = loaderName;
                }

                return loaderNameTemp;
            }
        }

        /// <summary>
        /// Set a flag value indicating that the loader shall also
        /// process nodes with 'XmlDeclaration' type (default is false)
        /// </summary>
        protected bool HandleXmlDeclarationType
        {
            set
            {
                handleXmlDeclarationType = value;
            }
        }

        /// <summary>
        /// Add a loader is the list of registered loaders
        /// </summary>
        /// <param name="loader"> loader to be added </param>
        protected void RegisterLoader(Loader loader)
        {
            if (loader != null)
            {
                // The same loader instance is never registered twice; null is ignored.
                bool hasLoader = registeredLoaders.Contains(loader);

                if (!hasLoader)
                {
                    registeredLoaders.Add(loader);
                }
            }
        }

        /// <summary>
        /// Find within the list of all the registered loader the one which can handle the current node
        /// </summary>
        /// <param name="xmlReader"> Xml reader </param>
        /// <returns> Matching loader or 'null' </returns>
        protected Loader FindMatchingRegisteredLoader(XmlReader xmlReader)
        {
            Loader matchingLoader = null;

            if (xmlReader != null)
            {
                // Loaders are tried in registration order, and the first one whose CanLoad
                // succeeds wins.
                int loaderCount = registeredLoaders.Count;

                for (int index = 0; index < loaderCount; index++)
                {
                    Loader loader = registeredLoaders[index];
                    bool canLoad = loader.CanLoad(xmlReader);

                    if (canLoad)
                    {
                        matchingLoader = loader;
                        break;
                    }
                }
            }

            return matchingLoader;
        }

        #region ILoader Members

        /// <summary>
        /// Check if the loader can load the provided node
        /// </summary>
        /// <param name="xmlReader"> Xml reader </param>
        /// <returns> true if the loader can process the provided node, false otherwise </returns>
        public virtual bool CanLoad(XmlReader xmlReader)
        {
            bool result, loaderXmlNodeNameEmpty, isElement, nodeNameMatches;

            lock (lockObject)
            {
                result = false;

                // --- test the reading node content
                if (xmlReader != null)
                {
                    // --- test if the waited value is empty
                    loaderXmlNodeNameEmpty = string.IsNullOrEmpty(loaderXmlNodeName);

                    if (!loaderXmlNodeNameEmpty)
                    {
                        // --- don't care about the first XmlDeclaration node
                        isElement = (xmlReader.NodeType == XmlNodeType.Element);
                        // Declaration nodes are matched only when HandleXmlDeclarationType has
                        // been set to true.
                        if (isElement || ((xmlReader.NodeType == XmlNodeType.XmlDeclaration) && handleXmlDeclarationType))
                        {
                            // Exact, case-sensitive match of the reader's current node name.
                            nodeNameMatches = xmlReader.Name.Equals(loaderXmlNodeName);
                            if (nodeNameMatches)
                            {
                                result = true;
                            }
                        }
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Get attribute value
        /// </summary>
        /// <param name="attributeName">attributeName</param>
        /// <param name="xmlReader"> Xml reader </param>
        /// <returns></returns>
        protected String ReadAttributeValue(String attributeName, XmlReader xmlReader)
        {
            String attributeValue = null;
            if (attributeName != null && xmlReader != null)
            {
                bool empty = string.IsNullOrEmpty(attributeName);

                if (!empty)
                {
                    // The attribute is read only when the reader is on this loader's node;
                    // otherwise null is returned.
                    bool canLoad = CanLoad(xmlReader);
                    if (canLoad)
                    {
                        // The XmlReader indexer returns null when the attribute is absent, so a
                        // missing attribute also gives null.
                        attributeValue = xmlReader[attributeName];
                    }
                }
            }

            return attributeValue;
        }

        /// <summary>
        /// Get the item Id
        /// </summary>
        /// <param name="xmlReader"> Xml reader </param>
        /// <returns> Item's Id or 'null' </returns>
        public virtual String ReadItemId(XmlReader xmlReader)
        {
            String itemId;

            lock (lockObject)
            {
                itemId = ReadAttributeValue(itemXmlAttributeName, xmlReader);
            }

            return itemId;
        }


        /// <summary>
        /// Get the model files
        /// </summary>
        /// <param name="xmlReader"> Xml reader </param>
        /// <returns> Item's model files or 'null' </returns>
        public virtual String ReadItemModuleFiles(XmlReader xmlReader)
        {
            String modelFiles;

            lock (lockObject)
            {
                // Reads the fixed "modelFiles" attribute, not the item Id attribute.
                modelFiles = ReadAttributeValue("modelFiles", xmlReader); 
            }

            return modelFiles;
        }

        #endregion
    }
}
