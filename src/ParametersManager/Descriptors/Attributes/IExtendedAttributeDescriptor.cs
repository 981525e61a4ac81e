using System.Collections.Generic;
using ParametersManager.Descriptors.Properties;

namespace ParametersManager.Descriptors.Attributes
{
    //Interface of an attribute descriptor with a template and properties
    public interface IExtendedAttributeDescriptor : IAttributeDescriptor
    {
        //Template of the attribute
        IExtendedAttributeDescriptor GetTemplate();

        //Descriptors of the properties of the attribute
        IList<IAttributeDescriptor> GetPropertyDescriptors();

        //Descriptor of a property knowing its identifier
        IAttributeDescriptor GetPropertyDescriptor(string propertyId);

        //Default value of a property
        string GetPropertyDefaultValue(string propertyId);

        //Range of a property
        string GetPropertyRange(string propertyId);
    }
}
