using System;
using System.Collections.Generic;
using System.Linq;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Properties;
using ParametersManager.Descriptors.RemoteAccess;

namespace ParametersManager.Descriptors.Attributes
{
    /// <summary>
    /// A set of parameteres which can be defined with their own defaults and ranges.
    /// </summary>
    internal class AttributeSetDescriptor : Descriptor, IAttributeSetDescriptor
    {
        /// <summary>
        /// Template with the attributes and properties by default.
        /// </summary>
        protected AttributeSetDescriptor attributeSetTemplate = null;

        /// <summary>
        /// External link data to attributes
        /// </summary>
        private readonly Dictionary<string, ExternalLinkData> attributesExternalLinkData = new Dictionary<string, ExternalLinkData>();

        /// <summary>
        /// Comparer used in GetAttributeDescriptors method.
        /// </summary>
        private readonly AttributeDescriptorIdComparer attributeDescriptorIdComparer = new AttributeDescriptorIdComparer();
        
        /// <summary>
        /// Descriptors of attributes.
        /// </summary>
        protected IdentifiableDictionary<IExtendedAttributeDescriptor> attributeDescriptors = new IdentifiableDictionary<IExtendedAttributeDescriptor>();

        /// <summary>
        /// Default values of attributes, as defined in this attribute set.
        /// </summary>
        private readonly Dictionary<string, string> attributeDefaultValues = new Dictionary<string, string>();

        /// <summary>
        /// Ranges of attributes, as defined in this attribute set.
        /// </summary>
        private readonly Dictionary<string, string> attributeRanges = new Dictionary<string, string>();

        /// <summary>
        /// Default values of properties, as defined in this attribute set.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> propertyDefaultValues = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Ranges of properties, as defined in this attribute set.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> propertyRanges = new Dictionary<string, Dictionary<string, string>>();

        /// <summary>
        /// Overriden types of attributes, as defined in this attribute set.
        /// </summary>
        private readonly Dictionary<string, IDataType> overridenDataTypes = new Dictionary<string, IDataType>();

        /// <summary>
        /// Links to attributes.
        /// </summary>
        private readonly Dictionary<string, string> linksToAttribute = new Dictionary<string, string>();

        /// <summary>
        /// Initializes an attribute set with an identifier and a template attribute set.
        /// </summary>
        /// <param name="myId">Unique idntifier of the attribute set.</param>
        /// <param name="myTemplate">Attribute set to be used as a template.</param>
        public AttributeSetDescriptor(string myId, AttributeSetDescriptor myTemplate) :
            base(myId)
        {
            lock (this)
            {
                attributeSetTemplate = myTemplate;
            }
        }

        /// <summary>
        /// Returns an attribute descriptor from its id.
        /// </summary>
        /// <param name="attributeId">Attribute descriptor's id.</param>
        /// <returns>The attribute descriptor, or null when not found.</returns>
        public IExtendedAttributeDescriptor this[string attributeId]
        {
            get
            {
                lock (this)
                {
                    IExtendedAttributeDescriptor result = null;

                    if (attributeId != null)
                    {
                        if (attributeDescriptors.ContainsKey(attributeId))
                        {
                            result = attributeDescriptors[attributeId];
                        }
                    }

                    return result;
                }
            }
        }

