using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Valorizations.Attributes
{
    //Interface of a valorized attribute
    public interface IAttribute : IElement
    {
        //Data type of the attribute
        IDataType DataType { get; }

        //Range of the values (null when range checks are off)
        IRange Range { get; }

        //True if the attribute is constant
        bool IsConstant();

        //Get the properties of the attribute
        IList<IAttribute> GetProperties();

        //Get a property knowing its identifier
        IAttribute GetProperty(string propertyId);

        //Raised when the value of the attribute changes
        event IAttributeValueChangedHandler ValueChanged;

        //Value as a boolean
        bool AsBoolean();

        //Value as bytes
        byte[] AsBytes();

        //Value as a string
        string AsString();

        //Value as displayed
        string AsDisplayedValue();

        //Value as an hexadecimal string
        string AsHexString();

        //Value as an object
        object AsObject();

        //Change the value; false if refused
        bool ChangeFrom(object sender, object value);

        //Change the value from a string; false if refused
        bool ChangeFromString(object sender, string value);

        //Change the value from an hexadecimal string; false if refused
        bool ChangeFromHexString(object sender, string value);

        //Change the value from a displayed string; false if refused
        bool ChangeFromDisplayedString(object sender, string displayedValue);
    }
}
