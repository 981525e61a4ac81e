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
    //Interface of a model descriptor
    public interface IModelDescriptor : IIdentifiable, IPersistent
    {
        //Model files merged into this descriptor
        string ModelFileNames { get; set; }

        //True if the descriptor can be released once valorized
        bool DescriptorReleaseEnabled();

        //Data type knowing its identifier
        IDataType GetDataType(string dataTypeId);

        //All the data types
        IList<IDataType> GetDataTypes();

        //Configuration descriptor knowing its identifier
        IConfigurationDescriptor GetConfigurationDescriptor(string configurationId);

        //All the configuration descriptors
        IList<IConfigurationDescriptor> GetConfigurationDescriptors();

        //The root configuration descriptors
        IList<IConfigurationDescriptor> GetRootConfigurationDescriptors();

        //Group descriptor knowing its identifier
        IGroupDescriptor GetGroupDescriptor(string groupId);

        //All the group descriptors
        IList<IGroupDescriptor> GetGroupDescriptors();

        //The root group descriptors
        IList<IGroupDescriptor> GetRootGroupDescriptors();

        //Parameter descriptor knowing its identifier
        IParameterDescriptor GetParameterDescriptor(string parameterId);

        //All the parameter descriptors
        IList<IParameterDescriptor> GetParameterDescriptors();

        //Attribute descriptor knowing its identifier
        IExtendedAttributeDescriptor GetAttributeDescriptor(string attributeId);

        //All the attribute descriptors
        IList<IExtendedAttributeDescriptor> GetAttributeDescriptors();

        //Property descriptor knowing its identifier
        IAttributeDescriptor GetPropertyDescriptor(string propertyId);

        //All the property descriptors
        IList<IAttributeDescriptor> GetPropertyDescriptors();

        //All the file descriptors
        IList<IFileDescriptor> GetFileDescriptors();
    }
}
