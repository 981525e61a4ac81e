using System.Collections.Generic;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Valorizations.Attributes.Ranges
{
    //Interface of the range of an attribute: allowed and forbidden values
    public interface IRange
    {
        //Allowed parts of the range
        IList<IValueRange> AllowedValues { get; }

        //Forbidden parts of the range
        IList<IValueRange> ForbiddenValues { get; }

        //True while the range is the default range of the data type
        bool IsDefaultRange { get; }

        //True if the value is allowed and not forbidden
        bool IsInRange(object valueToCheck);

        //Replace the range by the one described by the text
        void UpdateRange(IDataType dataType, string newRange);

        //Remove every allowed and forbidden part
        void Clear();

        //Allow a value (and remove it from the forbidden values)
        void AddAllowedValue(object allowedValue);

        //Forbid a value (and remove it from the allowed values)
        void AddForbiddenValue(object forbiddenValue);

        //Add an allowed part
        void AddAllowedRange(IValueRange range);

        //Add a forbidden part
        void AddForbiddenRange(IValueRange range);
    }
}
