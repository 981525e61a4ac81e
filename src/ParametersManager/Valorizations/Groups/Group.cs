using System.Collections.Generic;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Descriptors.Groups;
using ParametersManager.Valorizations.Parameters;
using System;

namespace ParametersManager.Valorizations.Groups
{
    /// <summary>
    /// Represents a parameters manager group.
    /// </summary>
    internal sealed class Group : AttributeSet, IGroup
    {
        #region Private Fields

        /// <summary>
        /// Attributes valorization defined out of the template.
        /// </summary>
        private Dictionary<string, IExtendedAttribute> linkedAttributes;

        /// <summary>
        /// List of all the parameters linked to the current group (key : param id/value : param object).
        /// </summary>
        private Dictionary<string, IParameter> parameters = new Dictionary<string, IParameter>();

        /// <summary>
        /// List of all the subgroups of current group (key : subgroup id / value : group object).
        /// </summary>
        private ElementDictionary<IGroup> subGroups = new ElementDictionary<IGroup>();

        #endregion Private Fields

        #region Constructors

        /// <summary>
        /// Base constructor of group class.
        /// </summary>
        /// <param name="myId">Group id.</param>
        /// <param name="myDescriptor">Group descriptor.</param>
        public Group(string myId, IGroupDescriptor myDescriptor)
            :
            base(myId, myDescriptor)
        {
            // Root and persistence flags are copied from the descriptor once at construction;
            // later descriptor changes do not reach this group.
            IsRoot = myDescriptor.IsRoot;
            IsPersistent = myDescriptor.IsPersistent;
        }
        #endregion Constructors

        #region Private Events

        /// <summary>
        /// Occurs when a parameter has been added to the group.
        /// </summary>
        private event ParameterAdded onParameterAdded;

        /// <summary>
        /// Occurs when a parameter has been removed from the group.
        /// </summary>
        private event ParameterRemoved onParameterRemoved;

        /// <summary>
        /// Occurs when a subgroup has been added to the group.
        /// </summary>
        private event SubGroupAdded onSubGroupAdded;

        /// <summary>
        /// Occurs when a subgroup has been removed from the group.
        /// </summary>
        private event SubGroupRemoved onSubGroupRemoved;

        /// <summary>
        /// Occurs when the group has been cleared.
        /// </summary>
        private event GroupCleared onGroupCleared;

        #endregion Private Events

        #region IElementImplementation

        /// <summary>
        /// Return child element with the path defined in parameter.
        /// </summary>
        /// <param name="childPath">Child path (without id parameters manager model).</param>
        /// <returns>Child element.</returns>
        public override IElement GetChild(string childPath)
        {
            // Only the first path node is resolved here; the rest of the path is handed to the
            // found child, so lookup recurses one level per node.
            IElement result = null;
            string firstLevelElement = ElementPath._GetFirstNode(childPath);
            string firstLevelElementType = ElementPath._GetFirstElementType(firstLevelElement);
            string firstLevelElementId = ElementPath._GetFirstElementId(firstLevelElement);
            // An unrecognised first node yields a null type, and the method then returns null
            // rather than throwing.
            if (null != firstLevelElementType)
            {
                switch (firstLevelElementType)
                {
                    case "GRP":
                        if (SubGroups.ContainsKey(firstLevelElementId))
                        {
                            result = SubGroups[firstLevelElementId];
                        }
                        break;

                    case "PRM":
                        if (Parameters.ContainsKey(firstLevelElementId))
                        {
                            result = Parameters[firstLevelElementId];
                        }
                        break;

                    // Template attributes take precedence over linked attributes with the same id,
                    // matching the order used by GetAttribute.
                    case "ATB":
                        bool isAttribute = false;
                        if (null != MyAttributes)
                        {
                            isAttribute = MyAttributes.ContainsKey(firstLevelElementId);
                        }
                        if (isAttribute)
                        {
                            result = MyAttributes[firstLevelElementId];
                        }
                        else
                        {
                            // The raw field is tested first because the LinkedAttributes getter
                            // locks on the field, and locking on null throws.
                            if (null != linkedAttributes)
                            {
                                isAttribute = LinkedAttributes.ContainsKey(firstLevelElementId);
                                if (isAttribute)
                                {
                                    result = LinkedAttributes[firstLevelElementId];
                                }
                            }
                        }
                        break;

                    default:
                        break;
                }
            }
            // A missing node anywhere along the path makes the whole lookup return null.
            if (null != result)
            {
                childPath = ElementPath._RemoveFirstNode(childPath);
                // When the removed node was the last one, the element found at this level is the
                // result.
                if (!string.IsNullOrEmpty(childPath))
                {
                    result = result.GetChild(childPath);
                }
            }
            return result;
        }

