using System.Xml;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Descriptors.DataTypes
{
    //Interface of a data type of the parameters manager
    public interface IDataType : IIdentifiable
    {
        //Default value of the type
        string GetDefaultValue();

        //Reads the type-specific content of its XML element
        void Initialize(XmlElement dataTypeElement);

        //True if a value of the target type can be used as a value of this type
        bool SupportsType(IDataType targetType);

        //Range of the type, as text
        string GetRange();

        //Builds a range of values between two bounds
        NumericRange CreateValueRange(object minValue, object maxValue);

        //Default range of the type (null if none)
        Range GetDefaultRange();

        //True if the text is a valid value of the type
        bool CanParse(string value);

        //Parses a value of the type from a text
        object ParseStringValue(string valueToParse);
    }
}
