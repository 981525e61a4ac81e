using ParametersManager.Descriptors.Attributes;
using ParametersManager.Valorizations.Parameters;

namespace ParametersManager.Descriptors.Parameters
{
    //Interface of a parameter descriptor
    public interface IParameterDescriptor : IAttributeSetDescriptor, IPersistent
    {
        //Template of the parameter
        IParameterDescriptor GetTemplate();

        //Parameter instance that holds the static attributes
        IParameter OwnerOfStaticAttributes { get; set; }
    }
}
