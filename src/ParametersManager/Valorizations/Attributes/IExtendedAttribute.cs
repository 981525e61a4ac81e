using ParametersManager.Descriptors.Properties;

namespace ParametersManager.Valorizations.Attributes
{
    //Interface of an attribute owned by the parameters manager
    public interface IExtendedAttribute : IAttribute
    {
        //Descriptor of the attribute
        IAttributeDescriptor GetDescriptor();

        //Release the links of the attribute
        void Release();
    }
}
