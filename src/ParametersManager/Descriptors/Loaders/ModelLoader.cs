/*
 * Reads a Model element from an XML descriptor file into a ModelDescriptor. It first reads the
 * model's attributes, and for a new model it seeds the built-in data types. It then walks the
 * following nodes and hands each recognised section (data types, properties, attributes,
 * parameters, configurations, groups, files) to a child loader. The child loaders all share the
 * loading context. During the walk that context exposes the model being filled, so the child
 * loaders resolve ids such as data type names against it. Every public entry point takes the
 * loader's lock object.
 */
using System;
using System.Xml;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Model;

namespace ParametersManager.Descriptors.Loaders {
    internal sealed class ModelLoader : Loader {
        public const string _LOADER_NAME = "Model";

        /// <summary>
        /// Child loaders receive the same Context, which is how they see the ModelDescriptor that
        /// LoadModel publishes while the sections are read.
        /// </summary>
        public ModelLoader(ILoadingContext myLoadingContext) : base(_LOADER_NAME, myLoadingContext) {
            //le nom du noeud représentant le model dans le fichier descripteur
            //c'est l'id du model qui est contenu dans l'attribut ID du noeud
            lock (lockObject) {
                // The Model element is matched by name, and the model id is read from its id
                // attribute.
                LoaderXmlNodeName = _XML_MODEL_NODE_NAME;
                ItemXmlAttributeName = _XML_MODEL_ID_ATTRIBUTE_NAME;
                HandleXmlDeclarationType = true;

                //dataTypesLoader
                dataTypesLoader = new DataTypesLoader(Context);


                propertiesLoader = new PropertiesLoader(Context);
                //attributesLoader
                attributesLoader = new AttributesLoader(Context);

                //instanciation du parametersLoader
                parametersLoader = new ParametersLoader(Context);

                //configurationsLoader
                configurationsLoader = new ConfigurationsLoader(Context);

                //groupsLoader
                groupsLoader = new GroupsLoader(Context);

                //FilesLoader
                filesLoader = new File.FilesLoader(Context);

                //enregistrement des loaders 'enfants' du loader de model
                RegisterLoader(dataTypesLoader);
                // Registration is what lets FindMatchingRegisteredLoader return these loaders in
                // LoadModelDatas; an unregistered loader's section would be skipped.
                RegisterLoader(propertiesLoader);
                RegisterLoader(attributesLoader);
                RegisterLoader(parametersLoader);
                RegisterLoader(configurationsLoader);
                RegisterLoader(groupsLoader);
                RegisterLoader(filesLoader);
            }
        }