        /// <summary>
        /// Returns datatypes of all the attribute.
        /// </summary>
        /// <returns>Dictionary with attributes and its type.</returns>
        public virtual IDictionary<IExtendedAttributeDescriptor, IDataType> GetAttributeDescriptors()
        {
            // The template's own method is called inside this lock, so the lock on this set and
            // then on its template are held together along the chain.
            lock (this)
            {
                // 1. Build parameter list with data type of parameter as "value" of dictionary.
                Dictionary<IExtendedAttributeDescriptor, IDataType> attributeList = new Dictionary<IExtendedAttributeDescriptor, IDataType>(attributeDescriptorIdComparer);
                {
                    foreach (IExtendedAttributeDescriptor attributeDescriptor in attributeDescriptors.Values)
                    {
                        // A data type overridden in this set takes precedence over the type the
                        // descriptor itself declares.
                        if (overridenDataTypes.ContainsKey(attributeDescriptor.Id))
                        {
                            attributeList.Add(attributeDescriptor, overridenDataTypes[attributeDescriptor.Id]);
                        }
                        else
                        {
                            attributeList.Add(attributeDescriptor, attributeDescriptor.GetDataType());
                        }
                    }
                }

                // 2. Add parameters of template to list. They will be overwritten by parameters defined in attribute set, 
                // so we first traverse the list of parameters defined such in the attribute set and add those unknown parameters.
                if (attributeSetTemplate != null)
                {
                    // This recursion walks the whole template chain, so every ancestor's
                    // attributes appear in the result and the nearest definition of an id wins.
                    IDictionary<IExtendedAttributeDescriptor, IDataType> attributeListFromTemplate = attributeSetTemplate.GetAttributeDescriptors();
                    foreach (IExtendedAttributeDescriptor attributeDescriptor in attributeListFromTemplate.Keys)
                    {
                        if (!attributeList.ContainsKey(attributeDescriptor))
                        {
                            // Only ids unknown locally are added, which keeps the local descriptor
                            // and its overridden type in front of the template's.
                            attributeList.Add(attributeDescriptor, attributeListFromTemplate[attributeDescriptor]);
                        }
                    }
                }

                return attributeList;
            }
        }

