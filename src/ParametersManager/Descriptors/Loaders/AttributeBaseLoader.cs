/*
 * Reads an attribute definition from the current XML element into an AttributeDescriptor, then
 * walks the nodes that follow to attach referenced properties as sub-attributes. LoadAttribute
 * reads the id, data type, template, default value, range and two flags from the element's XML
 * attributes. Data types, templates and properties are all resolved by id through the loading
 * context's model descriptor. A missing default value or range falls back to the template's. A new
 * descriptor is created only when none is passed in and the data type resolves. The constructor
 * and LoadAttribute both take lockObject, so loading through one instance is serialized.
 */
using System;
using System.Xml;
using System.Xml.Serialization;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Attributes;

namespace ParametersManager.Descriptors.Loaders
{
    internal class AttributeBaseLoader
        : Loader
    {
        private const string _XML_ATTRIBUTE_DATA_TYPE_ID_ATTRIBUTE_NAME = "dataTypeId";
        private const string _XML_ATTRIBUTE_DEFAULT_VALUE_ATTRIBUTE_NAME = "defaultValue";
        private const string _XML_ATTRIBUTE_ID_ATTRIBUTE_NAME = "id";
        private const string _XML_ATTRIBUTE_RANGE_ATTRIBUTE_NAME = "range";
        private const string _XML_ATTRIBUTE_IS_STATIC_ATTRIBUTE_NAME = "isStatic";
        private const string _XML_ATTRIBUTE_RANGE_CHECK_REQUIRED_ATTRIBUTE_NAME = "rangeCheckRequired";
        private const string _XML_ATTRIBUTE_TEMPLATE_ID_ATTRIBUTE_NAME = "templateId";

        /// <summary>
        /// Registered in the constructor, and also used directly by LoadAttributeDatas to read the
        /// id, default value and range of each matched property reference.
        /// </summary>
        private readonly PropertyReferenceLoader attributePropertyLoader;

        /// <summary>
        /// Sets the id XML attribute as the item identifier name and registers the
        /// property-reference sub-loader, so FindMatchingRegisteredLoader can match child elements
        /// against it.
        /// </summary>
        public AttributeBaseLoader(string myLoaderName, ILoadingContext myLoadingContext)
            : base(myLoaderName, myLoadingContext)
        {
            lock (lockObject)
            {
                this.ItemXmlAttributeName = _XML_ATTRIBUTE_ID_ATTRIBUTE_NAME;
                this.attributePropertyLoader = new PropertyReferenceLoader(this.Context);
                this.RegisterLoader(this.attributePropertyLoader);
            }
        }

        /// <summary>
        /// Returns the descriptor that was passed in, updated, or a new one. The argument comes
        /// back unchanged, possibly null, when the reader is null, CanLoad rejects the element or
        /// ReadItemId yields null. For a passed-in descriptor, the data type and both flags read
        /// here are unused; only the default value, the range (with template fallbacks) and the
        /// sub-attributes are applied.
        /// </summary>
        public AttributeDescriptor LoadAttribute(AttributeDescriptor attributeDescriptor, XmlReader xmlReader)
        {
            lock (lockObject)
            {
                if (xmlReader != null
                    && this.CanLoad(xmlReader))
                {
                    string itemId = this.ReadItemId(xmlReader);

                    if (itemId != null)
                    {
                        IDataType dataType = null;
                        AttributeDescriptor templateAttribute = null;
                        string defaultValue = null;
                        string range = null;
                        bool isStatic = false;
                        bool rangeCheckRequired = true;

                        // An empty id skips every XML attribute read, so the locals keep their
                        // defaults and no new descriptor can be built; a passed-in descriptor
                        // still gets its sub-attributes loaded.
                        if (!String.IsNullOrEmpty(itemId))
                        {
                            string sDataTypeId = this.ReadAttributeValue(_XML_ATTRIBUTE_DATA_TYPE_ID_ATTRIBUTE_NAME, xmlReader);

                            if (sDataTypeId != null)
                            {
                                dataType = this.Context.ModelDescriptor.GetDataType(sDataTypeId);
                            }

                            string templateId = this.ReadAttributeValue(_XML_ATTRIBUTE_TEMPLATE_ID_ATTRIBUTE_NAME, xmlReader);

                            if (templateId != null)
                            {
                                templateAttribute = this.Context.ModelDescriptor.GetTemplateAttributeDescriptor(templateId);
                            }

                            defaultValue = this.ReadAttributeValue(_XML_ATTRIBUTE_DEFAULT_VALUE_ATTRIBUTE_NAME, xmlReader);
                            range = this.ReadAttributeValue(_XML_ATTRIBUTE_RANGE_ATTRIBUTE_NAME, xmlReader);

                            // A missing or unparsable isStatic leaves false, because TryParse
                            // writes false when it fails; the parse ignores case, so True and true
                            // both count.
                            bool.TryParse(this.ReadAttributeValue(_XML_ATTRIBUTE_IS_STATIC_ATTRIBUTE_NAME, xmlReader), out isStatic);

                            // TryParse also writes false on failure, so true is restored here; a
                            // missing or unreadable rangeCheckRequired therefore keeps range
                            // checking on, and only an explicit false turns it off.
                            if (!bool.TryParse(this.ReadAttributeValue(_XML_ATTRIBUTE_RANGE_CHECK_REQUIRED_ATTRIBUTE_NAME, xmlReader), out rangeCheckRequired))
                            {
                                rangeCheckRequired = true;
                            }
                        }

                        if (attributeDescriptor == null
                            && !String.IsNullOrEmpty(itemId)
                            && dataType != null)
                        {
                            attributeDescriptor = new AttributeDescriptor(itemId, dataType, isStatic, false, templateAttribute, rangeCheckRequired);
                        }

                        if (attributeDescriptor != null)
                        {
                            // The XML default value wins, and the template's value is used only
                            // when the defaultValue attribute is absent, so an empty string in the
                            // XML is still applied as is.
                            if (defaultValue == null
                                && templateAttribute != null)
                            {
                                defaultValue = templateAttribute.GetValue();
                            }

                            if (defaultValue != null)
                            {
                                attributeDescriptor.SetValue(defaultValue);
                            }

                            // Unlike the default value, an empty range counts as absent: range=""
                            // falls back to the template's range, and if that is empty too
                            // SetRange is not called.
                            if (String.IsNullOrEmpty(range)
                                && templateAttribute != null)
                            {
                                range = templateAttribute.GetRange();
                            }

                            if (!String.IsNullOrEmpty(range))
                            {
                                attributeDescriptor.SetRange(range);
                            }

                            // Runs after the value and range are set, and consumes the reader's
                            // following nodes.
                            this.LoadAttributeDatas(attributeDescriptor, xmlReader);
                        }
                    }
                }

                return attributeDescriptor;
            }
        }

        /// <summary>
        /// Advances the reader until Read returns false, handing each node to
        /// FindMatchingRegisteredLoader; nodes with no matching loader, or whose loader is not
        /// named PropertyReference, are skipped.
        /// </summary>
        private void LoadAttributeDatas(AttributeDescriptor attributeDescriptor, XmlReader xmlReader)
        {
            while (xmlReader.Read())
            {
                Loader foundLoader = this.FindMatchingRegisteredLoader(xmlReader);

                if (foundLoader != null)
                {
                    switch (foundLoader.Name)
                    {
                        case "PropertyReference":
                            string propertyId = this.attributePropertyLoader.ReadItemId(xmlReader);

                            if (propertyId != null)
                            {
                                // An empty id is skipped; otherwise the descriptor from
                                // GetPropertyDescriptor is cast to AttributeDescriptor, which
                                // throws InvalidCastException for another non-null type, and a
                                // null result is skipped.
                                if (!String.IsNullOrEmpty(propertyId))
                                {
                                    // On récupère le descripteur de la propriété
                                    AttributeDescriptor propertyDescriptor = (AttributeDescriptor)this.Context.ModelDescriptor.GetPropertyDescriptor(propertyId);

                                    if (propertyDescriptor != null)
                                    {
                                        // The sub-attribute is added before its default value and
                                        // range are set, since both setters address it by
                                        // propertyId; a reference with no defaultValue or range
                                        // leaves those untouched here.
                                        attributeDescriptor.AddSubAttribute(propertyDescriptor);
                                        string propertyDefaultValue = this.attributePropertyLoader.ReadDefaultValue(xmlReader);

                                        if (propertyDefaultValue != null)
                                        {
                                            attributeDescriptor.SetSubAttributeDefaultValue(propertyId, propertyDefaultValue);
                                        }

                                        string propertyValuesRange = this.attributePropertyLoader.ReadRange(xmlReader);

                                        if (propertyValuesRange != null)
                                        {
                                            attributeDescriptor.SetSubAttributeRange(propertyId, propertyValuesRange);
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }
    }
}
