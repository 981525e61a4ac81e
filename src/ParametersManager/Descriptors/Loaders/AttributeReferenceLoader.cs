using System;
using System.Xml;
using ParametersManager.Descriptors.Attributes;


namespace ParametersManager.Descriptors.Loaders
{

/// <summary>
/// This class describes an specialized loader for the PM's Data element 
/// </summary>
internal class AttributeReferenceLoader : Loader
{
    #region Interfaces

    /// <summary>
    /// Defines an interface allowing to set the value to all the properties of a data category
    /// </summary>
    public interface IPropertyDatasSetter
    {
        /// <summary>
        /// Set a property's default value
        /// </summary>
        /// <param name="propertyId"> Property's ID </param>
        /// <param name="propertyValue"> Property's value </param>
        void SetPropertyDefaultValue(String propertyId, String propertyValue);

        /// <summary>
        /// Set a property's range
        /// </summary>
        /// <param name="propertyId"> Property's ID </param>
        /// <param name="propertyRange"> Property's range </param>
        void SetPropertyRange(String propertyId, String propertyRange);
    }
    #endregion

    /// <summary>
    /// Loader's name
    /// </summary>
    public const String _LOADER_NAME = "AttributeReference";

    /// <summary>
    /// Name of the XML attribute containing defining the configuration's data type
    /// </summary>
    private const String _XML_ATTRIBUTE_DATA_TYPE_ID_ATTRIBUTE_NAME = "dataTypeId";

    /// <summary>
    /// Name of the XML attribute containing defining the configuration's default value
    /// </summary>
    private const String _XML_ATTRIBUTE_DEFAULT_VALUE_ATTRIBUTE_NAME = "defaultValue";

    /// <summary>
    /// Name of the XML attribute containing defining the configuration's range
    /// </summary>
    private const String _XML_ATTRIBUTE_RANGE_ATTRIBUTE_NAME = "range";

    /// <summary>
    /// Name of the XML attribute containing defining the type of the linked external data
    /// </summary>
    private const String _XML_ATTRIBUTE_EXTERNAL_LINK_TYPE_ATTRIBUTE_NAME = "externalLinkType";

    /// <summary>
    /// Name of the XML attribute containing defining the path of the linked remote data
    /// </summary>
    private const String _XML_ATTRIBUTE_REMOTE_LINK_PATH_ATTRIBUTE_NAME = "remoteLinkPath";

    /// <summary>
    /// Name of the XML attribute containing the item's associated ID
    /// </summary>
    private const String _XML_ATTRIBUTE_ID_ATTRIBUTE_NAME = "attributeId";

    /// <summary>
    /// Name of the XML node processed by the loader
    /// </summary>
    private const String _XML_ATTRIBUTE_NODE_NAME = "Attribute";

    /// <summary>
    /// Sub loader handling the 'Property' nodes
    /// </summary>
    private readonly PropertyReferenceLoader attributePropertyLoader;

    /// <summary>
    /// Helper object allowing to easily set value to all the elements composing a category
    /// </summary>
    private IPropertyDatasSetter propertyDatasSetter;

    /// <summary>
    /// Attribute descriptor whose properties are currently being loaded
    /// </summary>
    private AttributeDescriptor currentAttributeDescriptor;

    /// <summary>
    /// Default constructor
    /// </summary>
    /// <param name="myLoadingContext"> Loading context </param>
    public AttributeReferenceLoader(ILoadingContext myLoadingContext) : 
            base(_LOADER_NAME, myLoadingContext)
    {
        lock (lockObject)
        {
            ItemXmlAttributeName = _XML_ATTRIBUTE_ID_ATTRIBUTE_NAME;
            LoaderXmlNodeName = _XML_ATTRIBUTE_NODE_NAME;
            // The property sub loader shares this loader's context and is the only one registered
            // here.
            attributePropertyLoader = new PropertyReferenceLoader(Context);

            RegisterLoader(attributePropertyLoader);
        }
    }



    /// <summary>
    /// Set the property datass setter object
    /// </summary>
    public IPropertyDatasSetter PropertyDatasSetter
    {
        set
        {
            lock (lockObject)
            {
                propertyDatasSetter = value;
            }
        }
    }

    /// <summary>
    /// Get the data type ID
    /// </summary>
    /// <param name="xmlReader"> Xml reader </param>
    /// <returns> item's data type ID or 'null' </returns>
    public virtual String ReadDataType(XmlReader xmlReader)
    {
        String dataTypeId;

        lock (lockObject)
        {
            dataTypeId = ReadAttributeValue(_XML_ATTRIBUTE_DATA_TYPE_ID_ATTRIBUTE_NAME, xmlReader);
        }

        return dataTypeId;
    }

    /// <summary>
    /// Get the default value
    /// </summary>
    /// <param name="xmlReader"> Xml reader </param>
    /// <returns> item's default value or 'null' </returns>
    public virtual String ReadDefaultValue(XmlReader xmlReader)
    {
        String defaultValue;

        lock (lockObject)
        {
            defaultValue = ReadAttributeValue(_XML_ATTRIBUTE_DEFAULT_VALUE_ATTRIBUTE_NAME, xmlReader);
        }

        return defaultValue;
    }