        /// <summary>
        /// Returns the descriptor an specific parameter.
        /// </summary>
        /// <param name="attributeId">Attribute descriptor's id.</param>
        /// <returns>The attribute descriptor, or null when not found.</returns>
        public virtual IExtendedAttributeDescriptor GetAttributeDescriptor(string attributeId)
        {
            lock (this)
            {
                IExtendedAttributeDescriptor result = null;

                if (attributeId != null)
                {
                    // A local descriptor hides any descriptor with the same id in the template
                    // chain.
                    if (attributeDescriptors.ContainsKey(attributeId))
                    {
                        result = attributeDescriptors[attributeId];
                    }
                    else if (attributeSetTemplate != null)
                    {
                        result = attributeSetTemplate.GetAttributeDescriptor(attributeId);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the current data type of an attribute.
        /// </summary>
        /// <param name="attributeId">Attribute identifier.</param>
        /// <returns>The data type or null if not found.</returns>
        public virtual IDataType GetAttributeDataType(string attributeId)
        {
            lock (this)
            {
                IDataType result = null;

                if (attributeId != null)
                {
                    // An override is looked up first, and it may come from a template; only when
                    // none exists is the locally declared type used.
                    result = GetAttributeOverridenDataType(attributeId);
                    if (result == null)
                    {
                        // The original type is read only from this set's own descriptors, so an
                        // attribute inherited purely from a template yields null here unless a
                        // template supplied an override.
                        result = GetAttributeOriginalDataType(attributeId);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the default value of this attribute defined in this attribute set.
        /// </summary>
        /// <param name="attributeId">Attribute identifier.</param>
        /// <returns>The value or null if not found.</returns>
        public virtual string GetAttributeOverridenDefaultValue(string attributeId)
        {
            lock (this)
            {
                string result = null;

                if (attributeId != null)
                {
                    if (attributeDefaultValues.ContainsKey(attributeId))
                    {
                        result = attributeDefaultValues[attributeId];
                    }
                    else if (attributeSetTemplate != null)
                    {
                        // This calls the template's full lookup, so an inherited value may be a
                        // template override or the descriptor's own value, not only a stored
                        // override.
                        result = attributeSetTemplate.GetAttributeDefaultValue(attributeId);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the range of this attribute defined in this attribute set.
        /// </summary>
        /// <param name="attributeId">Attribute identifier.</param>
        /// <returns>The range or null if not found.</returns>
        public virtual string GetAttributeOverridenRange(string attributeId)
        {
            lock (this)
            {
                string result = null;

                if (attributeId != null)
                {
                    if (attributeRanges.ContainsKey(attributeId))
                    {
                        result = attributeRanges[attributeId];
                    }
                    else if (attributeSetTemplate != null)
                    {
                        // Like the default value, the inherited range resolves through the
                        // template's full lookup, descriptor range included.
                        result = attributeSetTemplate.GetAttributeRange(attributeId);
                    }
                }

                return result;
            }

        }

        /// <summary>
        /// Gets the original attribute value.
        /// </summary>
        /// <param name="attributeId">Attribute identifier.</param>
        /// <returns>The value or null if not found</returns>
        public virtual string GetAttributeOriginalDefaultValue(string attributeId)
        {
            lock (this)
            {
                string result = null;

                if (attributeId != null)
                {
                    // Goes through the template chain, so the original value of an inherited
                    // attribute comes from the template's descriptor.
                    IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);

                    if (attributeDescriptor != null)
                    {
                        result = attributeDescriptor.GetValue();
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Gets the original attribute range.
        /// </summary>
        /// <param name="attributeId">Attribute identifier.</param>
        /// <returns>The range or null if not found.</returns>
        public virtual string GetAttributeOriginalRange(string attributeId)
        {
            lock (this)
            {
                string result = null;

                if (attributeId != null)
                {
                    IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);

                    if (attributeDescriptor != null)
                    {
                        result = attributeDescriptor.GetRange();                
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the default value of an attribute.
        /// </summary>
        /// <param name="attributeId">Attribute identifier.</param>
        /// <returns>The value value, or null if not found.</returns>
        public virtual string GetAttributeDefaultValue(string attributeId)
        {
            lock (this)
            {
                string result = null;

                if (attributeId != null)
                {
                    // Resolution order is local override, then the template chain, then the
                    // descriptor's own value; a null at each step falls through to the next.
                    result = GetAttributeOverridenDefaultValue(attributeId);
                    if (result == null)
                    {
                        IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);

                        if (attributeDescriptor != null)
                        {
                            result = attributeDescriptor.GetValue();
                        }                
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the range of an attribute.
        /// </summary>
        /// <param name="attributeId">Attribute identifier.</param>
        /// <returns>The range, or null if not found.</returns>
        public virtual string GetAttributeRange(string attributeId)
        {
            lock (this)
            {
                string result = null;

                if (attributeId != null)
                {
                    result = GetAttributeOverridenRange(attributeId);
                    if (result == null)
                    {
                        IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);

                        if (attributeDescriptor != null)
                        {
                            result = attributeDescriptor.GetRange();                
                        }
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Returns the default property value of a property of a parameter.
        /// </summary>
        /// <param name="attributeId">Attribute identifier.</param>
        /// <param name="propertyId">Property identifier.</param>
        /// <returns>Property value, or null if not found.</returns>
        public virtual string GetPropertyDefaultValue(string attributeId, string propertyId)
        {
            lock (this)
            {
                string defaultValue = null;

                if (attributeId != null && propertyId != null)
                {
                    // For an attribute with no local property entries, the template is already
                    // consulted inside this call.
                    defaultValue = GetPropertyOverrideDefaultValue(attributeId, propertyId);
                    if (defaultValue == null)
                    {
                        IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);

                        if (attributeDescriptor != null)
                        {
                            defaultValue = attributeDescriptor.GetPropertyDefaultValue(propertyId);
                        }
                    }

                    // The template is asked again when a local entry exists for the attribute but
                    // holds nothing for this property.
                    if (defaultValue == null && attributeSetTemplate != null)
                    {
                        defaultValue = attributeSetTemplate.GetPropertyDefaultValue(attributeId, propertyId);
                    }

                    if (defaultValue == null)
                    {
                        // This asks the descriptor again and repeats the earlier descriptor
                        // lookup, so it adds nothing when that already returned null.
                        defaultValue = GetAttributePropertyDefaultValue(attributeId, propertyId);
                    }
                }

                return defaultValue;
            }
        }

        /// <summary>
        /// Returns the range value of a property of an attribute.
        /// </summary>
        /// <param name="attributeId">Attribute identifier.</param>
        /// <param name="propertyId">Property identifier.</param>
        /// <returns>Property range, or null if not found.</returns>
        public virtual string GetPropertyRange(string attributeId, string propertyId)
        {
            lock (this)
            {
                // Null ids reach this call, which returns null for them, and then the guard below
                // skips the descriptor lookup.
                string range = GetPropertyOverridenRange(attributeId, propertyId);
                if (range == null && attributeId != null && propertyId != null && attributeSetTemplate != null)
                {
                    range = attributeSetTemplate.GetPropertyOverridenRange(attributeId, propertyId);
                }

                if (range == null && attributeId != null && propertyId != null)
                {
                    IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);
                    if (attributeDescriptor != null)
                    {
                        range = attributeDescriptor.GetPropertyRange(propertyId);
                    }
                }

                return range;
            }
        }

        /// <summary>
        /// Returns the default value of a property of a parameter, as defined in this attribute set.
        /// </summary>
        /// <param name="attributeId">Attribute identifier.</param>
        /// <param name="propertyId">Property identifier.</param>
        /// <returns>The property value, or null if not found.</returns>
        public virtual string GetPropertyOverrideDefaultValue(string attributeId, string propertyId)
        {
            lock (this)
            {
                string defaultValue = null;

                if (attributeId != null && propertyId != null)
                {
                    // Presence of any property entry for the attribute stops the template lookup,
                    // even when this property has no local entry.
                    if (propertyDefaultValues.ContainsKey(attributeId))
                    {
                        Dictionary<string, string> parameterPropertyDefaultValuesDictionary = propertyDefaultValues[attributeId];
                        if (parameterPropertyDefaultValuesDictionary.ContainsKey(propertyId))
                        {
                            defaultValue = parameterPropertyDefaultValuesDictionary[propertyId];
                        }
                    }
                    else if (attributeSetTemplate != null)
                    {
                        defaultValue = attributeSetTemplate.GetPropertyDefaultValue(attributeId, propertyId);
                    }
                }

                return defaultValue;
            }
        }

        /// <summary>
        /// Returns the range of a property of an attribute, as defined in this attribute set.
        /// </summary>
        /// <param name="attributeId">Attribute identifier.</param>
        /// <param name="propertyId">Property identifier.</param>
        /// <returns>The property range, or null if not found.</returns>
        public virtual string GetPropertyOverridenRange(string attributeId, string propertyId)
        {
            lock (this)
            {
                string range = null;

                if (attributeId != null && propertyId != null)
                {
                    // As with defaults, any local range entry for the attribute blocks the
                    // template fallback for all its properties.
                    if (propertyRanges.ContainsKey(attributeId))
                    {
                        Dictionary<string, string> parameterPropertyRangesDictionary = propertyRanges[attributeId];
                        if (parameterPropertyRangesDictionary.ContainsKey(propertyId))
                        {
                            range = parameterPropertyRangesDictionary[propertyId];
                        }
                    }
                    else if (attributeSetTemplate != null)
                    {
                        range = attributeSetTemplate.GetPropertyRange(attributeId, propertyId);
                    }
                }

                return range;
            }
        }

        /// <summary>
        /// Returns the default value of a property of a parameter as defined by the parameter itself.
        /// </summary>
        /// <param name="attributeId">Attribute identifier.</param>
        /// <param name="propertyId">Property identifier.</param>
        /// <returns>The property value, or null if not found.</returns>
        public virtual string GetAttributePropertyDefaultValue(string attributeId, string propertyId)
        {
            lock (this)
            {
                string defaultValue = null;

                if (attributeId != null && propertyId != null)
                {
                    IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);
                    if (attributeDescriptor != null)
                    {
                        defaultValue = attributeDescriptor.GetPropertyDefaultValue(propertyId);
                    }
                }

                return defaultValue;
            }

        }

        /// <summary>
        /// Returns the range of a property of a parameter as defined by the parameter itself.
        /// </summary>
        /// <param name="attributeId">Attribute identifier.</param>
        /// <param name="propertyId">Property identifier.</param>
        /// <returns>The property range, or null if not found.</returns>
        public virtual string GetAttributePropertyRange(string attributeId, string propertyId)
        {
            lock (this)
            {
                string range = null;

                if (attributeId != null && propertyId != null)
                {
                    IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);
                    if (attributeDescriptor != null)
                    {
                        range = attributeDescriptor.GetPropertyRange(propertyId);
                    }
                }

                return range;
            }
        }

        /// <summary>
        /// Returns the datatype of the original attribute (as defined in this attribute set).
        /// </summary>
        /// <param name="attributeId">Attribute identifier.</param>
        /// <returns>The datatype, or null if not found.</returns>
        public virtual IDataType GetAttributeOriginalDataType(string attributeId)
        {
            lock (this)
            {
                IDataType dataType = null;

                if (attributeId != null)
                {
                    if (attributeDescriptors.ContainsKey(attributeId))
                    {
                        dataType = attributeDescriptors[attributeId].GetDataType();
                    }
                }

                return dataType;
            }
        }

        /// <summary>
        /// Returns the current datatype of an attribute, if overriden.
        /// </summary>
        /// <param name="attributeId">Attribute identifier.</param>
        /// <returns>The datatype, or null if not overriden.</returns>
        public virtual IDataType GetAttributeOverridenDataType(string attributeId)
        {
            lock (this)
            {
                IDataType dataType = null;

                if (attributeId != null)
                {
                    if (overridenDataTypes.ContainsKey(attributeId))
                    {
                        dataType = overridenDataTypes[attributeId];
                    }
                    else if (attributeSetTemplate != null)
                    {
                        // Returns the template's resolved type, which may be the template
                        // descriptor's own type rather than an override.
                        dataType = attributeSetTemplate.GetAttributeDataType(attributeId);
                    }
                }

                return dataType;
            }
        }

        /// <summary>
        /// Set the default value of an attribute.
        /// </summary>
        /// <param name="attributeId">Attribute identifier.</param>
        /// <param name="attributeValue">Default value.</param>
        public void SetAttributeDefaultValue(string attributeId, string attributeValue)
        {
            lock (this)
            {
                if (attributeId != null && attributeValue != null)
                {
                    // A default is stored only for attributes known here or through a template;
                    // unknown ids are silently ignored.
                    IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);
                    if (attributeDescriptor != null)
                    {
                        if (!attributeDefaultValues.ContainsKey(attributeId))
                        {
                            attributeDefaultValues.Add(attributeId, attributeValue);
                        }
                        else
                        {
                            attributeDefaultValues[attributeId] = attributeValue;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set the range of an attribute.
        /// </summary>
        /// <param name="attributeId">Attribute identifier.</param>
        /// <param name="attributeRange">Range.</param>
        public void SetAttributeRange(string attributeId, string attributeRange)
        {
            lock (this)
            {
                if (attributeId != null && attributeRange != null)
                {
                    // An unknown attribute id, or a null id or range, leaves the stored ranges
                    // unchanged.
                    IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);
                    if (attributeDescriptor != null)
                    {
                        if (!attributeRanges.ContainsKey(attributeId))
                        {
                            attributeRanges.Add(attributeId, attributeRange);
                        }
                        else
                        {
                            attributeRanges[attributeId] = attributeRange;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Add a new descriptor of an attribute.
        /// </summary>
        /// <param name="attributeDescriptor">New attribute descriptor.</param>
        public void AddAttribute(IExtendedAttributeDescriptor attributeDescriptor)
        {
            lock (this)
            {
                // Throws a null reference exception when the descriptor is null, since Id is read
                // before the null check in the overload.
                AddAttribute(attributeDescriptor.Id, attributeDescriptor, null);
            }
        }

        /// <summary>
        /// Add a new attribute, with optionally changing the datatype.
        /// </summary>
        /// <param name="attributeId">New local managed attribute id in attribute set.</param>
        /// <param name="attributeDescriptor">New original attribute descriptor stored.</param>
        /// <param name="overridenDataType">New overriden attribute descriptor stored.</param>
        public void AddAttribute(string attributeId, IExtendedAttributeDescriptor attributeDescriptor, IDataType overridenDataType)
        {
            lock (this)
            {
                if (attributeDescriptor != null)
                {
                    IExtendedAttributeDescriptor currentAttributeDescriptor = this.GetAttributeDescriptor(attributeId);
                    // The first check is implied by the second; in effect a descriptor is added
                    // only when its id is not stored locally, so an attribute inherited from a
                    // template can be redeclared here.
                    if (currentAttributeDescriptor == null || !attributeDescriptors.ContainsKey(attributeId))
                    {
                        attributeDescriptors.Add(attributeId, attributeDescriptor);
                    }

                    if (overridenDataType != null)
                    {
                        IDataType originalDataType = attributeDescriptor.GetDataType();
                        // An override that matches the descriptor's own type id is not stored, so
                        // it never shadows a template override.
                        if (overridenDataType.Id != originalDataType.Id)
                        {
                            // The override is keyed by the descriptor's Id, not by the attributeId
                            // argument, so lookups by a different local id will not find it.
                            if (overridenDataTypes.ContainsKey(attributeDescriptor.Id))
                            {
                                overridenDataTypes[attributeDescriptor.Id] = overridenDataType;
                            }
                            else
                            {
                                overridenDataTypes.Add(attributeDescriptor.Id, overridenDataType);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set the property default value of a parameter.
        /// </summary>
        /// <param name="attributeId">Attribute identifier.</param>
        /// <param name="propertyId">Property identifier.</param>
        /// <param name="value">Default value.</param>
        public void SetPropertyDefaultValue(string attributeId, string propertyId, string value)
        {
            lock (this)
            {
                if (attributeId != null && propertyId != null && value != null)
                {
                    IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);
                    if (attributeDescriptor != null)
                    {
                        // A property value is accepted only when the attribute's descriptor knows
                        // that property.
                        IAttributeDescriptor propertyDescriptor = attributeDescriptor.GetPropertyDescriptor(propertyId);
                        if (propertyDescriptor != null)
                        {
                            Dictionary<string, string> attributePropertyDefaultValuesDictionary = null;
                            if (!propertyDefaultValues.ContainsKey(attributeId))
                            {
                                attributePropertyDefaultValuesDictionary = new Dictionary<string, string>();
                                // The per attribute dictionary is created on first use, after
                                // which its presence blocks template fallback for every property
                                // of that attribute.
                                propertyDefaultValues.Add(attributeId, attributePropertyDefaultValuesDictionary);
                            }
                            else
                            {
                                attributePropertyDefaultValuesDictionary = propertyDefaultValues[attributeId];
                            }

                            if (attributePropertyDefaultValuesDictionary.ContainsKey(propertyId))
                            {
                                attributePropertyDefaultValuesDictionary[propertyId] = value;
                            }
                            else
                            {
                                attributePropertyDefaultValuesDictionary.Add(propertyId, value);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set the range of a property of a param.
        /// </summary>
        /// <param name="attributeId">Attribute identifier.</param>
        /// <param name="propertyId">Property identifier.</param>
        /// <param name="range">Range</param>
        public void SetPropertyRange(string attributeId, string propertyId, string range)
        {
            lock (this)
            {
                if (attributeId != null && propertyId != null && range != null)
                {
                    IExtendedAttributeDescriptor attributeDescriptor = GetAttributeDescriptor(attributeId);
                    if (attributeDescriptor != null)
                    {
                        IAttributeDescriptor propertyDescriptor = attributeDescriptor.GetPropertyDescriptor(propertyId);

                        if (propertyDescriptor != null)
                        {
                            Dictionary<string, string> attributePropertyRangeDictionary;
                            if (!propertyRanges.ContainsKey(attributeId))
                            {
                                attributePropertyRangeDictionary = new Dictionary<string, string>();
                                propertyRanges.Add(attributeId, attributePropertyRangeDictionary);
                            }
                            else
                            {
                                attributePropertyRangeDictionary = propertyRanges[attributeId];
                            }

                            if (attributePropertyRangeDictionary.ContainsKey(propertyId))
                            {
                                attributePropertyRangeDictionary[propertyId] = range;
                            }
                            else
                            {
                                attributePropertyRangeDictionary.Add(propertyId, range);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Stores external link data for an attribute.
        /// </summary>
        /// <param name="attributeId">Attribute identifier.</param>
        /// <param name="linkData">External link data.</param>
        public void SetAttributeExternalLinkData(string attributeId, ExternalLinkData linkData)
        {
            lock (this)
            {
                if (attributeId != null && linkData != null)
                {
                    if (!attributesExternalLinkData.ContainsKey(attributeId))
                    {
                        attributesExternalLinkData.Add(attributeId, linkData);
                    }
                    else
                    {
                        attributesExternalLinkData[attributeId] = linkData;
                    }
                }
            }
        }

        /// <summary>
        /// Returns the external link data for an attribute.
        /// </summary>
        /// <param name="attributeId">Attribute identifier.</param>
        /// <returns>The external link data, or null if not found.</returns>
        public ExternalLinkData GetAttributeExternalLinkData(string attributeId)
        {
            lock (this)
            {
                ExternalLinkData result = null;
                if (attributeId != null)
                {
                    if (attributesExternalLinkData.ContainsKey(attributeId))
                    {
                        result = attributesExternalLinkData[attributeId];
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Add a new param to subscribe to params to this attribute set.
        /// </summary>
        /// <param name="localId">Local Id of affected attribute</param>
        /// <param name="path">Path to parameter.</param>
        public void AddLinkToAttribute(string localId, string path)
        {
            lock (this)
            {
                if (attributeSetTemplate != null)
                {
                    // A local link is kept only when neither the template chain nor this set
                    // already has one for the id; the first path stored wins and later calls are
                    // ignored.
                    if (!(attributeSetTemplate.GetLinksToAttribute().ContainsKey(localId)) && !(linksToAttribute.ContainsKey(localId)))
                    {
                        linksToAttribute.Add(localId, path);
                    }
                }
                else
                {
                    if (!(linksToAttribute.ContainsKey(localId)))
                    {
                        linksToAttribute.Add(localId, path);
                    }
                }
            }
        }

        /// <summary>
        /// Returns a list of the links to an attribute.
        /// </summary>
        /// <returns>The attribute links list.</returns>
        public IDictionary<string, string> GetLinksToAttribute()
        {
            lock (this)
            {
                Dictionary<string, string> result = new Dictionary<string, string>();

                if (attributeSetTemplate != null)
                {
                    // Template links are added first; a local link with the same key is skipped
                    // below, so template links always take precedence.
                    foreach (KeyValuePair<string, string> kvp in attributeSetTemplate.GetLinksToAttribute())
                    {
                        result.Add(kvp.Key, kvp.Value);
                    }
                }

                foreach (KeyValuePair<string, string> kvp in linksToAttribute)
                {
                    if (!result.ContainsKey(kvp.Key))
                    {
                        result.Add(kvp.Key, kvp.Value);
                    }
                }

                return result;
            }
        }

        /// <summary>
        /// Used to compare the ids of attribute descriptors
        /// </summary>
        private class AttributeDescriptorIdComparer : IEqualityComparer<IExtendedAttributeDescriptor>
        {
            // Test for equality.
            public bool Equals(IExtendedAttributeDescriptor x, IExtendedAttributeDescriptor y)
            {
                // Assumes neither argument is null; equality is by Id only.
                return x.Id == y.Id;
            }

            // Return hash code.
            public int GetHashCode(IExtendedAttributeDescriptor obj)
            {
                return obj.Id.GetHashCode();
            }
        }
    }
}
