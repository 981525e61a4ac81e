/*
 * Gathers every descriptor kind of one model: attributes, configurations, data types, groups,
 * parameters, properties and files. Each kind has its own collection, and attributes,
 * configurations, groups and parameters each have a second, separate collection for templates.
 * Every method except ModelFileNames and DescriptorReleaseEnabled takes the same instance lock, so
 * only one thread at a time works with any collection. The lock covers only the add or lookup
 * itself, and descriptors returned are used outside it. Template getters cast to concrete classes,
 * so template collections need those concrete types for lookups to succeed.
 */
using System.Collections.Generic;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.Configurations;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.File;
using ParametersManager.Descriptors.Groups;
using ParametersManager.Descriptors.Parameters;
using ParametersManager.Descriptors.Properties;

namespace ParametersManager.Descriptors.Model
{
    internal sealed class ModelDescriptor : Descriptor, IModelDescriptor
    {
        private readonly AttributeDescriptors attributeDescriptors = new AttributeDescriptors();
        /// <summary>
        /// Kept apart from attributeDescriptors, so a template id is never found by
        /// GetAttributeDescriptor and a regular id is never found by
        /// GetTemplateAttributeDescriptor. The same split applies to configurations, groups and
        /// parameters.
        /// </summary>
        private readonly AttributeDescriptors attributeTemplateDescriptors = new AttributeDescriptors();
        private readonly ConfigurationDescriptors configurationDescriptors = new ConfigurationDescriptors();
        private readonly ConfigurationDescriptors configurationTemplateDescriptors = new ConfigurationDescriptors();
        private readonly DataTypes.DataTypes dataTypes = new DataTypes.DataTypes();
        private readonly GroupDescriptors groupDescriptors = new GroupDescriptors();
        private readonly GroupDescriptors groupTemplateDescriptors = new GroupDescriptors();
        private readonly bool isPersistent;
        private readonly ParameterDescriptors parameterDescriptors = new ParameterDescriptors();
        private readonly ParameterDescriptors parameterTemplateDescriptors = new ParameterDescriptors();
        private readonly PropertyDescriptors propertyDescriptors= new PropertyDescriptors();
        /// <summary>
        /// Unlike the other collections, it is returned directly by GetFileDescriptors.
        /// </summary>
        private readonly FileDescriptors fileDescriptors = new FileDescriptors();
        /// <summary>
        /// Starts empty. It is read and written without the lock.
        /// </summary>
        private string modelFileNames = string.Empty;
        /// <summary>
        /// Only the three-argument constructor sets this; the two-argument one leaves it false.
        /// </summary>
        private readonly bool descriptorReleaseEnabled;

        public ModelDescriptor(string myId, bool isPersistent) : base(myId)
        {
            this.isPersistent = isPersistent;
        }

        /// <summary>
        /// Runs the two-argument constructor first, then records the release setting.
        /// </summary>
        public ModelDescriptor(string myId, bool isPersistent, bool enableReleaseDescriptors) : this(myId, isPersistent)
        {
            descriptorReleaseEnabled = enableReleaseDescriptors;
        }

        public IConfigurationDescriptor GetConfigurationDescriptor(string configurationId)
        {
            IConfigurationDescriptor result;
            lock (this)
            {
                result = configurationDescriptors.GetDescriptor(configurationId);
            }
            return result;
        }

        public IList<IConfigurationDescriptor> GetConfigurationDescriptors()
        {
            IList<IConfigurationDescriptor> result;
            lock (this)
            {
                result = configurationDescriptors.GetDescriptors();
            }
            return result;
        }

        /// <summary>
        /// Which configurations count as roots is decided by the collection's GetRootDescriptors,
        /// not here.
        /// </summary>
        public IList<IConfigurationDescriptor> GetRootConfigurationDescriptors()
        {
            IList<IConfigurationDescriptor> result;
            lock (this)
            {
                result = configurationDescriptors.GetRootDescriptors();
            }
            return result;
        }

        public IDataType GetDataType(string dataTypeId)
        {
            IDataType result;
            lock (this)
            {
                result = dataTypes.GetDescriptor(dataTypeId);
            }
            return result;
        }

