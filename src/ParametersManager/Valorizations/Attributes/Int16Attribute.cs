/*
 * Holds a 16-bit signed parameter value and sets it from objects, decimal strings, hex strings or
 * step increments. Each setter converts the input, checks it against Range when range checking
 * applies and passes it to ChangeValue. ChangeValue stores the value and raises the change
 * notification only when it differs from the current one. Reads and writes of the stored value
 * lock on the attribute itself, and conversion failures come back as false rather than as
 * exceptions.
 */
namespace ParametersManager.Valorizations.Attributes
{
    using System;
    using System.Globalization;
    using ParametersManager.Descriptors.DataTypes;

    public sealed class Int16Attribute : Attribute, IIncrementable
    {
        private short internalValue;

        public Int16Attribute(
            IDataType type, string myId, bool asConstant, string initialValue)
                : base(type, myId, asConstant, initialValue)
        {
            // ParseStringValue must return a boxed short, since unboxing to short fails on any
            // other boxed type.
            this.internalValue = (short)type.ParseStringValue(initialValue);
        }

        public short Value
        {
            get { return this.InternalValue; }
            // Setting through Value passes a null sender to the change notification.
            set { this.ChangeValue(null, value); }
        }

        private short InternalValue
        {
            get
            {
                short retVal;
                lock (this)
                {
                    retVal = this.internalValue;
                }

                return retVal;
            }

            set
            {
                lock (this)
                {
                    this.internalValue = value;
                }
            }
        }

        private void ChangeValue(object sender, short newValue)
        {
            // An unchanged value is neither written nor notified, so setting the same number twice
            // raises only one notification.
            if (this.InternalValue != newValue)
            {
                this.InternalValue = newValue;
                this.NotifyValueChanged(sender);
            }
        }

        public override string AsHexString()
        {
            // A negative value prints in two's complement, so -1 gives "ffff", which FromHexString
            // reads back as -1.
            return String.Format(CultureInfo.InvariantCulture, "{0:x}", this.InternalValue);
        }

        public override string AsString()
        {
            return this.InternalValue.ToString(CultureInfo.InvariantCulture);
        }

        public override byte[] AsBytes()
        {
            // Gives two bytes in the byte order of the running machine.
            return BitConverter.GetBytes(this.InternalValue);
        }

        protected override bool From(object sender, object value)
        {
            bool retVal = true;

            try
            {
                // Goes through Int32 first, so a value like 70000 converts, then the checked cast
                // to short throws and the write fails.
                short valueToSet = checked((short)Convert.ToInt32(value, CultureInfo.InvariantCulture));

                if (this.RangeCheckRequired && (this.Range != null))
                {
                    // Check the value validity.
                    retVal = this.Range.IsInRange(valueToSet);
                }

                if (retVal == true)
                {
                    this.ChangeValue(sender, valueToSet);
                    retVal = true;
                }
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        protected override bool FromString(object sender, string value)
        {
            return this.ChangeValueFromString(sender, value);
        }

        private bool ChangeValueFromString(object sender, string value)
        {
            short convertedValue;
            // TryParse uses the current culture, and a number outside -32768..32767, such as
            // "70000", fails here without throwing.
            bool retVal = Int16.TryParse(value, out convertedValue);

            if (retVal && this.RangeCheckRequired && (this.Range != null))
            {
                retVal = this.Range.IsInRange(convertedValue);
            }

            if (retVal)
            {
                this.ChangeValue(sender, convertedValue);
                retVal = true;
            }

            return retVal;
        }

        protected override bool FromHexString(object sender, string value)
        {
            bool retVal = true;

            try
            {
                // Base 16 accepts an optional "0x" prefix and reads four digits as two's
                // complement, so "ffff" becomes -1, while "10000" overflows and ends in the catch.
                short valueToSet = Convert.ToInt16(value, 16);

                if (this.RangeCheckRequired && (this.Range != null))
                {
                    // Check the value validity.
                    retVal = this.Range.IsInRange(valueToSet);
                }

                if (retVal == true)
                {
                    this.ChangeValue(sender, valueToSet);
                    retVal = true;
                }
            }
            catch
            {
                retVal = false;
            }

            return retVal;
        }

        public override object AsObject()
        {
            return this.InternalValue;
        }

        public bool Increment(object sender, object step)
        {
            return this.AddStep(sender, step, true);
        }

        public bool Decrement(object sender, object step)
        {
            return this.AddStep(sender, step, false);
        }

        private bool AddStep(object sender, object step, bool add)
        {
            bool isChangeable = true;

            short valueToSum = 0;
            try
            {
                // A null step converts to 0, and strings convert with the current culture. A step
                // outside the short range ends the change with false.
                valueToSum = Convert.ToInt16(step);
            }
            catch (Exception)
            {
                isChangeable = false;
            }

            object newValue = null;

            if (isChangeable)
            {
                try
                {
                    if (add)
                    {
                        // The sum is computed as int and capped at Int16.MaxValue, so 32760 plus a
                        // step of 10 gives 32767 instead of overflowing.
                        newValue = (short)Math.Min(this.internalValue + valueToSum, Int16.MaxValue);
                    }
                    else
                    {
                        // The difference is likewise floored at Int16.MinValue, so -32760 minus 10
                        // gives -32768.
                        newValue = (short)Math.Max(this.internalValue - valueToSum, Int16.MinValue);
                    }
                }
                catch (Exception)
                {
                    isChangeable = false;
                }
            }

            if (isChangeable)
            {
                // The stepped value goes through the base ChangeFrom rather than straight to
                // ChangeValue.
                isChangeable = this.ChangeFrom(sender, newValue);
            }

            return isChangeable;
        }
    }
}
