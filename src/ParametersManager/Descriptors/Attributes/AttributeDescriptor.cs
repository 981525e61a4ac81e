/*
 * Describes one attribute: its data type, default value, range, static and not-loaded flags, and
 * its named sub-attributes. An optional template descriptor acts as a fallback. Lookups for range,
 * sub-attributes, sub-attribute defaults and sub-attribute ranges first check this instance and
 * then repeat the same lookup on the template, so a chain of templates is searched level by level.
 * Per-descriptor dictionaries can override the default value and range of any sub-attribute
 * reachable through that chain. Most members lock on the instance, and nested calls on the same
 * instance re-enter that lock without blocking.
 */
using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Properties;
using ParametersManager.Valorizators;

namespace ParametersManager.Descriptors.Attributes
{
    internal sealed class AttributeDescriptor : Descriptor, IExtendedAttributeDescriptor
    {
        /// <summary>
        /// Fixed at construction; its GetDefaultValue result seeds defaultValue.
        /// </summary>
        private readonly IDataType dataType;
        /// <summary>
        /// Fallback descriptor; null means lookups stop at this level. The template's own methods
        /// consult its template in turn, so the whole chain is reachable.
        /// </summary>
        private readonly AttributeDescriptor template;
        /// <summary>
        /// Overrides keyed by sub-attribute id. GetSubAttributeDefaultValue consults them before
        /// the template and before the sub-attribute's own value. SetSubAttributeDefaultValue
        /// rejects null values, so a stored entry is never null.
        /// </summary>
        private readonly Dictionary<string, string> subAttributeDefaultValues = new Dictionary<string, string>();
        /// <summary>
        /// Range overrides keyed by sub-attribute id, with the same precedence and non-null rule as
        /// subAttributeDefaultValues.
        /// </summary>
        private readonly Dictionary<string, string> subAttributeRanges = new Dictionary<string, string>();

        /// <summary>
        /// The string.Empty initializer is replaced in every constructor by the data type's
        /// default. SetValue can change it later, and GetValue returns it without any template
        /// fallback.
        /// </summary>
        private string defaultValue = string.Empty;
        /// <summary>
        /// Null means "not set here", which makes GetRange defer to the template.
        /// </summary>
        private string range;
        /// <summary>
        /// Stays true unless a constructor taking rangeCheckEnable passes false.
        /// </summary>
        private bool rangeCheckRequired = true;
        private bool isStaticAttribute;
        private bool notLoadedAttribute;
        /// <summary>
        /// Only sub-attributes declared at this level; inherited ones are reached through template.
        /// </summary>
        private readonly IdentifiableDictionary<AttributeDescriptor> subAttributes = new IdentifiableDictionary<AttributeDescriptor>();
        private IValorizator rootValorizator;

        /// <summary>
        /// myDataType must be non-null, since GetDefaultValue is called on it here.
        /// </summary>
        public AttributeDescriptor(string myId, IDataType myDataType, bool myIsStaticAttribute, bool myNotLoadedAttribute)
            : base(myId)
        {
            lock (this)
            {
                this.dataType = myDataType;
                this.defaultValue = myDataType.GetDefaultValue();
                this.isStaticAttribute = myIsStaticAttribute;
                this.notLoadedAttribute = myNotLoadedAttribute;
            }
        }

        /// <summary>
        /// Runs the base constructor first, then overrides the range-check flag.
        /// </summary>
        public AttributeDescriptor(string myId, IDataType myDataType, bool myIsStaticAttribute, bool myNotLoadedAttribute,
            bool rangeCheckEnable) : this(myId, myDataType, myIsStaticAttribute, myNotLoadedAttribute)
        {
            this.rangeCheckRequired = rangeCheckEnable;
        }

        /// <summary>
        /// The template is assigned after the four-argument constructor has set the type, default
        /// and flags.
        /// </summary>
        public AttributeDescriptor(string myId, IDataType myDataType, bool myIsStaticAttribute, bool noLoadAttribute, AttributeDescriptor myTemplate)
            : this(myId, myDataType, myIsStaticAttribute, noLoadAttribute)
        {
            lock (this)
            {
                this.template = myTemplate;
            }
        }
        
        /// <summary>
        /// Chain order: base fields, then template, then range-check flag.
        /// </summary>
        public AttributeDescriptor(string myId, IDataType myDataType, bool myIsStaticAttribute, bool noLoadAttribute,  AttributeDescriptor myTemplate, bool rangeCheckEnable)
            : this(myId, myDataType, myIsStaticAttribute, noLoadAttribute, myTemplate)
        {
            lock (this)
            {
                this.rangeCheckRequired = rangeCheckEnable;
            }
        }
        
        public IExtendedAttributeDescriptor GetTemplate()
        {
            IExtendedAttributeDescriptor result;

            lock (this)
            {
                result = this.template;
            }
            return result;
        }

