/*
 * Holds one configuration's parameter descriptors, its per-parameter overrides (default values,
 * ranges, external link data, links to attributes) and its child configurations, and resolves
 * lookups through an optional template configuration. Read methods check local data first and then
 * recurse into the template, whose own template is followed in turn, so a chain of templates acts
 * as layered defaults. The setters for default values, ranges and external link data change only
 * local maps and accept only parameters added to this instance with AddParameterDescriptor, so
 * parameters must be added before their overrides are set. Every member locks on the instance, and
 * recursion into the template takes the template's lock while this one is held.
 */
using System.Collections.Generic;

using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.Parameters;
using ParametersManager.Descriptors.RemoteAccess;

namespace ParametersManager.Descriptors.Configurations
{
    /// <summary>
    /// Describes the content of a configuration
    /// </summary>
    internal sealed class ConfigurationDescriptor : AttributeSetDescriptor, IIdentifiable, IConfigurationDescriptor
    {
// Constructor

        #region constructor

        public ConfigurationDescriptor(string myId, bool isPersistent, string[] persistentAttributes, ConfigurationDescriptor myTemplate) : 
               base(myId, myTemplate)
        {
            lock (this)
            {
                // The template is kept here as well as passed to the base so the parameter lookups
                // in this class can recurse through it.
                this.template = myTemplate;

                this.isPersistent = isPersistent;
                // The array is stored as passed, not copied, and GetPersistentParameterAttributes
                // hands back this same reference, so a caller that changes it changes this
                // descriptor's data.
                this.persistentAttributes = persistentAttributes;
            }
        }

        #endregion

// Members
		// PUBLIC

        #region IsRoot property

        public bool IsRoot      // true if this instance is the root of all sub sets
        {
            // Starts true, and AddSubConfigurationDescriptor sets it false on a descriptor when
            // that descriptor is added as a child, so without the setter it stays true only for
            // descriptors never nested.
            get
            {
                lock (this) 
                {
                    return this.isRoot;
                }
            }
            set
            {
                lock (this)
                {
                    this.isRoot = value;
                }
            }
        }

        #endregion

		// IConfigurationDescriptor

        #region GetTemplate

        public IConfigurationDescriptor GetTemplate()
        {
            lock (this) 
            {
                return this.template;
            }
        }
    
        #endregion

        #region GetSubConfigurationDescriptors

        public IList<IConfigurationDescriptor> GetSubConfigurationDescriptors()
        {
            lock (this) 
            {
                // A new list is returned each call, so callers can change it without touching
                // subSets; it holds only direct children, not their children and not the
                // template's children.
                return new List<IConfigurationDescriptor>(this.subSets.Values);
            }
        }

        #endregion

        #region GetSubConfigurationDescriptor

        public IConfigurationDescriptor GetSubConfigurationDescriptor(string configurationDescriptorId)
        {
            lock (this) 
            {
                IConfigurationDescriptor result = null;
                // A null id returns null before reaching the dictionary, which would throw on a
                // null key; an unknown id also returns null, and only direct children are
                // searched.
                if (configurationDescriptorId != null)
                {
                    if (this.subSets.ContainsKey(configurationDescriptorId))
                    {
                        result = this.subSets[configurationDescriptorId];
                    }
                }
                return result;
            }
        }

        #endregion

        #region GetParameterDescriptors

        public IList<IParameterDescriptor> GetParameterDescriptors()
        {
            lock(this)
            {
                // Local parameters come first, followed by the template's full list, which itself
                // puts the template's own parameters before those of its template, and so on down
                // the chain.
                List<IParameterDescriptor> result = new List<IParameterDescriptor>(this.parameters.Values);
                if (this.template != null) 
                {
                    IList<IParameterDescriptor> otherInfos = this.template.GetParameterDescriptors();
                    // add the template info
                    result.AddRange(otherInfos);
                }
                return result;
            }
        }
		
		#endregion

		#region GetParameterDescriptor

