using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizators;

namespace ParametersManager.Descriptors.Properties
{
    //Interface of an attribute (or property) descriptor
    public interface IAttributeDescriptor : IIdentifiable
    {
        //Data type of the attribute
        IDataType GetDataType();

        //Default value of the attribute
        string GetValue();

        //Range of the attribute
        string GetRange();

        //True if the attribute is shared by all the instances of a parameter
        bool IsStaticAttribute();

        //True if the value has to be checked against the range
        bool RangeCheckRequired();

        //True if the attribute is not loaded
        bool NotLoadedAttribute();

        //Valorizator at the root of the valorization of the attribute
        IValorizator GetRootValorizator();
    }
}