        public IList<IDataType> GetDataTypes()
        {
            IList<IDataType> result;
            lock (this)
            {
                result = dataTypes.GetDescriptors();
            }
            return result;
        }

        public IGroupDescriptor GetGroupDescriptor(string groupId)
        {
            IGroupDescriptor result;
            lock (this)
            {
                result = groupDescriptors.GetDescriptor(groupId);
            }
            return result;
        }

        public IList<IGroupDescriptor> GetGroupDescriptors()
        {
            IList<IGroupDescriptor> result;
            lock (this)
            {
                result = groupDescriptors.GetDescriptors();
            }
            return result;
        }

        /// <summary>
        /// Delegates root selection to the group collection, in the same way as for configurations.
        /// </summary>
        public IList<IGroupDescriptor> GetRootGroupDescriptors()
        {
            IList<IGroupDescriptor> result;
            lock (this)
            {
                result = groupDescriptors.GetRootDescriptors();
            }
            return result;
        }

        public IList<IParameterDescriptor> GetParameterDescriptors()
        {
            IList<IParameterDescriptor> result;
            lock (this)
            {
                result = parameterDescriptors.GetDescriptors();
            }
            return result;
        }

        public IParameterDescriptor GetParameterDescriptor(string parameterId)
        {
            IParameterDescriptor result;
            lock (this)
            {
                result = parameterDescriptors.GetDescriptor(parameterId);
            }
            return result;
        }

        public IList<IExtendedAttributeDescriptor> GetAttributeDescriptors()
        {
            IList<IExtendedAttributeDescriptor> result;
            lock (this)
            {
                result = attributeDescriptors.GetDescriptors();
            }
            return result;
        }

        public IExtendedAttributeDescriptor GetAttributeDescriptor(string attributeId)
        {
            IExtendedAttributeDescriptor result;
            lock (this)
            {
                result = attributeDescriptors.GetDescriptor(attributeId);
            }
            return result;
        }

        public IList<IAttributeDescriptor> GetPropertyDescriptors()
        {
            IList<IAttributeDescriptor> result;
            lock (this)
            {
                result = propertyDescriptors.GetDescriptors();
            }
            return result;
        }

        public IAttributeDescriptor GetPropertyDescriptor(string propertyId)
        {
            IAttributeDescriptor result;
            lock (this)
            {
                result = propertyDescriptors.GetDescriptor(propertyId);
            }
            return result;
        }


        /// <summary>
        /// The field is readonly and set once in the constructor, so the value never changes after
        /// construction.
        /// </summary>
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
        /// Read-write with no lock, unlike the other members. Concurrent writers are not ordered
        /// against each other.
        /// </summary>
        public string ModelFileNames
        {
            get { return modelFileNames; }
            set { modelFileNames = value; }
        }

        public void AddPropertyDescriptor(IAttributeDescriptor propertyDescriptor)
        {
            lock (this)
            {
                propertyDescriptors.AddDescriptor(propertyDescriptor);
            }
        }

        public void AddAttributeDescriptor(IExtendedAttributeDescriptor attributeDescriptor)
        {
            lock (this)
            {
                attributeDescriptors.AddDescriptor(attributeDescriptor);
            }
        }

        /// <summary>
        /// Goes to the template collection only; GetAttributeDescriptors does not list it.
        /// </summary>
        public void AddTemplateAttributeDescriptor(IExtendedAttributeDescriptor templateAttributeDescriptor)
        {
            lock (this)
            {
                attributeTemplateDescriptors.AddDescriptor(templateAttributeDescriptor);
            }
        }

        /// <summary>
        /// The cast throws InvalidCastException if the stored template is not an
        /// AttributeDescriptor. A null lookup result passes through the cast as null.
        /// </summary>
        public AttributeDescriptor GetTemplateAttributeDescriptor(string templateAttributeId)
        {
            AttributeDescriptor result;
            lock (this)
            {
                result=(AttributeDescriptor)attributeTemplateDescriptors.GetDescriptor(templateAttributeId);
            }
            return result;
        }

        public void AddParameterDescriptor(IParameterDescriptor parameterDescriptor)
        {
            lock (this)
            {
                parameterDescriptors.AddDescriptor(parameterDescriptor);
            }
        }