		public IParameterDescriptor GetParameterDescriptor(string parameterId)
		{
            lock(this)
            {
				IParameterDescriptor result = null;

                // Local lookup wins over the template chain, so a parameter added here hides a
                // template parameter with the same id; a null or unknown id gives null.
                if (parameterId != null)
                {
				    if (this.parameters.ContainsKey(parameterId))
				    {
					    result = this.parameters[parameterId];
				    }
				    else
				    {
				        if (this.template != null) 
				        {
						    result = this.template.GetParameterDescriptor(parameterId);
				        }
				    }
                }
				return result;
            }
		}

		#endregion

        #region GetParameterAttributeDefaultValue

        public string GetParameterAttributeDefaultValue(string parameterId, string attributeId)
        {
            lock(this)
            {
		        // Resolves in three layers: a local override stored by
		        // SetParameterAttributeDefaultValue, then the template chain (each template
		        // applying the same layers), then the default the parameter descriptor itself
		        // reports. Example: the template stored "5" for parameter p, attribute a, and this
		        // instance stored nothing, so the local lookup misses and the template call
		        // returns "5". parameterId must not be null, because the dictionary lookup throws
		        // on a null key.
		        string result = null;
                // get the value in this resource
		        bool containsParameterId = this.parametersAttributesDefaultValue.ContainsKey(parameterId);
		        if (containsParameterId)
		        {
			        Dictionary<string, string> attributesInfo = this.parametersAttributesDefaultValue[parameterId];
			        if (attributesInfo.ContainsKey(attributeId))
			        {
				        result = attributesInfo[attributeId];
			        }
		        }
                // try to find value in its template
		        if (result == null && this.template != null) 
		        {
				    result = this.template.GetParameterAttributeDefaultValue(parameterId, attributeId);
		        }
                // otherwise take the value from the parameters type
		        if (result == null) 
		        {
			        // Called through this instance (the lock is re-entrant), so the descriptor is
			        // found locally or in the template chain, and a parameter added only here
			        // still gets its own default when no template knows it.
			        IParameterDescriptor parameter = this.GetParameterDescriptor(parameterId);
                    if (parameter != null)
                    {
				        result = parameter.GetAttributeDefaultValue(attributeId);
                    }
		        }
		        return result;
            }
        }

        #endregion

        #region GetParameterAttributeRange

        public string GetParameterAttributeRange(string parameterId, string attributeId)
        {
            lock(this)
            {
                // Same three-layer resolution as GetParameterAttributeDefaultValue, over the range
                // maps: local override, then template chain, then the parameter descriptor's own
                // range.
                string result = null;
                // get the value in this resource
                bool containsParameterId = this.parametersAttributesRange.ContainsKey(parameterId);
                if (containsParameterId)
                {
                    Dictionary<string, string> attributesRange = this.parametersAttributesRange[parameterId];
                    if (attributesRange.ContainsKey(attributeId))
                    {
                        result = attributesRange[attributeId];
                    }
                }
                // try to find value in the template
                if (result == null && this.template != null) 
                {
                    result = this.template.GetParameterAttributeRange(parameterId, attributeId);
                }
                // otherwise take the value from the parameters type
                if (result == null) 
                {
                    IParameterDescriptor parameter = this.GetParameterDescriptor(parameterId);
                    if (parameter != null)
                    {
                        result = parameter.GetAttributeRange(attributeId);
                    }
                }
                return result;
            }
        }

        #endregion

        #region GetParameterLinksToAttribute