        /// <summary>
        /// Own sub-attributes come first, then the template's full list, collected recursively.
        /// Example: own {A} and template {B} gives [A, B]. No merging by id is done, so an id
        /// declared at two levels appears once per level.
        /// </summary>
        public IList<IAttributeDescriptor> GetPropertyDescriptors()
        {
            List<IAttributeDescriptor> result;
            
            lock (this)
            {
                result = new List<IAttributeDescriptor>(this.subAttributes.Count);

                foreach (AttributeDescriptor subAttributeDescriptor in this.subAttributes.Values)
                {
                    result.Add(subAttributeDescriptor);
                }

                if (this.template != null)
                {
                    IList<IAttributeDescriptor> templatePropertyDescriptors = template.GetPropertyDescriptors();

                    result.AddRange(templatePropertyDescriptors);
                }
            }

            return result;
        }
        
        /// <summary>
        /// Delegates to GetSubAttribute. For an inherited id, that calls
        /// template.GetPropertyDescriptor, which walks the template chain.
        /// </summary>
        public IAttributeDescriptor GetPropertyDescriptor(string propertyId)
        {
            IAttributeDescriptor result;

            lock (this)
            {
                result = this.GetSubAttribute(propertyId);
            }
            return result;
        }

        /// <summary>
        /// Same resolution as GetSubAttributeDefaultValue.
        /// </summary>
        public string GetPropertyDefaultValue(string attributeId)
        {
            string result;

            lock (this)
            {
                result = this.GetSubAttributeDefaultValue(attributeId);
            }
            return result;
        }
        
        /// <summary>
        /// Same resolution as GetSubAttributeRange.
        /// </summary>
        public string GetPropertyRange(string propertyId)
        {
            string result;

            lock (this)
            {
                result = this.GetSubAttributeRange(propertyId);
            }
            return result;
        }

        public IDataType GetDataType()
        {
            IDataType result;
            
            lock (this)
            {
                result = this.dataType;
            }
            return result;
        }

        public string GetValue()
        {
            string result;
            
            lock (this)
            {
                result = this.defaultValue;
            }
            return result;
        }

        /// <summary>
        /// Returns the local range if set, otherwise the template's resolved range, and null when
        /// no level in the chain sets one.
        /// </summary>
        public string GetRange()
        {
            string result;

            lock (this)
            {
                result = null;
                if (this.range != null)
                {
                    result = this.range;
                }
                else if(this.template != null)
                {
                    result = template.GetRange();
                }
            }
            
            return result;
        }

        public bool IsStaticAttribute()
        {
            bool result;
            
            lock (this)
            {
                result = this.isStaticAttribute;
            }
            return result;
        }

        /// <summary>
        /// Reads the flag fixed at construction.
        /// </summary>
        public bool RangeCheckRequired()
        {
            return rangeCheckRequired;
        }

        public bool NotLoadedAttribute()
        {
            bool result;
                        
            lock (this)
            {
                result = this.notLoadedAttribute;
            }
            return result;
        }

        /// <summary>
        /// Null until SetRootValorizator is called; stored and returned exactly as given.
        /// </summary>
        public IValorizator GetRootValorizator()
        {
            return this.rootValorizator;
        }

        public void SetRootValorizator(IValorizator myRootValorizator)
        {
            this.rootValorizator = myRootValorizator;
        }

        /// <summary>
        /// Replaces the default returned by GetValue. The data type's original default is not kept.
        /// </summary>
        public void SetValue(string value)
        {
            lock (this)
            {
                defaultValue = value;
            }
        }

