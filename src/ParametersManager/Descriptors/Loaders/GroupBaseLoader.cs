/*
 * Reads a group element from XML into a GroupDescriptor, then walks the nodes that follow and
 * hands each one to one of four registered sub-loaders: attribute references, attribute links,
 * group parameters and subgroups. LoadConfiguration finds or creates the descriptor and publishes
 * it as Context.GroupDescriptor for the walk. LoadGroupDatas resolves attribute, data type and
 * subgroup ids against Context.ModelDescriptor. While an attribute reference is processed,
 * Context.AttributeDescriptor is also set, so the SetProperty callbacks, which this loader gives
 * to its attribute reference loader, can send property defaults and ranges to the current group
 * and attribute. The public entry points hold lockObject.
 */
using System;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.Groups;
using ParametersManager.Descriptors.DataTypes;
using System.Xml;
using ParametersManager.Valorizations;
using ParametersManager;

namespace ParametersManager.Descriptors.Loaders
{
    /// <summary>
    /// Acts both as the group loader and as the property data setter of its own attribute reference
    /// loader.
    /// </summary>
    internal class GroupBaseLoader : Loader, AttributeReferenceLoader.IPropertyDatasSetter
    {
        private const string _XML_GROUP_ID_ATTRIBUTE_NAME = "id";
        private const string _XML_GROUP_TEMPLATE_ID_ATTRIBUTE_NAME = "templateId";
        /// <summary>
        /// Optional boolean attribute read by ReadIsPersistentFlag; if it is absent or cannot be
        /// parsed, the result is false.
        /// </summary>
        private const string _XML_GROUP_IS_PERSISTENT = "isPersistent";

        private readonly AttributeLinkLoader attributeLinkLoader;
        private readonly AttributeReferenceLoader attributeReferenceLoader;
        private readonly GroupParameterLoader groupParameterLoader;
        private readonly SubGroupLoader subGroupLoader;

        public GroupBaseLoader(string myLoaderName, ILoadingContext myLoadingContext)
            : base(myLoaderName, myLoadingContext)
        {
            lock (lockObject)
            {
                // Item ids of group nodes are read from the "id" attribute.
                ItemXmlAttributeName = _XML_GROUP_ID_ATTRIBUTE_NAME;
                attributeReferenceLoader = new AttributeReferenceLoader(Context);
                attributeLinkLoader = new AttributeLinkLoader(Context);
                groupParameterLoader = new GroupParameterLoader(Context);
                subGroupLoader = new SubGroupLoader(Context);
                // Sends property callbacks back to this loader; see SetPropertyDefaultValue and
                // SetPropertyRange.
                attributeReferenceLoader.PropertyDatasSetter = this;

                // Registration lets FindMatchingRegisteredLoader in LoadGroupDatas pick these
                // loaders. Its switch compares their Name values with the literals
                // "AttributeReference", "AttributeLink", "GroupParameter" and "SubGroup", so a
                // sub-loader with any other name would be matched but ignored.
                RegisterLoader(attributeReferenceLoader);
                RegisterLoader(attributeLinkLoader);
                RegisterLoader(groupParameterLoader);
                RegisterLoader(subGroupLoader);
            }
        }

        /// <summary>
        /// Stores a property default for the attribute being loaded. Both Context.GroupDescriptor
        /// and Context.AttributeDescriptor must be set, which LoadGroupDatas does around its
        /// LoadAttribute call for an AttributeReference node.
        /// </summary>
        public void SetPropertyDefaultValue(string propertyId, string propertyValue)
        {
            lock (lockObject)
            {
                Context.GroupDescriptor.SetPropertyDefaultValue(Context.AttributeDescriptor.Id, propertyId, propertyValue);
            }
        }

        /// <summary>
        /// Same as SetPropertyDefaultValue, but for a property's range string; the same context
        /// must be in place.
        /// </summary>
        public void SetPropertyRange(string propertyId, string propertyRange)
        {
            lock (lockObject)
            {
                Context.GroupDescriptor.SetPropertyRange(Context.AttributeDescriptor.Id, propertyId, propertyRange);
            }
        }

