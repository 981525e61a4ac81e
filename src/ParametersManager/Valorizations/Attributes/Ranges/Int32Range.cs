/*
 * A NumericRange over Int32 that turns checked values into int when it can, and steps to the
 * neighbouring integer by adding or subtracting one.
 */
using System;
using System.Globalization;

namespace ParametersManager.Valorizations.Attributes.Ranges
{
    internal sealed class Int32Range : NumericRange
    {
        public Int32Range() : base(Int32.MinValue, Int32.MaxValue)
        {
        }

        public Int32Range(IComparable min, IComparable max) : base(min, max)
        {
        }

        /// <summary>
        /// Strings are parsed with NumberStyles.Any and the invariant culture, so "1,000" gives
        /// 1000 and "3.0" gives 3, while "3.5" fails. Other values go through Convert.ToInt32,
        /// which rounds half to even (2.5 gives 2). Any failure returns the input unchanged.
        /// </summary>
        protected override object ConvertToRangeType(object valueToCheck)
        {
            object result;

            var sValue = valueToCheck as string;
            if (sValue != null)
            {
                int intValue = 0;
                if (Int32.TryParse(sValue, NumberStyles.Any, CultureInfo.InvariantCulture, out intValue))
                {
                    result = intValue;
                }
                else
                {
                    result = valueToCheck;
                }
            }
            else
            {
                try
                {
                    result = Convert.ToInt32(valueToCheck);
                }
                catch
                {
                    result = valueToCheck;
                }
            }

            return result;
        }

        /// <summary>
        /// The parameters arrive as max then min, and the constructor receives them as min then
        /// max.
        /// </summary>
        protected override NumericRange CreateNumericRange(IComparable max, IComparable min)
        {
            return new Int32Range(min, max);
        }

        /// <summary>
        /// The unboxing cast only succeeds for a boxed int. Any other type, such as a long, throws,
        /// and 0 is returned instead.
        /// </summary>
        protected override IComparable GetPreviousValue(object value)
        {
            int result;
            try
            {
                result = (int)value - 1;
            }
            catch
            {
                result = 0;
            }
            return result;
        }

        protected override IComparable GetNextValue(object value)
        {
            int result;
            try
            {
                result = (int)value + 1;
            }
            catch
            {
                result = 0;
            }
            return result;
        }
    }
}
