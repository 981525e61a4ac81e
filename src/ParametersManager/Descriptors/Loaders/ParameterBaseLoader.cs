/*
 * Reads a parameter element from XML into a ParameterDescriptor, then walks the nodes that follow
 * and hands attribute references and attribute links to two registered sub-loaders. LoadParameter
 * finds or creates the descriptor, sets its persistence and publishes it as
 * Context.ParameterDescriptor during the walk. LoadParameterDatas resolves attribute and data type
 * ids through Context.ModelDescriptor. The loader is also the property data setter of its
 * attribute reference loader, so property defaults and ranges go to the current parameter and
 * attribute, both taken from the shared context.
 */
using System.Diagnostics.CodeAnalysis;
using System;
using ParametersManager.Descriptors;
using System.Xml;
using ParametersManager.Valorizations;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.Parameters;
using ParametersManager;

namespace ParametersManager.Descriptors.Loaders
{
    [SuppressMessage("Microsoft.Maintainability", "CA1506:AvoidExcessiveClassCoupling", Justification="<Pending>")]
    internal class ParameterBaseLoader : Loader, AttributeReferenceLoader.IPropertyDatasSetter
    {
        private const string _XML_PARAMETER_ID_ATTRIBUTE_NAME = "id";
        private const string _XML_PARAMETER_TEMPLATE_ID_ATTRIBUTE_NAME = "templateId";
        private const string _XML_PARAMETER_PERSISTENT_ATTRIBUTE_NAME = "isPersistent";

        private readonly AttributeLinkLoader attributeLinkLoader;
        private readonly AttributeReferenceLoader attributeReferenceLoader;

        public ParameterBaseLoader(string myLoaderName, ILoadingContext myLoadingContext)
            : base(myLoaderName, myLoadingContext)
        {
            lock (lockObject)
            {
                ItemXmlAttributeName = _XML_PARAMETER_ID_ATTRIBUTE_NAME;
                attributeReferenceLoader = new AttributeReferenceLoader(Context);
                attributeLinkLoader = new AttributeLinkLoader(Context);
                // Property callbacks read Context.ParameterDescriptor and
                // Context.AttributeDescriptor, which LoadParameterDatas sets around its
                // LoadAttribute call.
                attributeReferenceLoader.PropertyDatasSetter = this;

                // The switch in LoadParameterDatas matches only the names "AttributeReference" and
                // "AttributeLink"; sub-loaders with other names would be matched but ignored.
                RegisterLoader(attributeReferenceLoader);
                RegisterLoader(attributeLinkLoader);
            }
        }

        /// <summary>
        /// Needs both Context.ParameterDescriptor and Context.AttributeDescriptor set; each is
        /// reset to null once its attribute or parameter has been loaded.
        /// </summary>
        public void SetPropertyDefaultValue(string propertyId, string propertyValue)
        {
            lock (lockObject)
            {
                Context.ParameterDescriptor.SetPropertyDefaultValue(Context.AttributeDescriptor.Id, propertyId, propertyValue);
            }
        }

        public void SetPropertyRange(string propertyId, string propertyRange)
        {
            lock (lockObject)
            {
                Context.ParameterDescriptor.SetPropertyRange(Context.AttributeDescriptor.Id, propertyId, propertyRange);
            }
        }