        /// <summary>
        /// Returns the descriptor that received the data: the one passed in, or a new one built
        /// from the node's id. The argument comes back unchanged, possibly null, when the reader is
        /// null, the node cannot be loaded or it has no id attribute.
        /// </summary>
        public GroupDescriptor LoadConfiguration(GroupDescriptor groupDescriptor, XmlReader xmlReader)
        {
            lock (lockObject)
            {
                if (xmlReader != null)
                {
                    if (CanLoad(xmlReader))
                    {
                        // L'attribut id stocke l'identifiant du groupe
                        string groupId = ReadItemId(xmlReader);
                        // Read before the id check but used only when a new descriptor is built; a
                        // descriptor passed in keeps its own persistence.
                        bool isPersistent = ReadIsPersistentFlag(xmlReader);

                        if (groupId != null)
                        {
                            GroupDescriptor templateGroupDescriptor = null;
                            // An empty id skips both the template lookup and the creation of a
                            // descriptor, but a descriptor passed by the caller is still filled.
                            if (!string.IsNullOrEmpty(groupId))
                            {
                                // L'attribut templateId stocke l'identifiant du groupe template
                                string templateId = xmlReader[_XML_GROUP_TEMPLATE_ID_ATTRIBUTE_NAME];
                                if (templateId != null)
                                {
                                    // The lookup runs only when the templateId attribute is
                                    // present; its result may be null and goes to the constructor
                                    // as is.
                                    templateGroupDescriptor = Context.ModelDescriptor.GetTemplateGroupDescriptor(templateId);
                                }
                            }

                            if ((groupDescriptor == null) && (!string.IsNullOrEmpty(groupId)))
                            {
                                groupDescriptor = new GroupDescriptor(groupId, isPersistent, templateGroupDescriptor);
                            }

                            if (groupDescriptor != null)
                            {
                                // The group is in the context only for the walk, so property
                                // callbacks can reach it; it is cleared right after.
                                Context.GroupDescriptor = groupDescriptor;
                                LoadGroupDatas(groupDescriptor, xmlReader);
                                Context.GroupDescriptor = null;
                            }
                        }
                    }
                }

                return groupDescriptor;
            }
        }