    /// <summary>
    /// Get the external link type
    /// </summary>
    /// <param name="xmlReader"> Xml reader </param>
    /// <returns> item's external link type or 'null' </returns>
    public virtual String ReadExternalLinkType(XmlReader xmlReader)
    {
        String externalLinkType;

        lock (lockObject)
        {
            externalLinkType = ReadAttributeValue(_XML_ATTRIBUTE_EXTERNAL_LINK_TYPE_ATTRIBUTE_NAME, xmlReader);
        }

        return externalLinkType;
    }

    /// <summary>
    /// Get remote link path atribute value
    /// </summary>
    /// <param name="xmlReader"> Xml reader </param>
    /// <returns> item's remote link path attribute value or 'null' </returns>
    public virtual String ReadRemoteLinkPathType(XmlReader xmlReader)
    {
        String remoteLinkPathType;

        lock (lockObject)
        {
            remoteLinkPathType = ReadAttributeValue(_XML_ATTRIBUTE_REMOTE_LINK_PATH_ATTRIBUTE_NAME, xmlReader);
        }

        return remoteLinkPathType;
    }

    /// <summary>
    /// Load a data category from an Xml reader
    /// </summary>
    /// <param name="attributeDescriptor"> Existing data category </param>
    /// <param name="xmlReader"> Xml reader </param>
    /// <returns> New value of the 'attributeDescriptor' parameter </returns>
    public AttributeDescriptor LoadAttribute(AttributeDescriptor attributeDescriptor, XmlReader xmlReader)
    {
        AttributeDescriptor result;

        lock (lockObject)
        {
            // --- check current node 
            if (xmlReader != null)
            {
                bool canLoad = CanLoad(xmlReader);
                if (canLoad)
                {
                    // --- look up the data category if the provided one is null
                    if (attributeDescriptor == null)
                    {
                        String attributeId = ReadItemId(xmlReader);
                        if (attributeId != null)
                        {
                            // Looked up by Id in the context's current model descriptor, so
                            // ModelDescriptor must already be set.
                            attributeDescriptor = (AttributeDescriptor) Context.ModelDescriptor.GetAttributeDescriptor(attributeId);
                        }
                    }

                    // --- load data category properties
                    if (attributeDescriptor != null)
                    {
                        // Reads the properties of the descriptor loaded here; no data is written
                        // onto the descriptor itself.
                        currentAttributeDescriptor = attributeDescriptor;
                        LoadAttributeDatas(xmlReader);
                    }
                }
            }

            // Null when the reader is null, the node does not match, or no descriptor is found for
            // the Id.
            result = attributeDescriptor;
        }

        return result;
    }

    /// <summary>
    /// Load the content of an attribute
    /// </summary>
    /// <param name="xmlReader"> Xml reader </param>
    private void LoadAttributeDatas(XmlReader xmlReader)
    {
        // --- init loop
        bool loop = xmlReader.Read();

        // --- handle potential property references
        while (loop)
        {
            Loader sourceLoader = FindMatchingRegisteredLoader(xmlReader);

            if (sourceLoader != null)
            {
                String loaderName = sourceLoader.Name;
                // Dispatches on the matching loader's name; only "PropertyReference" nodes are
                // handled and others are skipped.
                switch (loaderName)
                {
                    case "PropertyReference":
                    {
                        String attributeId = attributePropertyLoader.ReadItemId(xmlReader);

                        if (attributeId != null)
                        {
                            bool empty = string.IsNullOrEmpty(attributeId);
                            if (!empty)
                            {
                                AttributeDescriptor propertyDescriptor =
                                        (AttributeDescriptor) currentAttributeDescriptor.GetPropertyDescriptor(attributeId);

                                if (propertyDescriptor != null)
                                {
                                    String defaultValue = attributePropertyLoader.ReadDefaultValue(xmlReader);
                                    // Each value is passed on only when present and a setter is
                                    // assigned; if no setter is assigned, the values are read and
                                    // dropped.
                                    if (defaultValue != null && propertyDatasSetter != null)
                                    {
                                        propertyDatasSetter.SetPropertyDefaultValue(attributeId, defaultValue);
                                    }

                                    String range = attributePropertyLoader.ReadRange(xmlReader);
                                    if (range != null && propertyDatasSetter != null)
                                    {
                                        propertyDatasSetter.SetPropertyRange(attributeId, range);
                                    }
                                }
                            }
                        }
                    }
                        break;
                }
            }

            // --- loop
            loop = xmlReader.Read();
        }
    }

    /// <summary>
    /// Get the range
    /// </summary>
    /// <param name="xmlReader"> Xml reader </param>
    /// <returns> item's range or 'null' </returns>
    public String ReadRange(XmlReader xmlReader)
    {
        String range;

        lock (lockObject)
        {
            range = ReadAttributeValue(_XML_ATTRIBUTE_RANGE_ATTRIBUTE_NAME, xmlReader);
        }

        return range;
    }
}
}
