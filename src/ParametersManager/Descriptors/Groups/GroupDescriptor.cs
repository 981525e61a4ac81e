/*
 * Describes one group of parameters. It holds its subgroups, a map from parameter id to full path,
 * a map of links from local ids to parameter paths, an optional template and a persistence flag.
 * Every member locks the instance. Collection getters hand back fresh copies, so callers can
 * iterate or change them without holding the lock. Adds ignore entries already present instead of
 * throwing. A group counts as root until another group adopts it through AddSubGroupDescriptor.
 */
using System.Collections.Generic;
using ParametersManager.Descriptors.Attributes;

namespace ParametersManager.Descriptors.Groups
{
    internal sealed class GroupDescriptor : AttributeSetDescriptor, IGroupDescriptor
    {
        /// <summary>
        /// Template this group was built from; it is also passed to the base constructor, and may
        /// be null.
        /// </summary>
        private readonly GroupDescriptor template;
        private readonly bool isPersistent;
        private readonly Dictionary<string, string> parameters =new Dictionary<string, string>();
        private readonly IdentifiableDictionary<IGroupDescriptor> subSets = new IdentifiableDictionary<IGroupDescriptor>();
        /// <summary>
        /// Starts true and is cleared by AddSubGroupDescriptor on the child, or through the IsRoot
        /// setter.
        /// </summary>
        private bool isRoot = true;
        /// <summary>
        /// Keys are local ids; values are parameter paths, stored exactly as given to
        /// AddLinkToParameter.
        /// </summary>
        private readonly Dictionary<string, string> linksToParameter = new Dictionary<string, string>();

        public GroupDescriptor(string myId, bool isPersistent, GroupDescriptor myTemplate) : base(myId, myTemplate)
        {
            lock (this)
            {
                template = myTemplate;
                this.isPersistent = isPersistent;
            }
        }
        
        public bool IsRoot
        {
            get
            {
                bool result;
                lock (this)
                {
                    result = isRoot;
                }
                return result;
            }
            set
            {
                lock (this)
                {
                    isRoot = value;
                }
            }
        }
        
        /// <summary>
        /// Returns the template reference itself, not a copy.
        /// </summary>
        public IGroupDescriptor GetTemplate()
        {
            IGroupDescriptor result;
            lock (this)
            {
                result = template;
            }
            return result;
        }

        public IList<IGroupDescriptor> GetSubgroupDescriptors()
        {
            IList<IGroupDescriptor> result;
            lock (this)
            {
                result = new List<IGroupDescriptor>(subSets.Values);
            }
            return result;
        }

        /// <summary>
        /// Yields null both for a null id and for an id that has no subgroup.
        /// </summary>
        public IGroupDescriptor GetSubgroupDescriptor(string subgroupDescriptorId)
        {
            IGroupDescriptor result;
            lock (this)
            {
                result = null;
                if (subgroupDescriptorId!=null)
                {
                    if (subSets.ContainsKey(subgroupDescriptorId))
                    {
                        result = subSets[subgroupDescriptorId];
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns a snapshot; parameters added later do not appear in it.
        /// </summary>
        public IDictionary<string, string> GetParameterFullPaths()
        {
            IDictionary<string, string> result;
            lock (this)
            {
                result= new Dictionary<string, string>(parameters);
            }
            return result;
        }

        /// <summary>
        /// Unlike the subgroup lookup, a null or unknown id yields string.Empty rather than null,
        /// so callers should test for an empty string.
        /// </summary>
        public string GetParameterFullPath(string parameterId)
        {
            string result;
            lock (this)
            {
                result = string.Empty;
                if (parameterId != null)
                {
                    if (parameters.ContainsKey(parameterId))
                    {
                        result = parameters[parameterId];
                    }
                }
            }
            return result;
        }

        public bool IsPersistent
        {
            get
            {
                bool result;
                lock (this)
                {
                    result = isPersistent;
                }
                return result;
            }
        }
        
        /// <summary>
        /// The first path stored for a local id wins; a later call with the same id is dropped
        /// silently.
        /// </summary>
        public void AddLinkToParameter(string localId, string path)
        {
            lock (this)
            {
                if (!linksToParameter.ContainsKey(localId))
                {
                    linksToParameter.Add(localId, path);
                }
            }
        }
        
        /// <summary>
        /// Builds a new dictionary so the caller gets a copy it can change without touching the
        /// stored links.
        /// </summary>
        public IDictionary<string, string> GetLinksToParameter()
        {
            IDictionary<string, string> result;
            lock (this)
            {
                Dictionary<string, string> dictionary = new Dictionary<string, string>();
                foreach (KeyValuePair<string, string> keyValuePair in linksToParameter)
                {
                    if (!dictionary.ContainsKey(keyValuePair.Key))
                    {
                        dictionary.Add(keyValuePair.Key, keyValuePair.Value);
                    }
                }

                result = dictionary;
            }

            return result;
        }

        /// <summary>
        /// A subgroup already present is not added again and its root flag is left alone. The
        /// child's isRoot field is written directly while holding only this group's lock, not the
        /// child's.
        /// </summary>
        public void AddSubGroupDescriptor(GroupDescriptor subGroupDescriptor)
        {
            lock (this)
            {
                if (subGroupDescriptor != null)
                {
                    if (!subSets.ContainsKey(subGroupDescriptor))
                    {
                        subSets.Add(subGroupDescriptor);
                        subGroupDescriptor.isRoot = false;
                    }
                }
            }
        }

        /// <summary>
        /// Both arguments must be non-null or nothing is stored. The first path for a given id is
        /// kept and later ones are ignored.
        /// </summary>
        public void AddParameterDescriptor(string parameterId, string parameterFullPath)
        {
            lock (this)
            {
                if (parameterId != null && parameterFullPath != null)
                {
                    if (!parameters.ContainsKey(parameterId))
                    {
                        parameters.Add(parameterId, parameterFullPath);
                    }
                }
            }
        }
    }
}
