using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Descriptors.RemoteAccess;

namespace ParametersManager.Descriptors.Attributes
{
    //Interface of a set of attribute descriptors with their own defaults and ranges
    public interface IAttributeSetDescriptor : IIdentifiable
    {
        //Descriptors of the attributes with their data types
        IDictionary<IExtendedAttributeDescriptor, IDataType> GetAttributeDescriptors();

        //Descriptor of an attribute knowing its identifier
        IExtendedAttributeDescriptor GetAttributeDescriptor(string attributeId);

        //Data type of an attribute
        IDataType GetAttributeDataType(string attributeId);

        //Default value of an attribute
        string GetAttributeDefaultValue(string attributeId);

        //Range of an attribute
        string GetAttributeRange(string attributeId);

        //External link of an attribute
        ExternalLinkData GetAttributeExternalLinkData(string attributeId);

        //Default value of a property of an attribute
        string GetPropertyDefaultValue(string attributeId, string propertyId);

        //Range of a property of an attribute
        string GetPropertyRange(string attributeId, string propertyId);

        //Links to attributes (local id, path)
        IDictionary<string, string> GetLinksToAttribute();
    }
}
