/*
 * Turns a Property element of an XML descriptor file into an AttributeDescriptor. It reads the id,
 * data type, default value and two boolean flags. The data type id is resolved through the model
 * descriptor that ModelLoader places in the shared context while it reads a model.
 */
using System;
using System.Xml;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Model;

namespace ParametersManager.Descriptors.Loaders {
    internal sealed class PropertyLoader : Loader {
        public const string _LOADER_NAME = "Property";
        private const string _XML_PROPERTY_DATA_TYPE_ID_ATTRIBUTE_NAME = "dataTypeId";
        private const string _XML_PROPERTY_DEFAULT_VALUE_ATTRIBUTE_NAME = "defaultValue";
        private const string _XML_PROPERTY_NO_LOAD_ATTRIBUTE_NAME = "notLoaded";
        private const string _XML_ATTRIBUTE_RANGE_CHECK_REQUIRED_ATTRIBUTE_NAME = "rangeCheckRequired";
        private const string _XML_PROPERTY_ID_ATTRIBUTE_NAME = "id";
        private const string _XML_PROPERTY_NODE_NAME = "Property";

        public PropertyLoader(ILoadingContext myLoadingContext) : base(_LOADER_NAME, myLoadingContext) {
            lock (lockObject) {
                LoaderXmlNodeName = _XML_PROPERTY_NODE_NAME;
                ItemXmlAttributeName = _XML_PROPERTY_ID_ATTRIBUTE_NAME;
            }
        }

        /// <summary>
        /// Returns null unless the reader is on a Property element with a non-empty id, no
        /// descriptor is passed in and the data type resolves; a non-null propertyDescriptor also
        /// yields null, not that descriptor.
        /// </summary>
        public AttributeDescriptor LoadProperty(AttributeDescriptor propertyDescriptor, XmlReader xmlReader) {
            lock (lockObject) {
                AttributeDescriptor returnedValue = null;
                if (xmlReader != null) {
                    bool canLoad = CanLoad(xmlReader);

                    if (canLoad) {
                        string propertyId = ReadItemId(xmlReader);

                        if (propertyId != null) {
                            IDataType dataType = null;
                            string defaultValue = null;
                            bool noLoad = false;
                            // The range check is on by default and only an explicit "false" turns
                            // it off.
                            bool rangeCheckRequired = true;
                            bool idNotEmpty = !String.IsNullOrEmpty(propertyId);

                            if (idNotEmpty) {
                                string dataTypeId = ReadAttributeValue(_XML_PROPERTY_DATA_TYPE_ID_ATTRIBUTE_NAME, xmlReader);

                                if (dataTypeId != null) {
                                    // Context.ModelDescriptor is set only during ModelLoader's
                                    // section loading, so this call assumes it runs from there.
                                    dataType = Context.ModelDescriptor.GetDataType(dataTypeId);
                                }

                                defaultValue = ReadAttributeValue(_XML_PROPERTY_DEFAULT_VALUE_ATTRIBUTE_NAME, xmlReader);

                                // A missing or non-boolean notLoaded leaves noLoad false.
                                Boolean.TryParse(ReadAttributeValue(_XML_PROPERTY_NO_LOAD_ATTRIBUTE_NAME, xmlReader), out noLoad);
                                // TryParse sets its out value to false when it fails, so without
                                // this reset "yes" or a missing attribute would disable the range
                                // check; "false" still gives false.
                                if (!Boolean.TryParse(ReadAttributeValue(_XML_ATTRIBUTE_RANGE_CHECK_REQUIRED_ATTRIBUTE_NAME, xmlReader), out rangeCheckRequired)) {
                                    //le paramètre par défaut est true
                                    rangeCheckRequired = true;
                                }
                            }

                            //si nous en sommes à la description d'une property d'un autre modele ou d'une property inexistante dans ce model on instancie la property
                            if (propertyDescriptor == null && idNotEmpty && dataType != null) {
                                returnedValue = new AttributeDescriptor(
                                    propertyId,
                                    dataType,
                                    false /*propertyMultidim*/,
                                    noLoad,
                                    rangeCheckRequired
                                );

                                // The default value is applied only when the attribute exists, so
                                // an absent one leaves the descriptor's own initial value.
                                if (defaultValue != null) {
                                    returnedValue.SetValue(defaultValue);
                                }
                            }
                        }
                    }
                }

                return returnedValue;
            }
        }
    }
}
