/*
 * Valorized model that holds configurations, groups, files keyed by name and version, and a
 * data-type table filled from its descriptor. AddConfiguration and AddGroup attach children and
 * set the model as their parent. GetChild resolves a path one node at a time and hands the
 * remainder to the element it found. UpdateLinks binds attribute links declared by the descriptor,
 * and UpdateExternalLinks binds group parameters held by other models; the first reads the
 * descriptor without a null check, so it must run before ReleaseDescriptor clears it. The
 * configuration and group getters lock the matching dictionary, while GetChild and both link
 * methods read the dictionaries without locking.
 */
using System;
using System.Collections.Generic;
using ParametersManager.Architecture;
using ParametersManager.Descriptors;
using ParametersManager.Descriptors.Configurations;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.Groups;
using ParametersManager.Descriptors.Model;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Files;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using Tools.Collection;
using Attribute = ParametersManager.Valorizations.Attributes.Attribute;

namespace ParametersManager.Valorizations.Model
{
    internal sealed class Model : Element, IModel
    {
        #region Fields
        /// <summary>
        /// Not readonly because ReleaseDescriptor may set it to null when DescriptorReleaseEnabled
        /// is true; after that, GetDescriptor returns null and UpdateDataTypes does nothing.
        /// </summary>
        private IModelDescriptor descriptor;

        /// <summary>
        /// Files keyed by the pair (name, version), filled by AddFile.
        /// </summary>
        private readonly DoubleDictionnary<string, string, File> files;
        private readonly ElementDictionary<Configuration> configurations = new ElementDictionary<Configuration>();
        private readonly ElementDictionary<Group> groups = new ElementDictionary<Group>();
        /// <summary>
        /// GetDataType reads only this table, so data-type lookups keep working after the
        /// descriptor is released.
        /// </summary>
        private readonly Descriptors.DataTypes.DataTypes dataTypes = new Descriptors.DataTypes.DataTypes();
        /// <summary>
        /// Id placed in this model's path by UpdatePathes; it starts as the element id and can be
        /// replaced through ChangeValorizedModelId.
        /// </summary>
        private string valorizedModelId = string.Empty;
        /// <summary>
        /// When non-empty, replaces the inherited PMId.
        /// </summary>
        private string valorizedPMId = string.Empty;
        private bool saved;

        #endregion

        /// <summary>
        /// Copies every data type from the descriptor into the local table, then takes the
        /// persistence flag and the release flag from it; myDescriptor is dereferenced, so it must
        /// be non-null.
        /// </summary>
        public Model(string myId, IModelDescriptor myDescriptor)
            : base(myId)
        {
            this.descriptor = myDescriptor;
            this.files = new DoubleDictionnary<string, string, File>();
            this.valorizedModelId = myId;
            IList<IDataType> dataTypesList = myDescriptor.GetDataTypes();
            foreach (IDataType dataType in dataTypesList)
            {
                this.dataTypes.AddDescriptor(dataType);
            }
            this.IsPersistent = this.descriptor.IsPersistent;
            this.DescriptorReleaseEnabled = myDescriptor.DescriptorReleaseEnabled();
        }

        #region IModel interface

        /// <summary>
        /// Re-reads the descriptor's data types into the local table; this does nothing once
        /// ReleaseDescriptor has cleared the descriptor.
        /// </summary>
        public void UpdateDataTypes()
        {
            if (this.descriptor != null)
            {
                IList<IDataType> dataTypesList = this.descriptor.GetDataTypes();
                foreach (IDataType dataType in dataTypesList)
                {
                    this.dataTypes.AddDescriptor(dataType);
                }
            }
        }

        public bool Saved()
        {
            return this.saved;
        }

        public void ChangeValorizedModelId(string modelId)
        {
            this.valorizedModelId = modelId;
        }