        /// <summary>
        /// Reads every remaining node of xmlReader until Read returns false and asks the registered
        /// loaders which one matches; nodes with no match are skipped. Ids that are null, empty or
        /// unknown to the model are dropped without error.
        /// </summary>
        private void LoadGroupDatas(GroupDescriptor groupDescriptor, XmlReader xmlReader)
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
                                    // Only attributes already declared in the model can be
                                    // referenced; an unknown id drops the node and everything in
                                    // it.
                                    AttributeDescriptor attributeDescriptor = (AttributeDescriptor)Context.ModelDescriptor.GetAttributeDescriptor(attributeId);
                                    if (attributeDescriptor != null)
                                    {
                                        // Set before LoadAttribute so the property callbacks know
                                        // which attribute they belong to, and cleared after it.
                                        Context.AttributeDescriptor = attributeDescriptor;
                                        IDataType dataType = null;
                                        // A missing data type attribute leaves dataType null for
                                        // AddAttribute.
                                        string datatypeId = attributeReferenceLoader.ReadDataType(xmlReader);
                                        if (datatypeId != null)
                                        {
                                            dataType = Context.ModelDescriptor.GetDataType(datatypeId);
                                        }
                                        groupDescriptor.AddAttribute(attributeId, attributeDescriptor, dataType);

                                        string defaultValue = attributeReferenceLoader.ReadDefaultValue(xmlReader);
                                        if (defaultValue != null)
                                        {
                                            groupDescriptor.SetAttributeDefaultValue(attributeId, defaultValue);
                                        }

                                        string range = attributeReferenceLoader.ReadRange(xmlReader);
                                        if (range != null)
                                        {
                                            groupDescriptor.SetAttributeRange(attributeId, range);
                                        }

                                        // The subtree reader covers this element and its
                                        // descendants, so nested property nodes go to
                                        // LoadAttribute and not to the outer loop. Closing it
                                        // leaves xmlReader on the end of this element.
                                        XmlReader subReader = xmlReader.ReadSubtree();
                                        // The first Read places the subtree reader on the
                                        // AttributeReference element itself.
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
                            {
                                string linkAttributeId = attributeLinkLoader.ReadItemId(xmlReader);
                                string refAttributeId = attributeLinkLoader.ReadPath(xmlReader);
                                // A link is recorded only when both the id and the path are
                                // non-empty.
                                if (!string.IsNullOrEmpty(linkAttributeId) && !string.IsNullOrEmpty(refAttributeId))
                                {
                                    groupDescriptor.AddLinkToAttribute(linkAttributeId, refAttributeId);
                                }
                            }
                            break;
                        case "GroupParameter":
                            {
                                string groupParameterId = groupParameterLoader.ReadItemId(xmlReader);
                                string fullPath = groupParameterLoader.ReadFullPath(xmlReader);
                                // Every group parameter, prefixed or not, needs a non-empty id and
                                // path and an architecture owner on the port; otherwise the node
                                // is dropped.
                                if (groupParameterId != null && fullPath != null && !string.IsNullOrEmpty(groupParameterId)
                                    && !string.IsNullOrEmpty(fullPath) && Context.ParameterManagerPort.Owner.ArchitectureOwner != null)
                                {
                                    const string devPrefixe = "DEV#";
                                    const string mdlPrefixe = "MDL#";

                                    // A path that starts with neither prefix is stored unchanged
                                    // as a local parameter.
                                    if (!fullPath.StartsWith(devPrefixe) && !fullPath.StartsWith(mdlPrefixe))
                                    {
                                        groupDescriptor.AddParameterDescriptor(groupParameterId, fullPath);
                                    }
                                    else
                                    {
                                        // Paths in this device and model are made local. Example
                                        // with model id M1: "MDL#M1", one separator, then "P"
                                        // becomes "P", as Substring(1) drops the separator.
                                        // Replace removes every occurrence of both prefixes, not
                                        // only the leading one.
                                        string prefixDev = Context.ParameterManagerPort.Owner.ArchitectureOwner.Id;
                                        string modelId = Context.ModelDescriptor.Id;
                                        string prefixMdl = mdlPrefixe + modelId;
                                        string projectPrefix = prefixDev + "|" + prefixMdl;

                                        // The trailing "|" in these tests keeps model M10 from
                                        // matching model M1. A path naming another model, such as
                                        // "MDL#M2|P" while the model id is M1, matches neither
                                        // test and goes to the branch below.
                                        if (fullPath.StartsWith(projectPrefix + "|") || fullPath.StartsWith(prefixMdl + "|"))
                                        {
                                            fullPath = fullPath.Replace(projectPrefix, String.Empty).Replace(prefixMdl, String.Empty).Substring(1);
                                            groupDescriptor.AddParameterDescriptor(groupParameterId, fullPath);
                                        }
                                        else if (fullPath.StartsWith(devPrefixe) || fullPath.StartsWith(mdlPrefixe))
                                        {
                                            // Any other prefixed path is kept whole and recorded
                                            // as a parameter link instead of a parameter
                                            // descriptor.
                                            groupDescriptor.AddLinkToParameter(groupParameterId, fullPath);
                                        }
                                    }
                                }
                            }

                            break;
                        case "SubGroup":
                            string subGroupId = subGroupLoader.ReadItemId(xmlReader);
                            if (subGroupId != null)
                            {
                                if (!string.IsNullOrEmpty(subGroupId))
                                {
                                    // A subgroup that is already present under this id is not
                                    // added again.
                                    GroupDescriptor subGroupDescriptor = (GroupDescriptor)groupDescriptor.GetSubgroupDescriptor(subGroupId);
                                    if (subGroupDescriptor == null)
                                    {
                                        // The subgroup comes from the model's group descriptors
                                        // and is not created here; an id unknown to the model is
                                        // ignored.
                                        subGroupDescriptor = (GroupDescriptor)Context.ModelDescriptor.GetGroupDescriptor(subGroupId);
                                        // Il se peut que le sous-groupe lu occupe la m?me place que le groupe template
                                        // auquel cas ignore le sous-groupe
                                        // La couche Valorization se charge de la relation template-instance
                                        if (subGroupDescriptor != null)
                                        {
                                            groupDescriptor.AddSubGroupDescriptor(subGroupDescriptor);
                                        }
                                    }
                                }
                            }
                            break;
                    }
                }
            }
        }

        /// <summary>
        /// Virtual, so a derived loader can change the rule. Boolean.TryParse accepts "true" or
        /// "false" in any case. Any other value, or none, gives false, because the out value is
        /// false on failure.
        /// </summary>
        public virtual bool ReadIsPersistentFlag(XmlReader xmlReader)
        {
            lock (lockObject)
            {
                bool isPersistent = false;
                string isPersistentValue = ReadAttributeValue(_XML_GROUP_IS_PERSISTENT, xmlReader);
                Boolean.TryParse(isPersistentValue, out isPersistent);
                return isPersistent;
            }
        }
    }
}