        public IDictionary<string, IDictionary<string, string>> GetParameterLinksToAttribute()
        {
            lock (this) 
            {
                // A fresh two-level copy is built on every call, so callers can change the result
                // without altering any stored map; AddParameterLinkToAttribute reads this merged
                // view of the template. Example: template gives {p: {a: x}} and local holds {p:
                // {a: y, b: z}}; the result is {p: {a: x, b: z}}.
                Dictionary<string, IDictionary<string, string>> result = new Dictionary<string, IDictionary<string, string>>();
                if (this.template != null)
                {
                    IDictionary<string, IDictionary<string, string>> templateInfo = this.template.GetParameterLinksToAttribute();
                    foreach (KeyValuePair<string, IDictionary<string, string>> templatePair in templateInfo)
                    {
                        Dictionary<string, string> copy = new Dictionary<string, string>();
                        foreach (KeyValuePair<string, string> links in templatePair.Value)
                        {
                            copy.Add(links.Key, links.Value);
                        }
                        result.Add(templatePair.Key, copy);
                    }
                }
                // Template links take precedence: for a parameter id already present from the template,
                // only local links whose local id the template does not define are added to its map.
                foreach (KeyValuePair<string, Dictionary<string, string>> pair in this.parametersLinksToAttribute)
                {
                    // A parameter the template chain has no links for takes a full copy of the
                    // local map.
                    if (!result.ContainsKey(pair.Key))
                    {
                        Dictionary<string, string> copy = new Dictionary<string,string>();
                        foreach (KeyValuePair<string, string>  links in pair.Value)
                        {
                            copy.Add(links.Key, links.Value);
                        }
                        result.Add(pair.Key, copy);
                    }
                    else
                    {
                        foreach (KeyValuePair<string, string> links in pair.Value)
                        {
                            if (!result[pair.Key].ContainsKey(links.Key))
                            {
                                result[pair.Key].Add(links.Key, links.Value);
                            }
                        }
                    }
                }
		        return result;
            }
        }

        #endregion

        #region IsPersistent

        public bool IsPersistent
        {
            get 
            {
                lock (this) 
                {
                    return this.isPersistent;
                }
            }
        }

        #endregion

        #region GetPersistentParameterAttributes

        public string[] GetPersistentParameterAttributes()
        {
            lock (this) 
            {
                return this.persistentAttributes;
            }
        }

        #endregion

        #region GetParameterAttributeExternalLinkData

        public ExternalLinkData GetParameterAttributeExternalLinkData(string parameterId, string attributeId)
        {
            lock (this) 
            {
                // Unlike the default value and range lookups, this reads only the local map, with
                // no fallback to the template or to the parameter descriptor; a missing entry
                // gives null. parameterId must not be null.
                ExternalLinkData result = null;

                bool containsParameterId = this.parametersAttributesExternalLinkData.ContainsKey(parameterId);
                if (containsParameterId)
                {
                    Dictionary<string, ExternalLinkData> externalLinks = this.parametersAttributesExternalLinkData[parameterId];
                    if (externalLinks.ContainsKey(attributeId))
                    {
                        result = externalLinks[attributeId];
                    }
                }

                return result;
            }
        }
     
        #endregion

        #region SetParameterAttributeDefaultValue
        public void SetParameterAttributeDefaultValue(string parameterId, string attributeId, string value)
        {
            lock (this) 
            {
                // Stores a local default-value override. The call is ignored without notice when
                // any argument is null, when the parameter was not added to this instance (one
                // known only through the template is rejected), or when the parameter has no
                // descriptor for the attribute; an existing override is replaced.
                if (parameterId != null && attributeId != null && value != null)
                {
                    bool containsParameterId = this.parameters.ContainsKey(parameterId);
                    if (containsParameterId)
                    {
                        IParameterDescriptor parameter = this.parameters[parameterId];
                        IExtendedAttributeDescriptor attribute = parameter.GetAttributeDescriptor(attributeId);
                        if (attribute != null)
                        {
                            bool containsAttribute = this.parametersAttributesDefaultValue.ContainsKey(parameterId);
                            Dictionary<string, string> attributes;
                            // The inner map for a parameter is created on its first override.
                            if (!containsAttribute)
                            {
                                attributes = new Dictionary<string, string>();
                                this.parametersAttributesDefaultValue.Add(parameterId, attributes);
                            }
                            else
                            {
                                attributes = this.parametersAttributesDefaultValue[parameterId];
                            }
                            bool containsAttributeId = attributes.ContainsKey(attributeId);

                            if (!containsAttributeId)
                            {
                                attributes.Add(attributeId, value);
                            }
                            else
                            {
                                attributes[attributeId] = value;
                            }
                        }
                    }
                }
            }
        }
        #endregion

