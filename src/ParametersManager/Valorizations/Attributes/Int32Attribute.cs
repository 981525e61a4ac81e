/*
 * Holds an Int32 value for an attribute of a given data type. Every read and write of the value
 * takes a lock on the instance. A change raises a notification only when the new value differs
 * from the current one. The value can be set from an object, a decimal string or a hex string;
 * each of these paths parses the input, applies the Range when RangeCheckRequired is set and a
 * Range exists, and returns false rather than throwing. Increment and Decrement clamp the result
 * at the Int32 bounds and pass it to the base ChangeFrom.
 */
using System.Globalization;
using IntTargetType = System.Int32;

namespace ParametersManager.Valorizations.Attributes
{
    public sealed class Int32Attribute : Attribute, IIncrementable
    {
        private IntTargetType internalValue;

        public Int32Attribute(Descriptors.DataTypes.IDataType type, string myId, bool asConstant, string initialValue)
            : base( type, myId, asConstant, initialValue )
        {
            // The data type parses initialValue, and the unboxing cast throws InvalidCastException
            // unless the result is a boxed Int32.
            internalValue = (IntTargetType)type.ParseStringValue( initialValue );
        }

        public IntTargetType Value
        {
            get
            {
                return InternalValue;
            }

            set
            {
                // The setter does no range check and notifies with a null sender.
                ChangeValue( null, value );
            }
        }

        private IntTargetType InternalValue
        {
            get
            {
                lock (this)
                {
                    return internalValue;
                }
            }

            set
            {
                lock (this)
                {
                    internalValue = value;
                }
            }
        }

        /// <summary>
        /// An equal value is ignored, so assigning 5 over 5 raises no notification.
        /// </summary>
        private void ChangeValue(object sender, IntTargetType newValue)
        {
            if (InternalValue != newValue)
            {
                InternalValue = newValue;
                NotifyValueChanged( sender );
            }
        }

        /// <summary>
        /// Writes lowercase hex without padding: 255 gives "ff", and a negative value shows its
        /// two's complement, so -1 gives "ffffffff".
        /// </summary>
        public override string AsHexString()
        {
            return string.Format( CultureInfo.InvariantCulture,
                                  Int32AttributeConstants.StringHexadecimalFormat,
                                  InternalValue );
        }

        public override string AsString()
        {
            return InternalValue.ToString( CultureInfo.InvariantCulture );
        }

        /// <summary>
        /// The byte order is the machine's, as BitConverter uses it.
        /// </summary>
        public override byte[] AsBytes()
        {
            return System.BitConverter.GetBytes( InternalValue );
        }

        /// <summary>
        /// The value goes through Int64, so any IConvertible is accepted, including strings; a
        /// double 2.5 rounds to 2. A failed conversion, an overflow or a value out of range returns
        /// false and leaves the value unchanged.
        /// </summary>
        protected override bool From(object sender, object value)
        {
            var operationSucceeded = true;

            try
            {
                // The checked cast to Int32 throws for a value that fits Int64 but not Int32,
                // e.g. 4294967297, so the operation fails before the range check.
                var intValue = checked( ( IntTargetType )System.Convert.ToInt64( value, CultureInfo.InvariantCulture ) );
                if ( RangeCheckRequired && Range != null )
                {
                    operationSucceeded = Range.IsInRange( intValue );
                }

                if ( operationSucceeded )
                {
                    ChangeValue( sender, intValue );
                    operationSucceeded = true;
                }
            }
            catch(System.Exception)
            {
                operationSucceeded = false;
            }

            return operationSucceeded;
        }

        protected override bool FromString( object sender, string value )
        {
            return ChangeValueFromString( sender, value );
        }

        private bool ChangeValueFromString( object sender, string value )
        {
            // Accepts an optional sign and surrounding whitespace, and parses with the current
            // culture; text that is not an integer or that overflows just returns false.
            bool operationSucceeded = int.TryParse( value, out var intValue );
            if ( operationSucceeded && RangeCheckRequired && Range != null )
            {
                operationSucceeded = Range.IsInRange( intValue );
            }

            if ( operationSucceeded )
            {
                ChangeValue( sender, intValue );
                operationSucceeded = true;
            }

            return operationSucceeded;
        }

        protected override bool FromHexString(object sender, string value)
        {
            var operationSucceeded = true;

            try
            {
                // A "0x" prefix is allowed. Eight digits are read as two's complement, so
                // "ffffffff" gives -1; more digits throw OverflowException, which is caught below.
                var intValue = System.Convert.ToInt32(value, 16);
                if (RangeCheckRequired && Range != null)
                {
                    operationSucceeded = Range.IsInRange( intValue );
                }

                if (operationSucceeded)
                {
                    ChangeValue(sender, intValue);
                    operationSucceeded = true;
                }
            }
            catch(System.Exception)
            {
                operationSucceeded = false;
            }

            return operationSucceeded;
        }

        public override object AsObject()
        {
            return InternalValue;
        }

        /// <summary>
        /// increment the current Attribute by some integer
        /// </summary>
        /// <param name="sender">object requesting the increment</param>
        /// <param name="step">some int object</param>
        public bool Increment(object sender, object step)
        {
            return AddStep( sender, step, true );
        }

        /// <summary>
        /// decrement the current Attribute by some integer
        /// </summary>
        /// <param name="sender">object requesting the increment</param>
        /// <param name="step">some int object</param>
        public bool Decrement( object sender, object step )
        {
            return AddStep( sender, step, false );
        }

        /// <summary>
        /// Both directions widen to Int64 before clamping, so the arithmetic itself cannot
        /// overflow. For example, 2147483640 plus 10 gives 2147483650, which is capped to
        /// 2147483647.
        /// </summary>
        private bool AddStep( object sender, object step, bool add )
        {
            bool operationSucceeded = true;

            IntTargetType incrementValue = 0;

            try
            {
                // A step that is outside Int32 or not convertible sets failure here; the value is
                // left unchanged and false is returned.
                incrementValue = System.Convert.ToInt32( step );
            }
            catch (System.Exception)
            {
                operationSucceeded = false;
            }


            object newValue = null;
            if (operationSucceeded)
            {
                try
                {
                    // the only real modification compared to other Increment/Decrement methods in other types is that we don't ValueNotInRange Exceptions
                    // due to overflows but caps at Int32.MaxValue or Int32.MinValue
                    if ( add ) // add
                    {
                        newValue = ( System.Int32 )System.Math.Min( ( System.Int64 )( internalValue ) + ( System.Int64 )incrementValue, ( System.Int64 )System.Int32.MaxValue );
                    }
                    else // subtract
                    {
                        // A decrement clamps at the lower bound in the same way: -2147483640 minus
                        // 10 becomes -2147483648.
                        newValue = ( System.Int32 )System.Math.Max( ( System.Int64 )( internalValue ) - ( System.Int64 )incrementValue, ( System.Int64 )System.Int32.MinValue );
                    }
                }
                catch(System.Exception)
                {
                    operationSucceeded = false;
                }
            }

            if (operationSucceeded)
            {
              // newValue holds a boxed Int32 here, because the null case is reached only after a
              // failure.
              operationSucceeded = ChangeFrom( sender, newValue );
            }

            return operationSucceeded;
        }
    }
}