        /// <summary>
        /// Returns true when a local override exists, or when the id resolves to a sub-attribute
        /// locally or through the template. A null id gives false.
        /// </summary>
        public bool HasSubAttributeDefaultValue(string subAttributeId)
        {
            bool result;

            lock (this)
            {
                result = false;
                if (subAttributeId != null)
                {
                    result = subAttributeDefaultValues.ContainsKey(subAttributeId);
                    if (result == false)
                    {
                        // Any resolvable sub-attribute counts, because GetSubAttributeDefaultValue
                        // can fall back to that sub-attribute's own value.
                        IAttributeDescriptor subAttribute = this.GetSubAttribute(subAttributeId);
                        if (subAttribute != null)
                        {
                            result = true;
                        }
                        else
                        {
                            if (this.template != null)
                            {
                                result = template.HasSubAttributeDefaultValue(subAttributeId);
                            }
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Force la valeur par défaut d'un sous attribute
        /// </summary>
        /// <param name="subAttributeId"></param>
        /// <param name="value"></param>
        public void SetSubAttributeDefaultValue(string subAttributeId, string value)
        {
            lock (this)
            {
                // Null ids and null values are ignored. So are ids that GetSubAttribute cannot
                // resolve, so overrides exist only for known sub-attributes, inherited ones
                // included.
                if (subAttributeId != null && value != null)
                {
                    IAttributeDescriptor subAttribute = this.GetSubAttribute(subAttributeId);
                    if (subAttribute != null)
                    {
                        // Inserts or overwrites, so the last call for an id wins.
                        bool subAttributeDefaultValueIsDefined = subAttributeDefaultValues.ContainsKey(subAttributeId);
                        if (subAttributeDefaultValueIsDefined)
                        {
                            subAttributeDefaultValues[subAttributeId] = value;
                        }
                        else
                        {
                            subAttributeDefaultValues.Add(subAttributeId, value);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Resolution order: own override, then the template's full resolution, then a locally
        /// declared sub-attribute's GetValue. Example: for id "x", with no local override, the
        /// template overriding "5", and a local sub-attribute holding "3", the result is "5". A
        /// null id gives null.
        /// </summary>
        public string GetSubAttributeDefaultValue(string subAttributeId)
        {
            string result;

            lock (this)
            {
                result = null;
                if (subAttributeId != null)
                {
                    bool subAttributeDefaultValueIsDefined = subAttributeDefaultValues.ContainsKey(subAttributeId);
                    if (subAttributeDefaultValueIsDefined)
                    {
                        result = subAttributeDefaultValues[subAttributeId];
                    }

                    if (result == null && template != null)
                    {
                        result = template.GetSubAttributeDefaultValue(subAttributeId);
                    }

                    if (result == null)
                    {
                        //la valeur par défaut du sous attribut est retournée si ce dernier est déclaré
                        bool subAttributeDefined = subAttributes.ContainsKey(subAttributeId);
                        if (subAttributeDefined)
                        {
                            // Only sub-attributes declared at this level are read here; inherited
                            // ones were already covered by the template call above.
                            IAttributeDescriptor subAttribute = subAttributes[subAttributeId];
                            result = subAttribute.GetValue();
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Ajoute un attribut descripteur dans une collection de sous attributs de sous descripteur
        /// </summary>
        /// <param name="subAttributeDescriptor"></param>
        public void AddSubAttribute(AttributeDescriptor subAttributeDescriptor)
        {
            lock (this)
            {
                // A duplicate id is ignored silently, so the first sub-attribute added under an id
                // is kept.
                bool subAttributeDefined = this.subAttributes.ContainsKey(subAttributeDescriptor.Id);
                if (!subAttributeDefined)
                {
                    this.subAttributes.Add(subAttributeDescriptor);
                }
            }
        }

        /// <summary>
        /// A local declaration shadows a sub-attribute of the same id in the template.
        /// </summary>
        public IAttributeDescriptor GetSubAttribute(string subAttributeId)
        {
            IAttributeDescriptor result;

            lock (this)
            {
                result = null;
                
                bool subAttributeDefined = subAttributes.ContainsKey(subAttributeId);
                if (subAttributeDefined)
                {
                    result = this.subAttributes[subAttributeId];
                }
                else if (template != null)
                {
                    result = template.GetPropertyDescriptor(subAttributeId);
                }
            }
            return result;
        }

        /// <summary>
        /// Setting null makes GetRange fall back to the template again.
        /// </summary>
        public void SetRange(string rangeToSet)
        {
            lock (this)
            {
                range = rangeToSet;
            }
        }
        
        /// <summary>
        /// Same rules as SetSubAttributeDefaultValue: null arguments and unresolvable ids are
        /// ignored, and the last write wins.
        /// </summary>
        public void SetSubAttributeRange(string subAttributeId, string propertyRange)
        {
            lock (this)
            {
                if (subAttributeId != null && propertyRange != null)
                {
                    IAttributeDescriptor subAttribute = this.GetSubAttribute(subAttributeId);
                    if (subAttribute != null)
                    {
                        bool subAttributeRangeIsDefined = subAttributeRanges.ContainsKey(subAttributeId);
                        if (subAttributeRangeIsDefined)
                        {
                            subAttributeRanges[subAttributeId] = propertyRange;
                        }
                        else
                        {
                            subAttributeRanges.Add(subAttributeId, propertyRange);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Same order as GetSubAttributeDefaultValue. The last step uses the local sub-attribute's
        /// GetRange, which may itself inherit from that sub-attribute's template.
        /// </summary>
        public string GetSubAttributeRange(string subAttributeId)
        {
            string result;

            lock (this)
            {
                result = null;
                if (subAttributeId != null)
                {
                    bool subAttributeRangeIsDefined = subAttributeRanges.ContainsKey(subAttributeId);
                    if (subAttributeRangeIsDefined)
                    {
                        result = subAttributeRanges[subAttributeId];
                    }

                    if (result == null && template != null)
                    {
                        result = template.GetSubAttributeRange(subAttributeId);
                    }

                    if (result == null)
                    {
                        bool subAttributeDefined = subAttributes.ContainsKey(subAttributeId);
                        if (subAttributeDefined)
                        {
                            IAttributeDescriptor subAttribute = this.subAttributes[subAttributeId];
                            result = subAttribute.GetRange();
                        }
                    }
                }
            }
            return result;
        }
    }
}