        /// <summary>
        /// Returns the descriptor it was given, unchanged, when the reader is null or not
        /// positioned on a loadable Model node; otherwise returns the given descriptor, or a newly
        /// created one, filled with the sections that follow.
        /// </summary>
        public ModelDescriptor LoadModel(ModelDescriptor modelDescriptor, XmlReader xmlReader) {
            lock (lockObject) {
                if (xmlReader != null) {
                    bool canLoad = CanLoad(xmlReader);
                    if (canLoad) {
                        //on lit le nom du model
                        string modelId = ReadItemId(xmlReader);

                        //on lit le flag de persistance du model
                        bool isPersistent = ReadIsPersistentFlag(xmlReader);
                        //on lit les fichiers du model
                        string modelFilesNames = ReadItemModuleFiles(xmlReader);

                        bool releaseDescriptors = ReadreleaseDescriptorsFlag(xmlReader);

                        // A new descriptor is created only when the caller passed none and the id
                        // is non-empty; a descriptor passed in is filled as is and does not get
                        // the built-in types again.
                        if (modelDescriptor == null && modelId != null) {
                            bool modelIdNotEmpty = !String.IsNullOrEmpty(modelId);

                            if (modelIdNotEmpty) {
                                modelDescriptor = new ModelDescriptor(modelId, isPersistent, releaseDescriptors);

                                //on instancie les types de données "de base"
                                DataTypeFactoriesManager dataTypeFactories = Context.DataTypeFactoriesManager;

                                //ajout des types de données standards
                                //!!!!
                                //!Tout ajout de type de donnée doit aussi se traduire par un ajout 
                                //!de la propriété de résolution EditorName dans la méthode 
                                //!(voir AbstractEditorHostingForm.CreateEditorForDataType(IDataType))
                                //!!!!
                                AddDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, "Int16");
                                AddDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, "Int32");
                                AddDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, "UInt16");
                                AddDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, "UInt32");
                                AddDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, DoubleTypeConstants._Name);
                                AddDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, "String");
                                AddDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, BooleanTypeConstants._Name);
                                AddDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, "PairDouble");
                                // Generic types go through the "List" or "CircularQueue" factory,
                                // which receives the full name such as "List<Int16>" to build the
                                // element type.
                                AddListDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, "List<Int16>");
                                AddListDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, "List<Int32>");
                                AddListDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, "List<UInt16>");
                                AddListDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, "List<UInt32>");
                                AddListDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, "List<String>");
                                AddCircularQueueDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, "CircularQueue<Double>");
                                AddCircularQueueDataTypeToModelDescriptor(modelDescriptor, dataTypeFactories, "CircularQueue<PairDouble>");
                            }
                        }

                        // With no descriptor (no id, or an empty one, and none passed in), the
                        // sections are not read at all.
                        if (modelDescriptor != null) {
                            modelDescriptor.ModelFileNames = modelFilesNames;
                            // The descriptor is published in the context only for the duration of
                            // the section loading, then cleared so later loads do not resolve
                            // against this model.
                            Context.ModelDescriptor = modelDescriptor;
                            LoadModelDatas(xmlReader);
                            Context.ModelDescriptor = null;
                        }
                    }
                }

                return modelDescriptor;
            }
        }

        /// <summary>
        /// A missing attribute or a value that is not "true" or "false" (ignoring case and
        /// surrounding spaces) leaves the flag false; "TRUE" gives true, "1" gives false.
        /// </summary>
        private bool ReadreleaseDescriptorsFlag(XmlReader xmlReader) {
            lock (lockObject) {
                bool releaseDescriptors = false;
                string releaseDescriptorsValue = ReadAttributeValue(_XML_MODEL_RELEASE_DESCRIPTORS, xmlReader);
                bool.TryParse(releaseDescriptorsValue, out releaseDescriptors);

                return releaseDescriptors;
            }
        }

        private void AddDataTypeToModelDescriptor(ModelDescriptor modelDescriptor, DataTypeFactoriesManager dataTypeFactories, string dataType) {
            // The factory's InstantiateDataType result goes straight into AddDataType, so each
            // call puts one data type in the model.
            modelDescriptor.AddDataType(dataTypeFactories[dataType].InstantiateDataType(dataType));
        }

        private void AddListDataTypeToModelDescriptor(ModelDescriptor modelDescriptor, DataTypeFactoriesManager dataTypeFactories, string dataType) {
            modelDescriptor.AddDataType(dataTypeFactories["List"].InstantiateDataType(dataType));
        }

        private void AddCircularQueueDataTypeToModelDescriptor(ModelDescriptor modelDescriptor, DataTypeFactoriesManager dataTypeFactories, string dataType) {
            modelDescriptor.AddDataType(dataTypeFactories["CircularQueue"].InstantiateDataType(dataType));
        }

        /// <summary>
        /// Reads node after node until the reader has nothing more; nodes that no registered loader
        /// matches are simply passed over.
        /// </summary>
        private void LoadModelDatas(XmlReader xmlReader) {
            bool readSucceded = xmlReader.Read();

            while (readSucceded) {
                //retourne un loader enregistré du bon type
                Loader matchingLoader = FindMatchingRegisteredLoader(xmlReader);

                //si il y a des noeuds non null
                if (matchingLoader != null) {
                    string loaderName = matchingLoader.Name;
                    // The case labels must equal the Name each child loader registers with,
                    // otherwise its section falls through the switch and is silently skipped.
                    switch (loaderName) {
                        case "DataTypes":
                            // ReadSubtree gives the child loader a reader limited to this element,
                            // and its first Read positions it on the element itself, which the
                            // child loaders expect.
                            XmlReader subReader = xmlReader.ReadSubtree();
                            readSucceded = subReader.Read();

                            if (readSucceded) {
                                //délégation du travail à un objet devant connaitre le type de noeud retourné par ReadSubTree
                                dataTypesLoader.LoadDataTypes(subReader);
                            }

                            // Closing the subtree reader moves the outer reader to the end of that
                            // element, so the following Read continues after the section rather
                            // than inside it.
                            subReader.Close();
                            break;

                        case "Properties":
                            subReader = xmlReader.ReadSubtree();
                            readSucceded = subReader.Read();

                            if (readSucceded) {
                                //délégation du travail à un objet devant connaitre le type de noeud retourné par ReadSubTree
                                propertiesLoader.LoadProperties(subReader);
                            }

                            subReader.Close();
                            break;

                        case "Attributes":
                            subReader = xmlReader.ReadSubtree();
                            readSucceded = subReader.Read();

                            if (readSucceded) {
                                //délégation du travail à un objet devant connaitre le type de noeud retourné par ReadSubTree
                                attributesLoader.LoadAttributes(subReader);
                            }

                            subReader.Close();
                            break;

                        case "Parameters":
                            subReader = xmlReader.ReadSubtree();
                            readSucceded = subReader.Read();

                            if (readSucceded) {
                                //délégation du travail à un objet devant connaitre le type de noeud retourné par ReadSubTree
                                parametersLoader.LoadParameters(subReader);
                            }

                            subReader.Close();
                            break;

                        case "Configurations":
                            subReader = xmlReader.ReadSubtree();
                            readSucceded = subReader.Read();

                            if (readSucceded) {
                                //délégation du travail à un objet devant connaitre le type de noeud retourné par ReadSubTree
                                configurationsLoader.LoadConfigurations(subReader);
                            }

                            subReader.Close();
                            break;

                        case "Groups":
                            subReader = xmlReader.ReadSubtree();
                            readSucceded = subReader.Read();

                            if (readSucceded) {
                                //délégation du travail à un objet devant connaitre le type de noeud retourné par ReadSubTree
                                groupsLoader.LoadGroups(subReader);
                            }

                            subReader.Close();
                            break;

                        case "Files":
                            subReader = xmlReader.ReadSubtree();
                            readSucceded = subReader.Read();

                            // Unlike the other sections, LoadFiles is called even when the
                            // subtree's first Read returns false.
                            filesLoader.LoadFiles(subReader);
                            subReader.Close();
                            break;
                    }
                }
                // This Read decides whether the loop continues; the value set by subReader.Read
                // above is overwritten here.
                readSucceded = xmlReader.Read();


            }
        }

        /// <summary>
        /// Same parsing rule as ReadreleaseDescriptorsFlag: anything other than a parseable "true"
        /// gives false.
        /// </summary>
        public bool ReadIsPersistentFlag(XmlReader xmlReader) {
            lock (lockObject) {
                bool isPersistent = false;
                string isPersistentValue = ReadAttributeValue(_XML_MODEL_IS_PERSISTENT, xmlReader);
                bool.TryParse(isPersistentValue, out isPersistent);

                return isPersistent;
            }
        }

        private readonly AttributesLoader attributesLoader;
        private readonly ConfigurationsLoader configurationsLoader;
        private readonly DataTypesLoader dataTypesLoader;
        private readonly GroupsLoader groupsLoader;
        private readonly ParametersLoader parametersLoader;
        private readonly PropertiesLoader propertiesLoader;
        private readonly File.FilesLoader filesLoader;
        /// <summary>
        /// XML names expected in the descriptor file: the element name and the three attributes
        /// read from the Model element.
        /// </summary>
        private const string _XML_MODEL_ID_ATTRIBUTE_NAME = "id";
        private const string _XML_MODEL_IS_PERSISTENT = "isPersistent";
        private const string _XML_MODEL_RELEASE_DESCRIPTORS = "releaseDescriptors";
        private const string _XML_MODEL_NODE_NAME = "Model";
    }
}
