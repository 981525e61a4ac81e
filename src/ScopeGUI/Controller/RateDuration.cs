namespace ScopeGUI.Controller
{
/// <summary>
    /// class representing a value in Sample/Cycle. with description.
    /// </summary>
    public class RateDuration
    {
        /// <summary>
        /// A friendly description of the RateDuration
        /// </summary>
        private readonly string description;

        /// <summary>
        /// A string containing the time and sample rate
        /// </summary>
        private readonly string label;

        /// <summary>
        /// The value of the RateDuration
        /// </summary>
        private readonly double value;

        /// <summary>
        /// Initializes a new instance of the <see cref="RateDuration"/> class.
        /// </summary>
        /// <param name="label">
        /// The text to display in the combobox
        /// </param>
        /// <param name="value">
        /// The value of the item from the combobox
        /// </param>
        public RateDuration(string label, double value)
        {
            // The description stays null when this constructor is used alone.
            this.label = label;
            this.value = value;
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="RateDuration"/> class.
        /// </summary>
        /// <param name="label">
        /// The text to display in the combobox
        /// </param>
        /// <param name="value">
        /// The value of the item from the combobox
        /// </param>
        /// <param name="description">
        /// A friendly description of the RateDuration
        /// </param>
        public RateDuration(string label, double value, string description)
            : this(label, value)
        {
            this.description = description;
        }

        /// <summary>
        /// Gets the value of the RateDuration
        /// </summary>
        public double Value
        {
            get { return this.value; }
        }

        /// <summary>
        /// Gets the label of the RateDuration
        /// </summary>
        public string Label
        {
            get { return this.label; }
        }

        /// <summary>
        /// Gets a friendly description of the RateDuration
        /// </summary>
        public string Description
        {
            get { return this.description; }
        }

        /// <summary>   
        /// Determines whether the specified object is equal to the current object.   
        /// </summary>   
        /// <param name="obj">The object to compare with the current object. </param>   
        /// <returns>   
        /// true if the specified object  is equal to the current object; otherwise, false.   
        /// </returns>   
        public override bool Equals(object obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // An exact type match is required, so an instance of a derived type never equals a
            // RateDuration.
            if (obj.GetType() != typeof(RateDuration))
            {
                return false;
            }

            return this.Equals((RateDuration)obj);
        }

        /// <summary>   
        /// Determines whether the specified object is equal to the current object.   
        /// </summary>   
        /// <param name="obj">The object to compare with the current object. </param>   
        /// <returns>   
        /// true if the specified object  is equal to the current object; otherwise, false.   
        /// </returns>   
        public bool Equals(RateDuration obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            }

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // Only the numeric value takes part in equality. Two items with different labels or
            // descriptions but the same value are equal, and NaN never equals another instance.
            return obj.value == this.value;
        }

        /// <summary>
        /// Serves as a hash function for a particular type.
        /// </summary>
        /// <returns>
        /// A hash code for the current Object.
        /// </returns>
        public override int GetHashCode()
        {
            // The hash uses only the value, which keeps it consistent with Equals when instances
            // are used as dictionary keys or compared in combo box lists.
            return this.value.GetHashCode();
        }

        /// <summary>
        /// Compares if the left object is equal to the right object
        /// </summary>
        /// <param name="left">
        /// The left object to compare
        /// </param>
        /// <param name="right">
        /// The right object to compare
        /// </param>
        /// <returns>
        /// True if the two objects are equal, false otherwise
        /// </returns>
        public static bool operator ==(RateDuration left, RateDuration right)
        {
            bool result = false;
            // Two nulls, or the same reference, are equal.
            if (ReferenceEquals(left, right))
            {
                result = true;
            }
            else
            {
                // A null left operand with a non-null right operand gives false without calling
                // Equals. A null right operand is handled inside Equals.
                if (!ReferenceEquals(left, null))
                {
                    result = left.Equals(right);
                }
            }

            return result;
        }

        /// <summary>
        /// Compares if the left object is different to the right object
        /// </summary>
        /// <param name="left">
        /// The left object to compare
        /// </param>
        /// <param name="right">
        /// The right object to compare
        /// </param>
        /// <returns>
        /// True if the two objects are different, false otherwise
        /// </returns>
        public static bool operator !=(RateDuration left, RateDuration right)
        {
            bool result = true;
            if (ReferenceEquals(left, right))
            {
                result = false;
            }
            else
            {
                // This mirrors the == operator: a null left operand with a non-null right operand
                // counts as different.
                if (!ReferenceEquals(left, null))
                {
                    result = !left.Equals(right);
                }
            }

            return result;
        }
    }
}
