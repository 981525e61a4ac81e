/*
 * Holds one UInt16 value that can be set from objects, decimal text and hex text. Each path checks
 * Range only when RangeCheckRequired is set and a range exists, and then goes through ChangeValue,
 * which writes the value and notifies only when it actually differs. Reads and writes of the
 * stored value take a lock on the instance. Increment and Decrement clamp to the range 0 to 65535
 * and pass the result to ChangeFrom.
 */
using System;
using System.Linq;
using System.Text;
using System.Globalization;

using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Valorizations.Attributes
{
    public class UInt16AttributeConstants
    {
        /// <summary>
        /// Lowercase hex with no padding or prefix: 255 gives "ff" and 4096 gives "1000".
        /// </summary>
        public const String StringHexadecimalFormat = "{0:x}";
    }

    public sealed class UInt16Attribute : Attribute, IIncrementable
    {
        #region private data
        UInt16 internalValue;
        #endregion

        public UInt16Attribute(IDataType type, String myId, Boolean asConstant, String initialValue)
            : base(type, myId, asConstant, initialValue)
        {
            // The parsed object is unboxed straight to UInt16, so the data type must return a
            // boxed UInt16, or the constructor throws InvalidCastException. The field is set
            // directly here, with no range check and no notification.
            internalValue = (UInt16)(type.ParseStringValue(initialValue));
        }

        public UInt16 Value
        {
            get
            {
                return InternalValue;
            }

            set
            {
                // Setting through Value uses a null sender and skips any range check.
                ChangeValue(null, value);
            }
        }

        private UInt16 InternalValue
        {
            get
            {
                UInt16 awnser;

                lock (this)
                {
                    awnser = internalValue;
                }

                return awnser;
            }

            set
            {
                lock (this)
                {
                    internalValue = value;
                }
            }
        }

        private void ChangeValue(object sender, UInt16 newValue)
        {
            // Assigning the current value again changes nothing and raises no notification.
            if (InternalValue != newValue)
            {
                InternalValue = newValue;
                NotifyValueChanged(sender);
            }
        }

        public override String AsHexString()
        {
            return String.Format(CultureInfo.InvariantCulture, UInt16AttributeConstants.StringHexadecimalFormat, InternalValue);
        }

        // Convert the Unit16Attribute to a String
        public override String AsString()
        {
            return InternalValue.ToString(CultureInfo.InvariantCulture);
        }

        public override Byte[] AsBytes()
        {
            // Produces two bytes in the machine's byte order, so on a little-endian machine 0x1234
            // gives 0x34 then 0x12.
            return BitConverter.GetBytes(InternalValue);
        }

        protected override bool From(object sender, object value)
        {
            Boolean awnser = true;
            try
            {
                // Input outside the UInt16 range, including negative input, throws and returns
                // false.
                UInt16 newValue = Convert.ToUInt16(value, CultureInfo.InvariantCulture);

                // Check the range if applicable
                if ((RangeCheckRequired) && (Range != null))
                {
                    // When the range rejects the value, the stored value stays as it was and false
                    // is returned.
                    awnser = Range.IsInRange(newValue);
                }

                // Update the value if everything was correct
                if (awnser)
                {
                    ChangeValue(sender, newValue);
                    awnser = true;
                }
            }
            catch
            {
                awnser = false;
            }

            return awnser;
        }

        // Convert from string
        protected override Boolean FromString(object sender, String value)
        {
            return ChangeValueFromString(sender, value);
        }

        private Boolean ChangeValueFromString(Object sender, String value)
        {
            UInt16 theValue;
            // TryParse without a provider uses the current culture and decimal digits only, so
            // "1F" or "0x1F" returns false without throwing.
            Boolean awnser = UInt16.TryParse(value, out theValue);

            // Check the range if applicable
            if ((awnser) && (RangeCheckRequired) && (Range != null))
            {
                awnser = Range.IsInRange(theValue);
            }

            if (awnser)
            {
                ChangeValue(sender, theValue);
                awnser = true;
            }

            return awnser;
        }

        // Convert from an UIntHexString
        protected override Boolean FromHexString(Object sender, String value)
        {
            Boolean awnser = true;
            try
            {
                // Base 16 accepts an optional "0x" prefix, so "FF" gives 255 and "0x1F" gives 31.
                // "10000" overflows and is caught, so it returns false.
                UInt16 newValue = Convert.ToUInt16(value, 16);

                // Check the range if applicable
                if ((RangeCheckRequired) && (Range != null))
                {
                    awnser = Range.IsInRange(newValue);
                }

                // Update the value if everything was correct
                if (awnser)
                {
                    ChangeValue(sender, newValue);
                    awnser = true;
                }
            }
            catch
            {
                awnser = false;
            }
            return awnser;
        }

        // Convert from UInt16 Attribute to Object
        public override Object AsObject()
        {
            return InternalValue;
        }

        public Boolean Increment(object sender, object step)
        {
            return this.AddStep(sender, step, true);
        }

        public Boolean Decrement(object sender, object step)
        {
            return this.AddStep(sender, step, false);
        }

        private Boolean AddStep(object sender, object step, Boolean add)
        {
            Boolean awnser = true;
            UInt16 realStep = 0;
            try
            {
                // A negative, fractional-free invalid or non-numeric step makes this conversion
                // fail, and then nothing changes.
                realStep = Convert.ToUInt16(step);
            }
            catch (Exception)
            {
                awnser = false;
            }

            Object newObject = null;
            if (awnser)
            {
                try
                {
                    if (add)
                    {
                        // The sum is computed as int, so it cannot wrap: 65530 plus 10 gives
                        // 65540, which is clamped to 65535.
                        newObject = (UInt16)(Math.Min(internalValue + realStep, UInt16.MaxValue));
                    }
                    else
                    {
                        // The difference 3 minus 5 gives -2 as an int, which is clamped to 0.
                        newObject = (UInt16)(Math.Max(internalValue - realStep, 0));
                    }
                }
                catch (Exception)
                {
                    awnser = false;
                }
            }
            if (awnser)
            {
                // The success reported to the caller is whatever ChangeFrom returns for the
                // clamped value.
                awnser = this.ChangeFrom(sender, newObject);
            }

            return awnser;
        }
    }
}