        #region SetParameterAttributeExternalLinkData

        public void SetParameterAttributeExternalLinkData(string parameterId, string attributeId, ExternalLinkData linkData)
        {
            lock (this) 
            {
                // Same acceptance rules and replace-on-repeat behavior as
                // SetParameterAttributeDefaultValue, applied to the external link map.
                if (parameterId != null && attributeId != null && linkData != null)
                {
                    bool containsParameterId = this.parameters.ContainsKey(parameterId);
                    if (containsParameterId)
                    {
                        IParameterDescriptor parameter = this.parameters[parameterId];
                        IExtendedAttributeDescriptor attribute = parameter.GetAttributeDescriptor(attributeId);
                        if (attribute != null)
                        {
                            bool containsAttribute = this.parametersAttributesExternalLinkData.ContainsKey(parameterId);
                            Dictionary<string, ExternalLinkData> links;
                            if (!containsAttribute)
                            {
                                links = new Dictionary<string, ExternalLinkData>();
                                this.parametersAttributesExternalLinkData.Add(parameterId, links);
                            }
                            else
                            {
                                links = this.parametersAttributesExternalLinkData[parameterId];
                            }
                            bool containsAttributeId = links.ContainsKey(attributeId);

                            if (!containsAttributeId)
                            {
                                links.Add(attributeId, linkData);
                            }
                            else
                            {
                                links[attributeId] = linkData;
                            }
                        }
                    }
                }
            }
        }

        #endregion

        #region AddParameterDescriptor

        public void AddParameterDescriptor(IParameterDescriptor parameterDescriptor)
        {
            lock (this) 
            {
                // Null is ignored, and a descriptor that ContainsKey reports as present is not
                // added again, so the first one added is kept.
                if (parameterDescriptor != null)
                {
				    bool contains = this.parameters.ContainsKey(parameterDescriptor);
				    if (!contains)
				    {
                        this.parameters.Add(parameterDescriptor);
				    }
                }
            }
        }
    
        #endregion

        #region AddSubConfigurationDescriptor

        public void AddSubConfigurationDescriptor(ConfigurationDescriptor subConfigurationDescriptor)
        {
            lock (this) 
            {
                if (subConfigurationDescriptor != null)
                {
                    bool contains = this.subSets.ContainsKey(subConfigurationDescriptor);
				    if (!contains)
				    {
                        this.subSets.Add(subConfigurationDescriptor);
                        // The child's field is cleared directly and only when it is actually
                        // added, so adding the same child a second time changes nothing.
                        subConfigurationDescriptor.isRoot = false;
				    }
                }
            }
        }
    
        #endregion

        #region AddParameterLinkToAttribute

        public void AddParameterLinkToAttribute(string parameterId, string localId, string path)
        {
            lock (this) 
            {
                // A link is stored only if the template chain's merged links do not already define
                // localId for this parameter and this instance has no entry for it yet, so the
                // first path given for a pair is kept and later ones are dropped without notice.
                // parameterId must not be null. Example: with template links {p: {a: x}}, adding
                // (p, a, y) is dropped and adding (p, b, z) is stored.
                bool res = false;
                if (this.template != null)
                {
                    IDictionary<string, IDictionary<string, string>> templateInfo = this.template.GetParameterLinksToAttribute();
                    if (templateInfo.ContainsKey(parameterId))
                    {
                        res = !templateInfo[parameterId].ContainsKey(localId);
                    }
                    else
                    {
                        res = true;
                    }
                }
                else
                {
                    res = true;
                }
                if (res)
                {
		            if (this.parametersLinksToAttribute.ContainsKey(parameterId))
		            {
			            if (!this.parametersLinksToAttribute[parameterId].ContainsKey(localId))
			            {
				            this.parametersLinksToAttribute[parameterId].Add(localId, path);
			            }
		            }
		            else
		            {
                        this.parametersLinksToAttribute.Add(parameterId, new Dictionary<string, string>() { { localId, path } });
		            }
                }
            }
        }