        #endregion IElementImplementation

        #region IGroupMembers

        /// <summary>
        /// Gets if the current group is the group root of the values model.
        /// </summary>
        public bool IsRoot { get; private set; }

        /// <summary>
        /// Return the list of the parameters linked to the current group.
        /// </summary>
        /// <returns>Parameters' list.</returns>
        public IList<IParameter> GetParameters()
        {
            IList<IParameter> result;
            // The list is a copy taken under the lock, so callers can enumerate it while
            // parameters are added or removed.
            lock (parameters)
            {
                result = new List<IParameter>(parameters.Values);
            }
            return result;
        }

        /// <summary>
        /// Return the list of the parameters linked to the current group (key : parameter id/ value = parameter object).
        /// </summary>
        /// <returns>Parameters' list.</returns>
        public IDictionary<string, IParameter> GetParametersByLocalId()
        {
            IDictionary<string, IParameter> result;
            lock (parameters)
            {
                // The dictionary is a snapshot; changes to it do not affect the group.
                result = new Dictionary<string, IParameter>(parameters);
            }
            return result;
        }

        /// <summary>
        /// Return the subgroups' list of the current group.
        /// </summary>
        /// <returns>Group's list.</returns>
        public IList<IGroup> GetSubgroups()
        {
            IList<IGroup> result;
            lock (subGroups)
            {
                result = new List<IGroup>(subGroups.Values);
            }
            return result;
        }

        /// <summary>
        /// Return the descriptor of the current group (always null).
        /// </summary>
        /// <returns>Null.</returns>
        public IGroupDescriptor GetDescriptor()
        {
            // Always null, even though the constructor receives a descriptor.
            return null;
        }

        /// <summary>
        /// Return the parameter corresponding to the given parameter id.
        /// </summary>
        /// <param name="parameterId">Id of the parameter to get.</param>
        /// <returns>Parameter to get/Null if none parameter correspond to the given id.</returns>
        public IParameter GetParameter(string parameterId)
        {
            IParameter result = null;
            // A null id is rejected before ContainsKey, which would otherwise throw.
            if ((null != parameterId) && (Parameters.ContainsKey(parameterId)))
            {
                result = Parameters[parameterId];
            }
            return result;
        }

        /// <summary>
        /// Return the subgroup corresponding to the given group.
        /// </summary>
        /// <param name="groupId">Id of the group to get.</param>
        /// <returns>Group to get/ Null if none group correspond to the given group id.</returns>
        public IGroup GetSubgroup(string groupId)
        {
            IGroup result = null;
            if ((null != groupId) && (SubGroups.ContainsKey(groupId)))
            {
                result = SubGroups[groupId];
            }
            return result;
        }

        /// <summary>
        /// Add the given parameter to the group list
        /// (this operation only add the parameter in current group parameters' list but do not affect the parameter's containing group).
        /// </summary>
        /// <param name="parameter">Parameter to add.</param>
        /// <param name="parameterId">Id of the parameter to add.</param>
        /// <returns>True if the parameter has been added.</returns>
        public bool AddParameter(IParameter parameter, string parameterId)
        {
            bool result = false;
            // A duplicate id leaves the existing parameter in place and returns false without
            // raising the event.
            lock (parameters)
            {
                if ((null != parameter) && (!parameters.ContainsKey(parameterId)))
                {
                    parameters.Add(parameterId, parameter);
                    result = true;
                }
            }
            // The event handler is copied nowhere, so a subscriber removed on another thread
            // between the test and the call can still cause a null invocation.
            if (result && (null != onParameterAdded))
            {
                onParameterAdded(this, parameter);
            }
            return result;
        }

        /// <summary>
        /// Remove the parameter with the given id to the list
        /// (this operation only remove the parameter from the current group list but do not affect the parameter's containing group).
        /// </summary>
        /// <param name="parameterId">Id of the parameter to remove.</param>
        /// <returns>True if the parameter has been removed.</returns>
        public bool RemoveParameter(string parameterId)
        {
            bool result = false;
            IParameter paramToRemove = null;
            if (!string.IsNullOrEmpty(parameterId) && Parameters.ContainsKey(parameterId))
            {
                paramToRemove = Parameters[parameterId];
                // The removed instance is captured beforehand so that handlers receive the object
                // that left the group.
                result = Parameters.Remove(parameterId);
                if (result && (null != onParameterRemoved))
                {
                    onParameterRemoved(this, paramToRemove);
                }
            }
            return result;
        }

