/*
 * Stores an unsigned 32-bit value and exposes it as decimal text, lowercase hex, raw bytes or a
 * boxed object. Object, decimal-text and hex writes each convert their input, run the optional
 * range check and then funnel into ChangeValue. ChangeValue writes through the locked
 * InternalValue and notifies only when the value really changes. Increment and Decrement convert
 * the step, clamp the result to the uint limits and hand it to the base ChangeFrom.
 */
namespace ParametersManager.Valorizations.Attributes
{
    using System;
    using System.Globalization;
    using ParametersManager.Descriptors.DataTypes;

    public class UInt32AttributeConstants
    {
        /// <summary>
        /// Lowercase hex with no padding or prefix: 255 gives "ff" and UInt32.MaxValue gives
        /// "ffffffff".
        /// </summary>
        public const string StringHexadecimalFormat = "{0:x}";
    }

    /// <summary>
    /// Unsigned 32-bit counterpart of the Int16 attribute, with the same locking, notification and
    /// clamping rules.
    /// </summary>
    public sealed class UInt32Attribute : Attribute, IIncrementable
    {
        /// <summary>
        /// Backing field; AddStep reads it directly, without taking the lock used by InternalValue.
        /// </summary>
        private uint internalValue;

        public UInt32Attribute(
            IDataType type, string myId, bool asConstant, string initialValue)
                : base(type, myId, asConstant, initialValue)
        {
            // Assumes ParseStringValue returns a boxed uint; any other boxed type makes this cast
            // throw.
            this.internalValue = (uint)type.ParseStringValue(initialValue);
        }

        public uint Value
        {
            get { return this.InternalValue; }
            // The setter skips the range check and reports no result; it only notifies when the
            // value differs.
            set { this.ChangeValue(null, value); }
        }

        private uint InternalValue
        {
            get
            {
                uint retVal;
                // Locks on the instance itself, so any outside code locking the same object
                // contends with these reads and writes.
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

        /// <summary>
        /// Read and write take the lock separately, so two concurrent callers can both pass the
        /// comparison and both notify.
        /// </summary>
        private void ChangeValue(object sender, uint newValue)
        {
            if (this.InternalValue != newValue)
            {
                this.InternalValue = newValue;
                this.NotifyValueChanged(sender);
            }
        }

        public override string AsHexString()
        {
            return String.Format(CultureInfo.InvariantCulture, UInt32AttributeConstants.StringHexadecimalFormat, this.InternalValue);
        }

        public override string AsString()
        {
            return this.InternalValue.ToString(CultureInfo.InvariantCulture);
        }

        public override byte[] AsBytes()
        {
            // Always four bytes, ordered by the machine's endianness.
            return BitConverter.GetBytes(this.InternalValue);
        }

        protected override bool From(object sender, object value)
        {
            bool retVal = true;

            try
            {
                // Goes through UInt64, so values above UInt32.MaxValue wrap in the unchecked cast,
                // while negative inputs throw and return false.
                uint valueToSet = (uint)Convert.ToUInt64(value, CultureInfo.InvariantCulture);

                // A missing Range skips the check even when RangeCheckRequired is set.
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
                // Any conversion failure leaves the stored value unchanged and reports false.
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
            // TryParse uses the current culture.
            uint convertedValue;
            // Negative or oversized text fails to parse and returns false.
            bool retVal = UInt32.TryParse(value, out convertedValue);

            if (retVal && this.RangeCheckRequired && this.Range != null)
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
                // Base-16 parsing: "ffffffff" gives 4294967295, while non-hex text or more than
                // eight digits throws and returns false.
                uint valueToSet = Convert.ToUInt32(value, 16);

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
            // Boxed as uint, so callers must unbox it as uint and not as int.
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

        /// <summary>
        /// Clamps at 0 and UInt32.MaxValue: value 5 decremented by 10 gives 0, not a wrap.
        /// </summary>
        private bool AddStep(object sender, object step, bool add)
        {
            bool isChangeable = true;

            uint valueToSum = 0;
            try
            {
                // Conversion uses the current culture for strings; a negative step such as -1, or
                // one above UInt32.MaxValue, throws and makes the step fail.
                valueToSum = Convert.ToUInt32(step);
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
                        // The sum is taken in long, so it cannot overflow before clamping.
                        newValue = (uint)Math.Min((long)this.internalValue + valueToSum, UInt32.MaxValue);
                    }
                    else
                    {
                        // Subtraction is done in long, so it may go below zero before Math.Max
                        // lifts it to 0, e.g. 5 - 10 = -5 becomes 0.
                        newValue = (uint)Math.Max((long)this.internalValue - valueToSum, UInt32.MinValue);
                    }
                }
                catch (Exception)
                {
                    isChangeable = false;
                }
            }

            if (isChangeable)
            {
                // The clamped value is boxed as uint, and whatever the base ChangeFrom returns
                // becomes the result of Increment or Decrement.
                isChangeable = this.ChangeFrom(sender, newValue);
            }

            return isChangeable;
        }
    }
}
