namespace ParametersManager.Valorizators
{
    using System;
    using System.Collections.Generic;

    using ParametersManager.Descriptors;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Attributes.Ranges;

    using ParametersManager.Descriptors.Attributes;
    using ParametersManager.Descriptors.DataTypes;

    using System.Diagnostics;
    using ParametersManager.Descriptors.Properties;
    using ParametersManager.Descriptors.RemoteAccess;

    using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

    /// <summary>
    /// Specialized valorizator for attribute.
    /// </summary>
    internal sealed class AttributeValorizator : Valorizator
    {
        /// <summary>
        /// An optional service to fill the attribute.
        /// </summary>
        private IAttributeDatasGetter attributeDatasGetter;

        /// <summary>
        /// Initializes a new instance of the AttributeValorizator class.
        /// </summary>
        /// <param name="myValorizationContext">The valorization context.</param>
        /// <param name="rootValorizator">Root valorizator.</param>
        public AttributeValorizator(
            Valorizator.IValorizationContext myValorizationContext,
            Valorizator rootValorizator)
            : base(myValorizationContext, rootValorizator)
        {
        }

        /// <summary>
        /// Sets the data getter for the current attribute.
        /// </summary>
        public IAttributeDatasGetter AttributeDatasGetter
        {
            set
            {
                // Only a setter exists; when it is left null, Fill takes values and ranges from
                // the descriptor alone.
                attributeDatasGetter = value;
            }
        }

        /// <summary>
        /// Valorizes an attribute with its descriptor.
        /// </summary>
        /// <param name="attributeDescriptor">The attribute descriptor.</param>
        /// <param name="dataType">The data type.</param>
        /// <returns>A valorized attribute.</returns>
        public Attribute Valorize(IExtendedAttributeDescriptor attributeDescriptor, IDataType dataType)
        {
            // Passing a null attribute makes Valorize instantiate a new one.
            return this.Valorize(null, attributeDescriptor, dataType);
        }

        /// <summary>
        /// Valorizes an attribute with its descriptor.
        /// </summary>
        /// <param name="existingAttribute">The existing attribute to valorize, null if it needs to be instanciated.</param>
        /// <param name="attributeDescriptor">The attribute descriptor.</param>
        /// <param name="dataType">The data type.</param>
        /// <returns>A valorized attribute.</returns>
        public Attribute Valorize(Attribute existingAttribute, IExtendedAttributeDescriptor attributeDescriptor, IDataType dataType)
        {
            // Declaration.
            Attribute myAttribute = null;

            // If descriptor not null.
            if (attributeDescriptor != null)
            {
                // If the attribute already exists, no need to instanciate it.
                if (existingAttribute != null)
                {
                    myAttribute = existingAttribute;
                }
                // Attribute does not exist, needs to be instanciated.
                else
                {
                    // Manage execptional case :
                    String attributeValue;
                    // The descriptor's own value is used only when its type is the very same
                    // instance as dataType; otherwise the type's default value is used.
                    IDataType attributeDataType = attributeDescriptor.GetDataType();

                    // If attribute type (load configuration) equals to its parent's type (or sub parent type ...)
                    if (attributeDataType == dataType)
                    {
                        // Retrieve attribute value defined in load configuration config
                        attributeValue = attributeDescriptor.GetValue();
                        // A value the type cannot parse falls back to the type's default value, so
                        // instantiation never receives text it rejects.
                        if (!dataType.CanParse(attributeValue))
                        {
                            attributeValue = dataType.GetDefaultValue();
                        }
                    }
                    else
                    {
                        // Take default value for the type
                        attributeValue = dataType.GetDefaultValue();
                    }

                    // Instanciation.
                    myAttribute = (dataType as DataType).InstantiateAttribute(attributeDescriptor.Id, false, attributeValue);
                }

                // Indicates if range check is required.
                myAttribute.RangeCheckRequired = attributeDescriptor.RangeCheckRequired();

                // Push the attribute descriptor in the context.
                Context.PushAttribute(attributeDescriptor);

                // Fill the attribute.
                this.Fill(myAttribute, attributeDescriptor, dataType);

                // Pop the attribute descriptor from context.
                Context.PopAttribute();
            }

            return myAttribute;
        }