        /// <summary>
        /// Add the given group to the subgroups list of the current group.
        /// </summary>
        /// <param name="subGroupToAdd">Subgroup to add to the current group subgroups list.</param>
        /// <returns>True if the subgroup has been added.</returns>
        public bool AddSubGroup(IGroup subGroupToAdd)
        {
            bool result = false;
            // Duplicates are detected through the element dictionary's own key, not a separate id
            // argument.
            if ((null != subGroupToAdd) && (!SubGroups.ContainsKey(subGroupToAdd)))
            {
                SubGroups.Add(subGroupToAdd);
                result = true;
                if (null != onSubGroupAdded)
                {
                    onSubGroupAdded(this, subGroupToAdd);
                }
            }
            return result;
        }

        /// <summary>
        /// Remove the given group from the current group subgroups list.
        /// </summary>
        /// <param name="subGroupId">Id of the subgroup to remove.</param>
        /// <returns>True if the subgroup has been removed.</returns>
        public bool RemoveSubGroup(string subGroupId)
        {
            bool result = false;
            if ((null != subGroupId) && (SubGroups.ContainsKey(subGroupId)))
            {
                IGroup subgroup = SubGroups[subGroupId];
                SubGroups.Remove(subGroupId);
                if (null != onSubGroupRemoved)
                {
                    onSubGroupRemoved(this, subgroup);
                }
                result = true;
            }
            return result;
        }

        /// <summary>
        /// Clear the current group.
        /// </summary>
        public void Clear()
        {
            // Clearing raises only the group-cleared event, not one removal event per parameter or
            // subgroup.
            Parameters.Clear();
            SubGroups.Clear();
            if (null != onGroupCleared)
            {
                onGroupCleared(this);
            }
        }

        /// <summary>
        /// Occurs when a parameter has been added to the group.
        /// </summary>
        public event ParameterAdded OnParameterAdded
        {
            add
            {
                onParameterAdded += value;
            }
            remove
            {
                onParameterAdded -= value;
            }
        }

        /// <summary>
        /// Occurs when a parameter has been removed from the group.
        /// </summary>
        public event ParameterRemoved OnParameterRemoved
        {
            add
            {
                onParameterRemoved += value;
            }
            remove
            {
                onParameterRemoved -= value;
            }
        }

        /// <summary>
        /// Occurs when a subgroup has been added to the group.
        /// </summary>
        public event SubGroupAdded OnSubGroupAdded
        {
            add
            {
                onSubGroupAdded += value;
            }
            remove
            {
                onSubGroupAdded -= value;
            }
        }

        /// <summary>
        /// Occurs when a subgroup has been removed from the group.
        /// </summary>
        public event SubGroupRemoved OnSubGroupRemoved
        {
            add
            {
                onSubGroupRemoved += value;
            }
            remove
            {
                onSubGroupRemoved -= value;
            }
        }

        /// <summary>
        /// Occurs when the group has been cleared.
        /// </summary>
        public event GroupCleared OnGroupCleared
        {
            add
            {
                onGroupCleared += value;
            }
            remove
            {
                onGroupCleared -= value;
            }
        }

        #endregion IGroupMembers

        #region ResServices

        /// <summary>
        /// Add the given group to the subgroups list of the current group.
        /// </summary>
        /// <param name="subGroup">Subgroup to add to the current group subgroups list.</param>
        public void AddSubGroup(Group subGroup)
        {
            // Unlike the interface overload, this one sets the subgroup's parent and raises no
            // added event; it is meant for building the model.
            if ((null != subGroup) && (!SubGroups.ContainsKey(subGroup)))
            {
                SubGroups.Add(subGroup);
                subGroup.Parent = this;
            }
        }

        /// <summary>
        /// Update the relative path of the current element
        /// (Redefined to the behavior of group because group path = grp type [+grp index]).
        /// </summary>
        /// <returns>Path of the current group.</returns>
        public override string UpdatePathes()
        {
            // The group path is the parent path plus a GRP node carrying this id, so Parent must
            // be set before this is called; the root group has no parent here.
            return ElementPath._CreatePath(Parent.Path, "GRP", Id);
        }

