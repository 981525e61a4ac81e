/*
 * Enum attribute whose values are Int16. ConvertFromObject first goes through Convert.ToInt32 with
 * the invariant culture, so text such as "12" and other numeric types are accepted before the
 * result is narrowed to Int16.
 */
using System;
using System.Globalization;

using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Valorizations.Attributes.Enum
{
    public sealed class Int16EnumAttribute : EnumAttribute<Int16>
    {
        public Int16EnumAttribute(IDataType myDataType, String myId, Boolean asConstant, string myInitialValue) 
            : base(myDataType, myId, asConstant, myInitialValue)
        {
        }

        protected override Int16 ConvertFromObject(object value)
        {
            return (Int16)Convert.ToInt32(value, CultureInfo.InvariantCulture);
        }
    }
}
