/*
 * Reads the data type definitions of a parameter sheet from an XML stream and adds them to the
 * model descriptor held by the loading context. LoadDataTypes copies the reader's current subtree
 * into an XmlDocument and walks its element children. For each child, the typeName attribute
 * chooses the enum, register or mixed factory from the context's factory manager. The factory
 * builds a type from the id and baseType attributes, the type initializes itself from the element,
 * and the type is then added to the model. List entries are skipped, and any other typeName aborts
 * the load with an exception.
 */
using System;
using System.Xml;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// Class which loads the datatypes present in a parameter sheet
    /// to the parameter model
    /// </summary>
    sealed class DataTypesLoader : Loader
    {
        // name of the loader
        public const string _LOADER_NAME = "DataTypes";

        // xml node in which the data types list starts
        const string _XML_DATA_TYPES_NODE_NAME = "DataTypes";

        const string _XML_TYPE_NAME_ATTRIBUTE_NAME = "typeName";

        const string _XML_BASE_TYPE_ATTRIBUTE_NAME = "baseType";

        const string _XML_ID_ATTRIBUTE_NAME = "id";

        /// <summary>
        /// Constructor of DataTypesLoader class
        /// </summary>
        /// <param name="myLoadingContext"></param>
        public DataTypesLoader(ILoadingContext myLoadingContext) :
            base(_LOADER_NAME, myLoadingContext)
        {
            // The node name is set once, under the same lock that LoadDataTypes takes, and names
            // the DataTypes element this loader handles.
            lock (lockObject)
            {
                LoaderXmlNodeName = _XML_DATA_TYPES_NODE_NAME;
            }
        }

        /// <summary>
        /// Method which loads the data types to the parameter model
        /// </summary>
        /// <param name="xmlReader">stream containing the data types information</param>
        public void LoadDataTypes(XmlReader xmlReader)
        {
            lock (lockObject)
            {
                // A null reader makes the call do nothing. If CanLoad rejects the current node,
                // the reader is left where it is, so the caller must move it on.
                if (null != xmlReader)
                {
                    bool canLoad = CanLoad(xmlReader);
                    if (true == canLoad)
                    {
                        // Move to start of data
                        XmlReader subTreeReader = xmlReader.ReadSubtree();
                        // ReadSubtree returns a reader positioned before the element, and this
                        // Read moves it onto the DataTypes element so that it becomes the document
                        // root at Load.
                        bool readSucceded = subTreeReader.Read();
                        if (true == readSucceded)
                        {
                            XmlDocument xmldoc = new XmlDocument();

                            // Load consumes the subtree reader to its end, so the outer reader is
                            // not moved past the DataTypes end tag until the Close and Read below.
                            xmldoc.Load(subTreeReader);
                            XmlElement root = xmldoc.DocumentElement;

                            // process all the child nodes (each one is a datatype)
                            XmlNodeList childNodes = root.ChildNodes;
                            foreach (XmlNode childNode in childNodes)
                            {
                                // Only element children are definitions; comments, whitespace and
                                // text nodes fail this cast and are skipped.
                                XmlElement element = childNode as XmlElement;
                                if (null != element)
                                {
                                    string typeName = element.GetAttribute(_XML_TYPE_NAME_ATTRIBUTE_NAME);
                                    string baseType = element.GetAttribute(_XML_BASE_TYPE_ATTRIBUTE_NAME);
                                    string id = element.GetAttribute(_XML_ID_ATTRIBUTE_NAME);
                                    IDataType childDataType;

                                    switch (typeName)
                                    {
                                        // List definitions produce no data type and nothing is
                                        // added to the model for them.
                                        case "List":
                                            // list types are skipped
                                            break;

                                        case EnumTypeFactory._ENUM_TYPE_NAME:

                                            {
                                                // The factory is fetched with the same constant as
                                                // the case label and cast to its concrete type; an
                                                // entry of another type would throw
                                                // InvalidCastException here.
                                                EnumTypeFactory factory = (EnumTypeFactory)Context.DataTypeFactoriesManager.DataTypeFactories[EnumTypeFactory._ENUM_TYPE_NAME];
                                                // The order is: instantiate from id and baseType,
                                                // let the type read the rest of its definition from
                                                // the element, and only then register it with the
                                                // model.
                                                childDataType = factory.InstantiateDataType(id, baseType);
                                                childDataType.Initialize(element);
                                                Context.ModelDescriptor.AddDataType(childDataType);
                                                break;
                                            }

                                        case RegisterTypeFactory._REGISTER_TYPE_NAME:

                                            {
                                                RegisterTypeFactory factory = (RegisterTypeFactory)Context.DataTypeFactoriesManager.DataTypeFactories[RegisterTypeFactory._REGISTER_TYPE_NAME];
                                                childDataType = factory.InstantiateDataType(id, baseType);
                                                childDataType.Initialize(element);
                                                Context.ModelDescriptor.AddDataType(childDataType);
                                                break;
                                            }

                                        case DataTypes.Mixed.MixedTypeFactory._MIXED_TYPE_NAME:

                                            {
                                                DataTypes.Mixed.MixedTypeFactory factory = (DataTypes.Mixed.MixedTypeFactory)Context.DataTypeFactoriesManager.DataTypeFactories[DataTypes.Mixed.MixedTypeFactory._MIXED_TYPE_NAME];
                                                childDataType = factory.InstantiateDataType(id, baseType);
                                                childDataType.Initialize(element);
                                                Context.ModelDescriptor.AddDataType(childDataType);
                                                break;
                                            }


                                        default:
                                            {
                                                // Throwing leaves the types added so far in the
                                                // model and skips the Close and Read below, so the
                                                // outer reader stays inside the DataTypes subtree.
                                                throw new Exception(@"CD.PM.LoadDataTypes : unknown data type => " + typeName);
                                            }

                                    }//switch (typeName)

                                }//if (null != element)
                            }//foreach (XmlNode childNode in childNodes)

                        }//if (true == readSucceded)
                        // Closing the subtree reader leaves the outer reader on the DataTypes end
                        // element, and the following Read steps past it to the next sibling. This
                        // also runs when the initial Read found nothing.
                        subTreeReader.Close();
                        xmlReader.Read();
                    }//if(true == canLoad)
                }//if (null != xmlReader)
            }
        }//LoadDataTypes
    }
}