        #endregion

        #region SetParameterAttributeRange

        public void SetParameterAttributeRange(string parameterId, string attributeId, string range)
        {
            lock (this) 
            {
                // Same acceptance rules as SetParameterAttributeDefaultValue: non-null arguments,
                // a parameter added to this instance and an attribute its descriptor knows; a
                // repeated call replaces the stored range.
                if (parameterId != null && attributeId != null && range != null)
                {
                    bool containsParameterId = this.parameters.ContainsKey(parameterId);
                    if (containsParameterId)
                    {
                        IParameterDescriptor parameter = this.parameters[parameterId];
                        IExtendedAttributeDescriptor attribute = parameter.GetAttributeDescriptor(attributeId);
                        if (attribute != null)
                        {
                            bool containsAttribute = this.parametersAttributesRange.ContainsKey(parameterId);
                            Dictionary<string, string> attributes;
                            if (!containsAttribute)
                            {
                                attributes = new Dictionary<string, string>();
                                this.parametersAttributesRange.Add(parameterId, attributes);
                            }
                            else
                            {
                                attributes = this.parametersAttributesRange[parameterId];
                            }
                            bool containsAttributeId = attributes.ContainsKey(attributeId);

                            if (!containsAttributeId)
                            {
                                attributes.Add(attributeId, range);
                            }
                            else
                            {
                                attributes[attributeId] = range;
                            }
                        }
                    }
                }
            }
        }
        #endregion

    // Fields
        #region template
        private readonly ConfigurationDescriptor template = null;
        #endregion

        #region parameters
        /// <summary>
        /// Only parameters added to this instance; template parameters are reached through
        /// template, not copied here.
        /// </summary>
        private readonly IdentifiableDictionary<IParameterDescriptor> parameters = new IdentifiableDictionary<IParameterDescriptor>();
        #endregion

        #region parameterAttributesRange
        /// <summary>
        /// Keyed by parameter id, then attribute id, and holds only ranges set on this instance.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> parametersAttributesRange = new Dictionary<string, Dictionary<string, string>>();
        #endregion

        #region parameterAttributesDefaultValue
        /// <summary>
        /// Same two-level keying as the range map, for local default-value overrides.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> parametersAttributesDefaultValue = new Dictionary<string, Dictionary<string, string>>();
        #endregion

        #region parametersAttributesExternalLinkData
        private readonly Dictionary<string, Dictionary<string, ExternalLinkData>> parametersAttributesExternalLinkData = new Dictionary<string, Dictionary<string, ExternalLinkData>>();
        #endregion

        #region parametersAttributesPropertiesDefaultValue
        private readonly Dictionary<string, Dictionary<string, Dictionary<string, string>>> parametersAttributesPropertiesDefaultValue = new Dictionary<string, Dictionary<string, Dictionary<string, string>>>();
        #endregion

        #region parametersLinksToAttribute
        /// <summary>
        /// Parameter id to a map from local id to path; a local id the template chain already
        /// defined when the link was added is never stored here.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, string>> parametersLinksToAttribute = new Dictionary<string, Dictionary<string, string>>();
        #endregion

        #region subSets
        /// <summary>
        /// Direct children only; each child added here has its isRoot field cleared.
        /// </summary>
        private readonly IdentifiableDictionary<IConfigurationDescriptor> subSets = new IdentifiableDictionary<IConfigurationDescriptor>();
        #endregion

        #region isRoot
        private bool isRoot = true;
        #endregion

        #region isPersistent
        private readonly bool isPersistent = false;
        #endregion

        #region persistentAttributes
        private readonly string[] persistentAttributes;
        #endregion
    }
}