        /// <summary>
        /// Stored apart from the regular parameters, so GetParameterDescriptor does not find it.
        /// </summary>
        public void AddTemplateParameterDescriptor(IParameterDescriptor templateParameterDescriptor)
        {
            lock (this)
            {
                parameterTemplateDescriptors.AddDescriptor(templateParameterDescriptor);
            }
        }

        /// <summary>
        /// Casts to ParameterDescriptor, so a template of any other IParameterDescriptor
        /// implementation makes this throw. A null result stays null.
        /// </summary>
        public ParameterDescriptor GetTemplateParameterDescriptor(string templateParameterId)
        {
            ParameterDescriptor result;
            lock (this)
            {
                result=(ParameterDescriptor)parameterTemplateDescriptors.GetDescriptor(templateParameterId);
            }
            return result;
        }

        /// <summary>
        /// Regular configurations only; templates go through AddTemplateConfigurationDescriptor.
        /// </summary>
        public void AddConfigurationDescriptor(IConfigurationDescriptor configurationDescriptor)
        {
            lock (this)
            {
                 configurationDescriptors.AddDescriptor(configurationDescriptor);
            }
        }
        
        /// <summary>
        /// The cast requires the stored template to be a ConfigurationDescriptor; null passes
        /// through unchanged.
        /// </summary>
        public ConfigurationDescriptor GetTemplateConfigurationDescriptor(string templateConfigurationId)
        {
            ConfigurationDescriptor result;
            lock (this)
            {
                result = (ConfigurationDescriptor)configurationTemplateDescriptors.GetDescriptor(templateConfigurationId);
            }
            return result;
        }

        public void AddTemplateConfigurationDescriptor(IConfigurationDescriptor configurationTemplateDescriptor)
        {
            lock (this)
            {
                configurationTemplateDescriptors.AddDescriptor(configurationTemplateDescriptor);
            }
        }

        /// <summary>
        /// Adds to the regular groups that GetGroupDescriptor and GetRootGroupDescriptors search.
        /// </summary>
        public void AddGroupDescriptor(IGroupDescriptor groupDescriptor)
        {
            lock (this)
            {
                groupDescriptors.AddDescriptor(groupDescriptor);
            }
        }

        /// <summary>
        /// Takes the concrete FileDescriptor, while GetFileDescriptors exposes the entries as
        /// IFileDescriptor.
        /// </summary>
        public void AddFileDescriptor(FileDescriptor fileDescriptor)
        {
            lock (this)
            {
                fileDescriptors.Add(fileDescriptor);
            }
        }

        /// <summary>
        /// Returns the internal collection, not a copy. Callers see later additions and can change
        /// it, and the lock guards only reading the reference.
        /// </summary>
        public IList<IFileDescriptor> GetFileDescriptors()
        {
            IList<IFileDescriptor> result;
            lock (this)
            {
                result = fileDescriptors;
            }
            return result;
        }
        
        /// <summary>
        /// Casts to GroupDescriptor, so a template added as another IGroupDescriptor implementation
        /// makes this throw. A null result stays null.
        /// </summary>
        public GroupDescriptor GetTemplateGroupDescriptor(string templateGroupId)
        {
            GroupDescriptor result;
            lock (this)
            {
                result=(GroupDescriptor)groupTemplateDescriptors.GetDescriptor(templateGroupId);
            }
            return result;
        }

        /// <summary>
        /// Templates are kept out of groupDescriptors, so they never appear among regular or root
        /// groups.
        /// </summary>
        public void AddTemplateGroupDescriptor(IGroupDescriptor groupTemplateDescriptor)
        {
            lock (this)
            {
                groupTemplateDescriptors.AddDescriptor(groupTemplateDescriptor);
            }
        }

        public void AddDataType(IDataType dataType)
        {
            lock (this)
            {
                dataTypes.AddDescriptor(dataType);
            }
        }

        /// <summary>
        /// Reads a readonly field without the lock, because the value cannot change after
        /// construction.
        /// </summary>
        public bool DescriptorReleaseEnabled()
        {
            return descriptorReleaseEnabled;
        }
    }
}
