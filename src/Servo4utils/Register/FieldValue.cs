using System.Globalization;

namespace Servo4utils.Register
{
    /// <summary>
    /// A field (several bits read as an unsigned number) of a register value.
    /// </summary>
    public class FieldValue : InnerValue
    {
        public FieldValue(string id, string value)
            : base(RegisterValue.FIELD_TYPE, id)
        {
            Value = value;
        }

        public string Value { get; private set; }

        public override string Text
        {
            get { return Value; }
        }

        /// <summary>
        /// Takes a new value; false (value kept) when the text is not an unsigned number.
        /// </summary>
        public bool ChangeFrom(string newValue)
        {
            uint number;
            if (newValue == null || !uint.TryParse(newValue.Trim(), NumberStyles.None, CultureInfo.InvariantCulture, out number))
            {
                return false;
            }
            Value = number.ToString(CultureInfo.InvariantCulture);
            return true;
        }
    }
}
