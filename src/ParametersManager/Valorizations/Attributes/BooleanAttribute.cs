/*
 * Holds a boolean parameter value, initialized from the data type's parsed initial value, with
 * every read and write locked on the instance. All writes pass through ChangeValue, which swaps
 * the value under the lock and raises the change notification only when the value actually
 * differs, after the lock is released. Conversions from an object, a decimal or boolean string, or
 * a hex string each apply the range check when one is required and not the default, and leave the
 * value untouched when it fails. Output forms are the invariant "True"/"False" text, "1"/"0" hex
 * and a one-byte array.
 */
using System;
using System.Text;
using ParametersManager.Descriptors.DataTypes;
using System.Globalization;
using ParametersManager.Descriptors.DataTypes.Mixed;
using System.Diagnostics.CodeAnalysis;

namespace ParametersManager.Valorizations.Attributes
{
    /// <summary>
    /// Text forms of the two boolean states; this class uses only the hex pair, while AsString
    /// yields text equal to the other pair.
    /// </summary>
    public class BooleanAttributeConstants
    {
        public const string FalseStringValue = "False";
        public const string FalseHexStringValue = "0";
        public const string TrueStringValue = "True";
        public const string TrueHexStringValue = "1";
	}

    public sealed class BooleanAttribute : Attribute
    {
        private bool internalValue;

        public BooleanAttribute(IDataType type, string myId, bool asConstant, string initialValue)
            : base(type, myId, asConstant, initialValue)
        {
            // The data type must return a boxed bool, or this cast throws. The field is set
            // directly, so construction raises no change notification.
            internalValue = (bool)type.ParseStringValue(initialValue);
        }

        public bool Value
        {
            get { return InternalValue; }
            set
            {
                // On a constant, assignment is ignored without error. Unlike the From*
                // conversions, this setter does no range check.
                if (!ISConstant)
                {
                    ChangeValue(null, value);
                }
            }
        }

        private bool InternalValue
        {
            get
            {
                lock (this) { return internalValue; }
            }
            set
            {
                lock (this) { internalValue = value; }
            }
        }

        private void ChangeValue(object sender, bool newValue)
        {
            bool valueChanged = false;

            // Comparing and assigning inside one lock means two concurrent writes of true onto
            // false flip the value once and notify once.
            lock (this)
            {
                if (!internalValue.Equals(newValue))
                {
                    internalValue = newValue;
                    valueChanged = true;
                }
            }

            if (valueChanged)
            {
                // Listeners are notified with the lock released and with the sender given to
                // ChangeValue, which is null from the Value setter.
                NotifyValueChanged(sender);
            }
        }

        public override string AsHexString()
        {
			string tempString;
			if (InternalValue == true)
			{
                tempString = BooleanAttributeConstants.TrueHexStringValue;
			}
			else
			{
                tempString = BooleanAttributeConstants.FalseHexStringValue;
			}
            return tempString;

        }

        public override string AsString()
        {
            // Convert.ToString gives "True" or "False", which Boolean.TryParse in
            // ChangeValueFromString reads back.
            return Convert.ToString(InternalValue, CultureInfo.InvariantCulture);
        }

        public override byte[] AsBytes()
        {
            // BitConverter encodes a bool as a single byte, 1 for true and 0 for false.
            return BitConverter.GetBytes(InternalValue);
        }

        public override bool AsBoolean()
        {
            return InternalValue;
        }

        protected override bool From(object sender, object value)
        {
            bool internalReturn = true;

            try
            {
                // Convert.ToBoolean turns nonzero numbers into true, parses "True"/"False"
                // strings, and returns false for a null object. Unconvertible input throws and
                // ends in the catch below.
                bool valueToSet = Convert.ToBoolean(value, CultureInfo.InvariantCulture);

                if (RangeCheckRequired && Range != null && !Range.IsDefaultRange)
                {
                    internalReturn = Range.IsInRange(valueToSet);
                }
                else
                {
                    internalReturn = true;
                }

                if (internalReturn)
                {
                    internalReturn = false;
                    ChangeValue(sender, valueToSet);
                    internalReturn = true;
                }
            }
            catch
            {
                // Every exception, including one thrown by ChangeValue or a change listener, turns
                // into a false result.
                internalReturn = false;
            }

            return internalReturn;
        }

        protected override bool FromString(object sender, string value)
        {
            return ChangeValueFromString(sender, value);
        }

		private bool ChangeValueFromString(object sender, string value)
		{
			bool valueToSet;
			// The boolean text form is tried first. If it does not parse or is out of range, the
			// value is retried as an unsigned integer: "5" gives true, "0" gives false, and "-1"
			// fails both, leaving the value unchanged.
			bool internalReturn = Boolean.TryParse(value, out valueToSet);
			if (internalReturn && RangeCheckRequired && Range != null && !Range.IsDefaultRange)
			{
				internalReturn = Range.IsInRange(valueToSet);
			}

			if (internalReturn)
			{
				ChangeValue(sender, valueToSet);
			}
			else
			{
				UInt64 convertedUint;
				internalReturn = UInt64.TryParse(value, out convertedUint);
				if (internalReturn)
				{
					valueToSet = (convertedUint != 0);
					if (RangeCheckRequired && Range != null && !Range.IsDefaultRange)
					{
						internalReturn = Range.IsInRange(valueToSet);
					}
				}

				if (internalReturn)
				{
					ChangeValue(sender, valueToSet);
				}
			}//if
			return internalReturn;
		}//ChangeValueFromString

        protected override bool FromHexString(object sender, string value)
        {
            //Attention : Pas de notion de Mask sur les Booléens.
            //Si On reçoit 1, alors il faut remettre le Booléen à True quelque soit le Mask.
            //Idem si 0 reçu.
            bool internalReturn = false;

            // Only '0' characters are removed, so any other character left means true. For
            // example, "0010" leaves "1" and gives true, while "000" leaves nothing and gives
            // false, as does an empty string.
            string tempString = value.Replace("0", string.Empty);
            bool valueToSet = false;
            if (tempString.Length > 0) { valueToSet = true; }
            else if (value.Length > 0) { valueToSet = false; }

            // Like the other conversions, this path checks Range for null first.
            if (RangeCheckRequired && Range != null && !Range.IsDefaultRange)
            {   // Perform range check
                internalReturn = Range.IsInRange(valueToSet);
            }
            else
            {
                internalReturn = true;
            }

            if (internalReturn)
            {
                ChangeValue(sender, valueToSet);
                internalReturn = true;
            }

            return internalReturn;
        }

        public override object AsObject()
        {
            // The value is returned boxed as a bool.
            return InternalValue;
        }
	}
}
