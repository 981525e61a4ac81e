/*
 * Enum attribute holding int values. Any input is converted through Int64 with the invariant
 * culture before being narrowed to int, so numeric strings and wider integer types are accepted.
 */
namespace ParametersManager.Valorizations.Attributes.Enum
{
    using ParametersManager.Descriptors.DataTypes;
    using System;
    using System.Globalization;

    public sealed class Int32EnumAttribute : EnumAttribute<int>
    {
        public Int32EnumAttribute(
            IDataType myDataType, string myId, bool asConstant, string myInitialValue)
            : base(myDataType, myId, asConstant, myInitialValue)
        {
        }

        protected override int ConvertFromObject(object value)
        {
            return (int)Convert.ToInt64(value, CultureInfo.InvariantCulture);
        }
    }
}