        /// <summary>
        /// Returns the argument unchanged when the reader is null, the node cannot be loaded or it
        /// has no id attribute. Otherwise it returns the passed descriptor, or a new one built from
        /// the id and template.
        /// </summary>
        public ParameterDescriptor LoadParameter(ParameterDescriptor parameterDescriptor, XmlReader xmlReader)
        {
            lock (lockObject)
            {
                if (xmlReader != null)
                {
                    if (CanLoad(xmlReader))
                    {
                        // L'attribut id stocke l'identifiant du param?tre
                        string parameterId = ReadItemId(xmlReader);
                        if (parameterId != null)
                        {
                            ParameterDescriptor templateParameterDescriptor = null;
                            // Persistence defaults to true, unlike groups: a missing isPersistent
                            // attribute, an empty id, or a value TryParse rejects such as "yes"
                            // all give true.
                            bool isPersistent = true;
                            if (!string.IsNullOrEmpty(parameterId))
                            {
                                string templateId = ReadAttributeValue(_XML_PARAMETER_TEMPLATE_ID_ATTRIBUTE_NAME, xmlReader);
                                if (templateId != null)
                                {
                                    templateParameterDescriptor = Context.ModelDescriptor.GetTemplateParameterDescriptor(templateId);
                                }

                                string persitentAsString = ReadAttributeValue(_XML_PARAMETER_PERSISTENT_ATTRIBUTE_NAME, xmlReader);
                                if (persitentAsString != null)
                                {
                                    // TryParse sets isPersistent to false when it fails, so the
                                    // flag is forced back to true here.
                                    if (!bool.TryParse(persitentAsString, out isPersistent))
                                    {
                                        isPersistent = true;
                                    }
                                }
                            }

                            if ((parameterDescriptor == null) && (!string.IsNullOrEmpty(parameterId)))
                            {
                                parameterDescriptor = new ParameterDescriptor(parameterId, templateParameterDescriptor);
                            }

                            if (parameterDescriptor != null)
                            {
                                Context.ParameterDescriptor = parameterDescriptor;
                                // Applied to a passed-in descriptor as well as a new one, so
                                // reloading overwrites its flag.
                                parameterDescriptor.IsPersistent = isPersistent;
                                LoadParameterDatas(parameterDescriptor, xmlReader);
                                Context.ParameterDescriptor = null;
                            }
                        }
                    }
                }

                return parameterDescriptor;
            }
        }

        /// <summary>
        /// Reads every remaining node of xmlReader until Read returns false; nodes that neither
        /// sub-loader matches are skipped.
        /// </summary>
        private void LoadParameterDatas(ParameterDescriptor parameterDescriptor, XmlReader xmlReader)
        {
            while (xmlReader.Read())
            {
                Loader matchingLoader = FindMatchingRegisteredLoader(xmlReader);
                if (matchingLoader != null)
                {
                    string loaderName = matchingLoader.Name;
                    switch (loaderName)
                    {
                        case "AttributeReference":
                            string attributeId = attributeReferenceLoader.ReadItemId(xmlReader);
                            if (attributeId != null)
                            {
                                if (!string.IsNullOrEmpty(attributeId))
                                {
                                    // The attribute must exist in the model; an unknown id drops
                                    // the node and its properties.
                                    AttributeDescriptor attributeDescriptor = (AttributeDescriptor)Context.ModelDescriptor.GetAttributeDescriptor(attributeId);

                                    if (attributeDescriptor != null)
                                    {
                                        // Set before LoadAttribute so property callbacks target
                                        // this attribute, and cleared after it.
                                        Context.AttributeDescriptor = attributeDescriptor;

                                        IDataType dataType = null;
                                        string datatypeId = attributeReferenceLoader.ReadDataType(xmlReader);
                                        if (datatypeId != null)
                                        {
                                            dataType = Context.ModelDescriptor.GetDataType(datatypeId);
                                        }
                                        parameterDescriptor.AddAttribute(attributeId, attributeDescriptor, dataType);

                                        string defaultValue = attributeReferenceLoader.ReadDefaultValue(xmlReader);
                                        if (defaultValue != null)
                                        {
                                            parameterDescriptor.SetAttributeDefaultValue(attributeId, defaultValue);
                                        }

                                        string range = attributeReferenceLoader.ReadRange(xmlReader);
                                        if (range != null)
                                        {
                                            parameterDescriptor.SetAttributeRange(attributeId, range);
                                        }

                                        // The subtree reader holds this element and its children,
                                        // so nested property nodes go to LoadAttribute rather than
                                        // to the outer loop.
                                        XmlReader subReader = xmlReader.ReadSubtree();
                                        if (subReader.Read())
                                        {
                                            attributeReferenceLoader.LoadAttribute(attributeDescriptor, subReader);
                                        }
                                        subReader.Close();

                                        Context.AttributeDescriptor = null;
                                    }
                                }
                            }
                            break;
                        case "AttributeLink":
                            string linkAttributeId = attributeLinkLoader.ReadItemId(xmlReader);
                            // Unlike groups, parameter links need only an id; the path is stored
                            // as an empty string.
                            if (!string.IsNullOrEmpty(linkAttributeId))
                            {
                                parameterDescriptor.AddLinkToAttribute(linkAttributeId, String.Empty);
                            }
                            break;
                    }
                }
            }
        }
    }
}
