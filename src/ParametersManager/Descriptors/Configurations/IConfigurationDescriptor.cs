using System.Collections.Generic;
using ParametersManager.Descriptors.Attributes;
using ParametersManager.Descriptors.Parameters;
using ParametersManager.Descriptors.RemoteAccess;

namespace ParametersManager.Descriptors.Configurations
{
    //Interface of a configuration descriptor
    public interface IConfigurationDescriptor : IAttributeSetDescriptor, IPersistent
    {
        //True if the configuration is not a sub configuration
        bool IsRoot { get; set; }

        //Template of the configuration
        IConfigurationDescriptor GetTemplate();

        //Descriptors of the sub configurations
        IList<IConfigurationDescriptor> GetSubConfigurationDescriptors();

        //Descriptor of a sub configuration knowing its identifier
        IConfigurationDescriptor GetSubConfigurationDescriptor(string configurationDescriptorId);

        //Descriptors of the parameters
        IList<IParameterDescriptor> GetParameterDescriptors();

        //Descriptor of a parameter knowing its identifier
        IParameterDescriptor GetParameterDescriptor(string parameterId);

        //Default value of an attribute of a parameter
        string GetParameterAttributeDefaultValue(string parameterId, string attributeId);

        //Range of an attribute of a parameter
        string GetParameterAttributeRange(string parameterId, string attributeId);

        //External link of an attribute of a parameter
        ExternalLinkData GetParameterAttributeExternalLinkData(string parameterId, string attributeId);

        //Links to attributes of the parameters (parameter id, local id, path)
        IDictionary<string, IDictionary<string, string>> GetParameterLinksToAttribute();

        //Parameter attributes that are saved
        string[] GetPersistentParameterAttributes();
    }
}
