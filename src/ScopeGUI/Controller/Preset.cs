namespace ScopeGUI.Controller
{
    /// <summary>
    /// This class defines preset which is a precal rate duration 
    /// </summary>
    public class Preset
    {
        /// <summary>
        /// The label of the preset
        /// </summary>
        private readonly string label;

        /// <summary>
        /// The duration of the preset
        /// </summary>
        private readonly double duration;

        /// <summary>
        /// Whether the user has set the preset
        /// </summary>
        private readonly bool isUserSet;

        /// <summary>
        /// The rate of the preset
        /// </summary>
        private readonly double rate;

        /// <summary>
        /// <c> Preset </c> object constructor
        /// </summary>
        /// <param name="label">The label</param>
        /// <param name="rate">the rate</param>
        /// <param name="duration">the duration</param>
        /// <param name="isUserSet">if the user set it or not</param>
        public Preset(string label, double rate, double duration, bool isUserSet)
        {
            // All fields are read-only, so the hash stays stable while a preset is used as a key.
            this.label = label;
            this.rate = rate;
            this.duration = duration;
            this.isUserSet = isUserSet;
        }

        #region Public Properties

        /// <summary>
        /// Gets the preset's Label
        /// </summary>
        public string Label
        {
            get
            {
                return this.label;
            }
        }

        /// <summary>
        /// Gets the Rate used by this preset
        /// </summary>
        public double Rate
        {
            get
            {
                return this.rate;
            }
        }

        /// <summary>
        /// Gets the duration used by this preset
        /// </summary>
        public double Duration
        {
            get
            {
                return this.duration;
            }
        }

        /// <summary>
        /// Gets a value indicating whether it is the user that has set ths preset
        /// </summary>
        public bool IsUserSet
        {
            get
            {
                return this.isUserSet;
            }
        }
        #endregion 

        #region Operators and Override

        /// <summary>
        /// Compares Objects
        /// </summary>
        /// <param name="obj"> the object to compare with</param>
        /// <returns> the result of the comparison</returns>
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

            // An exact type check, so a subclass never equals a Preset, which keeps Equals
            // symmetric.
            if (obj.GetType() != typeof(Preset)) 
            { 
                return false; 
            }

            return this.Equals((Preset)obj); 
        }

        /// <summary>
        /// Compares Preset
        /// </summary>
        /// <param name="obj"> the object to compare with</param>
        /// <returns> the result of the comparison</returns>
        public bool Equals(Preset obj)
        {
            if (ReferenceEquals(null, obj))
            {
                return false;
            } 

            if (ReferenceEquals(this, obj))
            {
                return true;
            }

            // isUserSet is not compared, so a user preset and a built-in one with the same label,
            // rate and duration are equal. Doubles are compared exactly.
            return obj.duration == this.duration && obj.rate == this.rate && Equals(obj.label, this.label);
        }

        /// <summary>
        /// Gets the hash code
        /// </summary>
        /// <returns>Returns the hash code of the object</returns>
        public override int GetHashCode()
        {
            unchecked
            {
                // Uses the same three fields as Equals so equal presets hash alike. The multiply
                // by 397 wraps inside unchecked instead of throwing.
                int result = this.duration.GetHashCode();
                result = (result * 397) ^ this.rate.GetHashCode();
                result = (result * 397) ^ (this.label != null ? this.label.GetHashCode() : 0);
                return result;
            }
        }

        /// <summary>
        /// override ==
        /// </summary>
        /// <param name="left"> object to compare </param>
        /// <param name="right"> object to compare </param>
        /// <returns> result of the comparison </returns>
        public static bool operator ==(Preset left, Preset right)
        {
            bool equals = false;
            // Two nulls are equal; null against a preset is not equal.
            if (ReferenceEquals(left, right))
            { 
                equals = true; 
            }
            else
            {
                if (!ReferenceEquals(left, null))
                {
                    equals = left.Equals(right);
                }
            }

            return equals;
        }

        /// <summary>
        /// override !=
        /// </summary>
        /// <param name="left"> object to compare </param>
        /// <param name="right"> object to compare </param>
        /// <returns> result of the comparison </returns>
        public static bool operator !=(Preset left, Preset right)
        {
            // Kept as the exact opposite of == for every mix of null and non-null operands.
            bool notEqual = true;
            if (ReferenceEquals(left, right))
            {
                notEqual = false;
            }
            else
            {
                if (!ReferenceEquals(left, null))
                {
                    notEqual = !left.Equals(right);
                }
            }

            return notEqual;
        }
        #endregion
    }
}