        /// <summary>
        /// Builds a new list under the lock, so callers can iterate the result while configurations
        /// are being added.
        /// </summary>
        public IList<IConfiguration> GetConfigurations()
        {
            IList<IConfiguration> result;
            lock(this.configurations)
            {
                result = new List<IConfiguration>(this.configurations.Count);
                foreach (Configuration configuration in this.configurations.Values)
                {
                    result.Add(configuration);
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null when no configuration has this id.
        /// </summary>
        public IConfiguration GetConfiguration(string configurationId)
        {
            IConfiguration result;
            lock(this.configurations)
            {
                result = null;
                if (this.configurations.ContainsKey(configurationId))
                {
                    result = this.configurations[configurationId];
                }
            }
            return result;
        }

        /// <summary>
        /// Same snapshot approach as GetConfigurations, keeping only configurations whose IsRoot is
        /// true.
        /// </summary>
        public IList<IConfiguration> GetRootConfigurations()
        {
            IList<IConfiguration> result;
            lock(this.configurations)
            {
                result = new List<IConfiguration>(this.configurations.Count);
                foreach (IConfiguration configuration in this.configurations.Values)
                {
                    if (configuration.IsRoot)
                    {
                        result.Add(configuration);
                    }
                }
            }
            return result;
        }

        /// <summary>
        /// Returns null when no group has this id.
        /// </summary>
        public IGroup GetGroup(string groupId)
        {
            IGroup result;
            lock(this.groups)
            {
                result = null;
                if (this.groups.ContainsKey(groupId))
                {
                    result = this.groups[groupId];
                }
            }
            return result;
        }

        public IList<IGroup> GetRootGroups()
        {
            IList<IGroup> result;
            lock(this.groups)
            {
                result = new List<IGroup>(this.groups.Count);
                foreach (IGroup group in this.groups.Values)
                {
                    if (group.IsRoot)
                    {
                        result.Add(group);
                    }
                }
            }
            return result;
        }

        public IList<IGroup> GetGroups()
        {
            IList<IGroup> result;
            lock(this.groups)
            {
                result = new List<IGroup>(this.groups.Count);
                foreach (Group group in this.groups.Values)
                {
                    result.Add(group);
                }
            }
            return result;
        }

        public IModelDescriptor GetDescriptor()
        {
            return this.descriptor;
        }

        /// <summary>
        /// Indexes the file table directly, with no existence check; FileExists tests the same
        /// (name, version) pair.
        /// </summary>
        public byte[] GetFileContent(string fileName, string fileVersion)
        {
            return this.files[fileName, fileVersion].EncodeFileContent();
        }

        public bool SetFileContent(string fileName, string fileVersion, byte[] fileContent)
        {
            return this.files[fileName, fileVersion].SetFileContent(fileContent);
        }

        public bool FileExists(string fileName, string fileVersion)
        {
            return this.files.ContainsKeys(fileName, fileVersion);
        }

        /// <summary>
        /// Resolves a path relative to this model and returns null when any node cannot be found.
        /// </summary>
        public override IElement GetChild(string childPath)
        {
            IElement result = null;
            // The first node splits into an element type and an id; only configuration, group and
            // data-type nodes are handled here, and any other type leaves the result null.
            string firstNode = ElementPath._GetFirstNode(childPath);
            string firstNodeType = ElementPath._GetFirstElementType(firstNode);
            string firstNodeId = ElementPath._GetFirstElementId(firstNode);
            switch (firstNodeType)
            {
                case ElementPath._ConfigurationElementIdentifier:
                    if (this.configurations.ContainsKey(firstNodeId))
                    {
                        result = this.configurations[firstNodeId];
                    }
                    break;
                case ElementPath._GroupElementIdentifier:
                    if (this.groups.ContainsKey(firstNodeId))
                    {
                        result = this.groups[firstNodeId];
                    }
                    break;
                // A data-type node resolves only when the type implements IDataTypeChildAccess and
                // the next node is an attribute node; that inner attribute becomes the result, so
                // both nodes are consumed together.
                case ElementPath._DataTypeElementIdentifier:
                    IDataType type = this.GetDataType(firstNodeId);
                    IDataTypeChildAccess childAccess = type as IDataTypeChildAccess;
                    if (childAccess != null)
                    {
                        // Drops the data-type node so the attribute node comes first; the shared
                        // removal below then drops the attribute node.
                        childPath = ElementPath._RemoveFirstNode(childPath);
                        firstNodeType = ElementPath._GetFirstElementType(childPath);
                        firstNodeId = ElementPath._GetFirstElementId(childPath);
                        if (firstNodeType == ElementPath._AttributeElementIdentifier)
                        {
                            result = childAccess.GetInnerAttribute(firstNodeId);
                        }
                    }
                    break;
            }

            // Removes the node just resolved and, if any path remains, delegates it to the found
            // element. For example, a group node followed by a parameter node returns whatever
            // that group's GetChild gives for the parameter node.
            if (result != null)
            {
                childPath = ElementPath._RemoveFirstNode(childPath);
                if (!string.IsNullOrEmpty(childPath))
                {
                    result = result.GetChild(childPath);
                }
            }

            return result;
        }

        #endregion IModel interface

        #region Descriptors management specific functions

        /// <summary>
        /// Clears the reference only when release is enabled; GetDescriptor, UpdateDataTypes and
        /// UpdateExternalLinks then see null.
        /// </summary>
        public void ReleaseDescriptor()
        {
            if (this.DescriptorReleaseEnabled)
            {
                this.descriptor = null;
            }
        }

        #endregion

        #region IValorized interface

        public bool DescriptorReleaseEnabled { get; set; }

        /// <summary>
        /// Unknown ids give whatever DataTypes.GetDescriptor returns for them.
        /// </summary>
        public IDataType GetDataType(string dataTypeId)
        {
            IDataType result = null;
            if (this.dataTypes != null)
            {
                result = this.dataTypes.GetDescriptor(dataTypeId);
            }
            return result;
        }

        #endregion

        #region Specific functions

        /// <summary>
        /// Ignores null and any configuration already contained, so a duplicate keeps the first
        /// entry and the duplicate's Parent is left unchanged.
        /// </summary>
        public void AddConfiguration(Configuration configuration)
        {
            if (configuration != null)
            {
                lock(this.configurations)
                {
                    if (!this.configurations.ContainsKey(configuration))
                    {
                        this.configurations.Add(configuration);
                        configuration.Parent = this;
                    }
                }
            }
        }

        /// <summary>
        /// Same rules as AddConfiguration: null and already-contained groups are ignored, and only
        /// a newly added group gets this model as Parent.
        /// </summary>
        public void AddGroup(Group group)
        {
            if (group != null)
            {
                lock(this.groups)
                {
                    if (!this.groups.ContainsKey(group))
                    {
                        this.groups.Add(group);
                        group.Parent = this;
                    }
                }
            }
        }

        /// <summary>
        /// Takes no lock and makes no null check; file must be non-null because its name and
        /// version are read to form the key.
        /// </summary>
        public void AddFile(File file)
        {
            string fileName = file.GetName();
            string fileVersion = file.GetVersion();
            this.files.Add(fileName, fileVersion, file);
        }

        #endregion

        #region Pathes management

        /// <summary>
        /// Rebuilds all pathes (global and local) for the element and the sub-elements.
        /// </summary>
        public override string UpdatePathes()
        {
            // Returns the model identifier, the id separator and valorizedModelId; after
            // ChangeValorizedModelId("M2"), for example, the path ends with "M2".
            return ElementPath._ModelElementIdentifier + ElementPath._IdSeparator + this.valorizedModelId;
        }

        #endregion

        /// <summary>
        /// A null or empty valorizedPMId falls back to the inherited PMId, so setting an empty
        /// string restores that fallback.
        /// </summary>
        public override String PMId
        {
            get
            {
                if (string.IsNullOrEmpty(this.valorizedPMId))
                {
                    return base.PMId;
                }
                else
                {
                    return this.valorizedPMId;
                }
            }
            set
            {
                this.valorizedPMId = value;
            }
        }

        /// <summary>
        /// For each configuration, resolves every attribute link its descriptor declares (link key
        /// to attribute path) through GetChild, then does the same for each named parameter's
        /// links; groups get attribute links only. Paths that do not resolve to an Attribute,
        /// unknown parameters, and configurations or groups without a descriptor are skipped.
        /// </summary>
        public void UpdateLinks()
        {
            foreach (Configuration configuration in this.configurations.Values)
            {
                IConfigurationDescriptor configurationDescriptor = this.descriptor.GetConfigurationDescriptor(configuration.Id);
                if (configurationDescriptor != null)
                {
                    IDictionary<string, string> links = configurationDescriptor.GetLinksToAttribute();
                    foreach (KeyValuePair<string, string> link in links)
                    {
                        Attribute attribute = this.GetChild(link.Value) as Attribute;
                        if (attribute != null)
                        {
                            configuration.AddAttribute(link.Key, attribute);
                        }
                    }
                    IDictionary<string, IDictionary<string, string>> parameterLinks = configurationDescriptor.GetParameterLinksToAttribute();
                    foreach (KeyValuePair<string, IDictionary<string, string>> parameterLink in parameterLinks)
                    {
                        Parameter parameter = configuration.GetParameter(parameterLink.Key) as Parameter;
                        if (parameter != null)
                        {
                            foreach (KeyValuePair<string, string> link in parameterLink.Value)
                            {
                                Attribute attribute = this.GetChild(link.Value) as Attribute;
                                if (attribute != null)
                                {
                                    parameter.AddAttribute(link.Key, attribute);
                                }
                            }
                        }
                    }
                }
            }

            foreach (Group group in this.groups.Values)
            {
                IGroupDescriptor groupDescriptor = this.descriptor.GetGroupDescriptor(group.Id);
                if (groupDescriptor != null)
                {
                    IDictionary<string, string> links = groupDescriptor.GetLinksToAttribute();
                    foreach (KeyValuePair<string, string> link in links)
                    {
                        Attribute attribute = this.GetChild(link.Value) as Attribute;
                        if (attribute != null)
                        {
                            group.AddAttribute(link.Key, attribute);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Binds group parameters that a group descriptor links to parameters of other models. Each
        /// link value is a path that may start with a device node, then a model node, then the
        /// parameter path. A device node selects another ParametersManagerBrick, and without one
        /// the owner brick supplies the model.
        /// </summary>
        public void UpdateExternalLinks(ParametersManagerBrick owner)
        {
            foreach (Group group in this.groups.Values)
            {
                if (this.descriptor != null)
                {
                    IGroupDescriptor groupDescriptor = this.descriptor.GetGroupDescriptor(group.Id);
                    if (groupDescriptor != null)
                    {
                        IDictionary<string, string> links = groupDescriptor.GetLinksToParameter();
                        foreach (KeyValuePair<string, string> link in links)
                        {
                            string modelId = link.Value;
                            string deviceLinkPrefix = ElementPath._DeviceElementIdentifier + ElementPath._IdSeparator;
                            string modelLinkPrefix = ElementPath._ModelElementIdentifier + ElementPath._IdSeparator;
                            string device = string.Empty;
                            string valMdl = string.Empty;
                            string parameterPath = string.Empty;
                            IModel extModel = null;
                            // The device node is cut at the first path separator and keeps its
                            // type prefix; Replace removes that text, and Substring(1) drops the
                            // separator that follows it.
                            if (modelId.StartsWith(deviceLinkPrefix))
                            {
                                device = modelId.Substring(0, modelId.IndexOf(ElementPath._PathSeparator));
                                //remove type#device|
                                modelId = modelId.Replace(device, string.Empty).Substring(1);

                            }
                            // The model node must be followed by a path separator, otherwise
                            // IndexOf returns -1 and Substring throws. valMdl is the node without
                            // its prefix, and parameterPath is what follows the separator.
                            if (modelId.StartsWith(modelLinkPrefix))
                            {
                                string valueMdl = modelId.Substring(0, modelId.IndexOf(ElementPath._PathSeparator));
                                valMdl = valueMdl.Replace(modelLinkPrefix, string.Empty);
                                //rmove type#valMdl|
                                parameterPath = modelId.Replace(valueMdl, string.Empty).Substring(1);
                            }
                            if (!string.IsNullOrEmpty(device))
                            {

                                // Takes the first brick whose architecture owner id ends with the
                                // full device node text and that actually returns the model;
                                // bricks without an architecture owner are skipped.
                                var modelBricks = owner.Kernel.ElementsProvider.GetElements<ParametersManagerBrick>();
                                foreach (ParametersManagerBrick modelBrick in modelBricks)
                                {

                                    if (modelBrick.ArchitectureOwner != null && modelBrick.ArchitectureOwner.Id.EndsWith(device))
                                    {

                                        IModel mdl = modelBrick.GetModel(valMdl);

                                        if (mdl != null)
                                        {
                                            extModel = mdl;
                                            break;
                                        }
                                    }


                                }
                            }
                            else
                            {
                                extModel = owner.GetModel(valMdl);
                            }


                            // If both the model and the path are found, the existing entry under
                            // link.Key is removed first and replaced only when the path resolves
                            // to a Parameter, so an unresolved path leaves the key empty. If no
                            // model is found the key is removed, and a found model with an empty
                            // path leaves the group unchanged.
                            if (extModel != null && !string.IsNullOrEmpty(parameterPath))
                            {

                                Parameter parameter = extModel.GetChild(parameterPath) as Parameter;
                                group.RemoveParameter(link.Key);
                                if (parameter != null)
                                {

                                    group.AddParameter(parameter, link.Key);
                                }

                            }
                            else
                            {
                                if (extModel == null)
                                {
                                    group.RemoveParameter(link.Key);
                                }
                            }

                        }
                    }
                }
            }
        }

        /// <summary>
        /// Set once from the descriptor at construction and unaffected by a later descriptor
        /// release.
        /// </summary>
        public bool IsPersistent { get; private set; }
    }
}
