/*
 * String attribute whose value sits in one private field guarded by lock(this). Every write goes
 * through ChangeValue, which compares and replaces the value under the lock and raises the
 * notification only after the lock is released. Reads take the same lock through InternalValue.
 */
using System;
using ParametersManager.Descriptors.DataTypes;

namespace ParametersManager.Valorizations.Attributes
{
    /// <summary>
    /// String-valued attribute. The hexadecimal form is the UTF-16 bytes of the text, and change
    /// notification fires only when the value actually differs.
    /// </summary>
    public sealed class StringAttribute : Attribute
    {
        private string internalValue;

        public StringAttribute(IDataType type, string myId, bool asConstant, string initialValue)
            : base(type, myId, asConstant, initialValue)
        {
            // A null parse result becomes the empty string, so the field is non-null after
            // construction.
            internalValue = (string)type.ParseStringValue(initialValue) ?? String.Empty;
        }

        public string Value
        {
            get { return InternalValue; }
            set
            {
                // A constant attribute ignores writes through this setter without raising an
                // error.
                if (!ISConstant)
                {
                    ChangeValue(null, value);
                }
            }
        }

        private string InternalValue
        {
            get
            {
                lock (this) { return internalValue; }
            }
        }

        private void ChangeValue(object sender, string newValue)
        {
            bool valueChanged = false;

            lock (this)
            {
                if (!String.Equals(internalValue, newValue))
                {
                    internalValue = newValue;
                    valueChanged = true;
                }
            }

            // Notifying after the lock is released means change handlers never run while this
            // attribute is locked.
            if (valueChanged)
            {
                NotifyValueChanged(sender);
            }
        }

        public override string AsHexString()
        {
            return Utilities._ConvertToHexString(InternalValue);
        }

        public override string AsString()
        {
            return InternalValue;
        }

        public override byte[] AsBytes()
        {
            return System.Text.Encoding.Unicode.GetBytes(InternalValue);
        }

        public override bool AsBoolean()
        {
            // Boolean.Parse accepts only True or False in any letter case, with optional
            // surrounding white space; any other text throws FormatException.
            return Boolean.Parse(InternalValue);
        }

        public override object AsObject()
        {
            return InternalValue;
        }

        protected override bool From(object sender, object value)
        {
            // Any object is first turned into invariant-culture text, so 1.5 becomes "1.5", and
            // then goes the same way as a string.
            return FromString(sender, Convert.ToString(value, System.Globalization.CultureInfo.InvariantCulture));
        }

        protected override bool FromString(object sender, string value)
        {
            // A null string is refused and leaves the value unchanged. The range is checked only
            // when range checking is on and a non-default range is set.
            bool internalReturn = value != null;
            if (internalReturn && RangeCheckRequired && Range != null && !Range.IsDefaultRange)
            {
                internalReturn = Range.IsInRange(value);
            }

            if (internalReturn)
            {
                ChangeValue(sender, value);
            }
            return internalReturn;
        }

        protected override bool FromHexString(object sender, string value)
        {
            return FromString(sender, Utilities._ConvertFromHexString(value));
        }
    }
}
