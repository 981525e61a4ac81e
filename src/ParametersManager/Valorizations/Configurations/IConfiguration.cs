using System.Collections.Generic;
using ParametersManager.Descriptors;
using ParametersManager.Descriptors.Configurations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Valorizations.Configurations
{
    //Interface of a valorized configuration
    public interface IConfiguration : IElement, IPersistent
    {
        //Get all the attributes of the configuration
        Dictionary<string, IExtendedAttribute> GetAttributes();

        //Get an attribute knowing its identifier
        IExtendedAttribute GetAttribute(string attributeId);

        //Get all the parameters of the configuration
        IList<IParameter> GetParameters();

        //Get a parameter knowing its identifier
        IParameter GetParameter(string parameterId);

        //Get the sub configurations
        IList<IConfiguration> GetSubConfigurations();

        //Get a sub configuration knowing its identifier
        IConfiguration GetSubConfiguration(string configurationId);

        //Get the descriptor of the configuration
        IConfigurationDescriptor GetDescriptor();

        //True if the configuration is not a sub configuration
        bool IsRoot { get; }

        //Parameter attributes that are saved
        string[] PersistentParameterAttributes { get; }
    }
}