        /// <summary>
        /// Return the list of the extended attributes and linked attributes of the group.
        /// </summary>
        /// <returns>List of the extended attributes and linked attributes of the group.</returns>
        public override Dictionary<string, IExtendedAttribute> GetAttributes()
        {
            Dictionary<string, IExtendedAttribute> result = null;
            Dictionary<string, IExtendedAttribute> extendedAttributes = base.GetAttributes();
            if (null != extendedAttributes)
            {
                // The base dictionary is copied, so adding linked attributes never alters the base
                // collection.
                result = new Dictionary<string, IExtendedAttribute>(extendedAttributes);
            }
            if (null != linkedAttributes)
            {
                lock (linkedAttributes)
                {
                    // With no template attributes, a fresh dictionary is created so linked
                    // attributes can still be returned.
                    if (null == extendedAttributes)
                    {
                        result = new Dictionary<string, IExtendedAttribute>();
                    }
                    foreach (KeyValuePair<string, IExtendedAttribute> linkedAttribute in linkedAttributes)
                    {
                        // A template attribute takes precedence over a linked attribute with the same key.
                        if (!result.ContainsKey(linkedAttribute.Key))
                        {
                            result.Add(linkedAttribute.Key, linkedAttribute.Value);
                        }
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Return the attribute corresponding to the given id.
        /// </summary>
        /// <param name="attributeId">Try to get the attribute with this id in the attributes dictionary.</param>
        /// <returns>The attribute corresponding to the local id, or null.</returns>
        public override IExtendedAttribute GetAttribute(string attributeId)
        {
            IExtendedAttribute result = base.GetAttribute(attributeId);
            if (null == result)
            {
                if ((null != linkedAttributes) && (LinkedAttributes.ContainsKey(attributeId)))
                {
                    result = LinkedAttributes[attributeId];
                }
            }
            return result;
        }

        /// <summary>
        /// Add the given attribute to the group.
        /// </summary>
        /// <param name="localId">Local id of the attribute to add.</param>
        /// <param name="attribute">Attribute to add.</param>
        public void AddAttribute(string localId, Attributes.Attribute attribute)
        {
            // The linked dictionary is created lazily; until the first add, the field stays null
            // and every reader must test it.
            if (null == linkedAttributes)
            {
                linkedAttributes = new Dictionary<string, IExtendedAttribute>();
            }
            // An id already present is silently ignored, so the first attribute registered under a
            // local id wins.
            if (!LinkedAttributes.ContainsKey(localId))
            {
                LinkedAttributes.Add(localId, attribute);
            }
        }
        /// <summary>
        /// Gets and sets the linked attributes dictionary.
        /// </summary>
        private Dictionary<string, IExtendedAttribute> LinkedAttributes
        {
            get
            {
                Dictionary<string, IExtendedAttribute> result;
                // The lock covers only reading the reference; callers then use the dictionary
                // outside any lock.
                lock (linkedAttributes)
                {
                    result = linkedAttributes;
                }
                return result;
            }
            set
            {
                // Locking on the field being replaced means a later caller may lock a different
                // object than an earlier one.
                lock (linkedAttributes)
                {
                    linkedAttributes = value;
                }
            }
        }

        /// <summary>
        /// Gets and sets the parameters dictionary.
        /// </summary>
        private Dictionary<string, IParameter> Parameters
        {
            get
            {
                Dictionary<string, IParameter> result;
                lock (parameters)
                {
                    result = parameters;
                }
                return result;
            }
            set
            {
                lock (parameters)
                {
                    parameters = value;
                }
            }
        }

        /// <summary>
        /// Gets and sets the subgroups dictionary.
        /// </summary>
        private ElementDictionary<IGroup> SubGroups
        {
            get
            {
                ElementDictionary<IGroup> result;
                lock (subGroups)
                {
                    result = subGroups;
                }
                return result;
            }
            set
            {
                lock (subGroups)
                {
                    subGroups = value;
                }
            }
        }

        #endregion ResServices

        #region PersistenceManagement

        /// <summary>
        /// Persistency getter and setter.
        /// </summary>
        public bool Persisted
        {
            get { return IsPersistent; }
            set { IsPersistent = value; }
        }

        /// <summary>
        /// Gets a boolean that indicates if the current element must be persisted.
        /// </summary>
        public bool IsPersistent { get; private set; }

        #endregion PersistenceManagement
    }
}