        /// <summary>
        /// Fill an attribute.
        /// </summary>
        /// <param name="attribute">Attribute to fill.</param>
        /// <param name="attributeDescriptor">Attribute descriptor containing data to fill the attribute.</param>
        /// <param name="dataType">The data type.</param>
        private void Fill(Attribute attribute, IExtendedAttributeDescriptor attributeDescriptor, IDataType dataType)
        {
            if (attribute != null)
            {
                String myValueToBeSet = null;
                String myRangeToBeSet = null;

                // Check if an attribute must be checked with its range.
                Boolean myAttributeRangeCheckRequired = attribute.RangeCheckRequired;

                // Initialize the attribute.
                (attributeDescriptor as AttributeDescriptor).SetRootValorizator(this.rootValorizator);
                // The root valorizator is given to the descriptor before Initialize runs; the cast
                // throws if the descriptor is not an AttributeDescriptor.
                attribute.Initialize(attributeDescriptor);

                // Values coming from the data getter take precedence over the descriptor's.
                if (attributeDatasGetter != null)
                {
                    // Get attribute value if any.
                    myValueToBeSet = attributeDatasGetter.GetAttributeDefaultValue(attribute.Id);

                    // Get the attribute range if any.
                    myRangeToBeSet = attributeDatasGetter.GetAttributeRange(attribute.Id);
                }

                // Update the range of the attribute.
                if (myRangeToBeSet == null)
                {
                    // Range sources in order of priority: the data getter, then the descriptor,
                    // then the data type; ranges are applied only when range checking is required.
                    if (myAttributeRangeCheckRequired)
                    {
                        myRangeToBeSet = attributeDescriptor.GetRange();
                    }
                }
                if (myRangeToBeSet == null)
                {
                    if (myAttributeRangeCheckRequired)
                    {
                        // Use range defined by data type.
                        if (dataType != null)
                        {
                            // Uses the type the caller passed in, which may differ from the
                            // descriptor's own type.
                            myRangeToBeSet = dataType.GetRange();
                        }
                        else
                        {
                            myRangeToBeSet = attributeDescriptor.GetDataType().GetRange();
                        }
                    }
                }
                if (myRangeToBeSet != null)
                {
                    if (myAttributeRangeCheckRequired)
                    {
                        // The range is applied before the default value below, so the value is
                        // checked against the new range.
                        attribute.UpdateRange(myRangeToBeSet);
                    }
                }

                // Update the value of the attribute.
                if (myValueToBeSet == null)
                {
                    // A value from the getter wins; otherwise the descriptor value is used, and
                    // when both are null the default is left unchanged.
                    myValueToBeSet = attributeDescriptor.GetValue();
                }
                if (myValueToBeSet != null)
                {
                    attribute.SetDefaultValue(myValueToBeSet);
                }

                // Updates Data Link if any
                ExternalLinkData datalink = attributeDatasGetter != null ? attributeDatasGetter.GetExternalLinkData(attribute.Id) : null;
                ExternalLinkData oldLinkData = attribute.ExternalLinkManager != null ? attribute.ExternalLinkManager.LinkData : null;

                LogDataLink(attributeDescriptor.Id, oldLinkData, datalink);

                // The link manager is rebuilt only when a new link exists and differs from the
                // current one; a null new link keeps the current manager.
                if (datalink != null && !datalink.Equals(oldLinkData))
                {
                    attribute.ExternalLinkManager = BuildExternalLinkManager(datalink);
                }

                // Process property.
                IList<IAttributeDescriptor> propertyDescriptors = attributeDescriptor.GetPropertyDescriptors();

                PropertyValorizator myPropertyValorizator = new PropertyValorizator(this.Context, this.rootValorizator);
                myPropertyValorizator.PropertyDatasGetter = attributeDatasGetter;

                Int32 count = propertyDescriptors.Count;
                for (Int32 index = 0; index < count; index++)
                {
                    IAttributeDescriptor myPropertyDescriptor = propertyDescriptors[index];

                    // Properties flagged as not loaded are skipped unless the context asks for
                    // every property.
                    if (!myPropertyDescriptor.NotLoadedAttribute() || this.Context.ValorizeWithAllProperties)
                    {
                        Attribute existingProperty = (Attribute)attribute.GetProperty(myPropertyDescriptor.Id);
                        IDataType myPropertyDescriptorType = myPropertyDescriptor.GetDataType();

                        Attribute myProperty = myPropertyValorizator.Valorize(existingProperty, myPropertyDescriptor, myPropertyDescriptorType);

                        // Only a newly created property is added; a reused property is already
                        // stored on the attribute.
                        if (myProperty != existingProperty)
                        {
                            // Store properties in atribute.
                            attribute.AddProperty(myProperty);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Traces the previous and the new links for the attribute; a null link writes nothing.
        /// </summary>
        private void LogDataLink(string attributeId, ExternalLinkData oldLinkData, ExternalLinkData newLinkData)
        {
            LogDataLinkPath("Previous dataLink for " + attributeId, oldLinkData);
            LogDataLinkPath("New dataLink for " + attributeId, newLinkData);
        }

        private void LogDataLinkPath(string message, ExternalLinkData linkData)
        {
            // Only public and remote links are traced; other link kinds are ignored.
            if (linkData is ExternalLinkDataPublic)
            {
                LogDataLinkPublicPath(message, (ExternalLinkDataPublic) linkData);
            }
            else if (linkData is ExternalLinkDataRemote)
            {
                LogDataLinkRemotePath(message, (ExternalLinkDataRemote) linkData);
            }
        }

        private void LogDataLinkPublicPath(string message, ExternalLinkDataPublic linkData)
        {
            Trace.WriteLine(message + " : Public/" + linkData.PublishedFullPath);
        }

        private void LogDataLinkRemotePath(string message, ExternalLinkDataRemote linkData)
        {
            Trace.WriteLine(message + " : Remote/" + linkData.DomainId + "/" + linkData.RemotePath);
        }
    }
}
