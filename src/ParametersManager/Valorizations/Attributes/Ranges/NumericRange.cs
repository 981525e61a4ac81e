using System;
namespace ParametersManager.Valorizations.Attributes.Ranges
{
    /// <summary>
    /// positive Range.
    /// </summary>
    public abstract class NumericRange : INumericRange
    {
        #region constructor
        /// <summary>
        /// Constructor.
        /// Initializes a new instance of class.
        /// </summary>
        /// <param name="minValue"> value.</param>
        /// <param name="maxValue"> value.</param>
        protected NumericRange(IComparable minValue, IComparable maxValue)
        {
            // Both bounds are stored as given. Values of another type are never counted as in,
            // before or after the range.
            this.MINValue = minValue;
            this.MAXValue = maxValue;
            // The type check uses the type of the minimum, so minValue must not be null and
            // maxValue should share its type.
            this.baseType = this.MINValue.GetType();
        }
        #endregion

        #region private method

        /// <summary>
        /// Converts to range type.
        /// </summary>
        /// <param name="valueToCheck">The value to check.</param>
        /// <returns></returns>
        protected abstract object ConvertToRangeType(object valueToCheck);

        /// <summary>
        /// Creates the numeric range.
        /// </summary>
        /// <param name="max">The max.</param>
        /// <param name="min">The min.</param>
        /// <returns></returns>
        protected abstract NumericRange CreateNumericRange(IComparable max, IComparable min);

        /// <summary>
        /// Gets the previous value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        protected abstract IComparable GetPreviousValue(object value);

        /// <summary>
        /// Gets the next value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        protected abstract IComparable GetNextValue(object value);
        #endregion

        #region private fields

        /// <summary>
        /// Min value Max value
        /// </summary>
        private readonly Type baseType;

        /// <summary>
        /// The maxValue.
        /// </summary>
        private IComparable maxValue;

        /// <summary>
        /// The minValue.
        /// </summary>
        private IComparable minValue;
        #endregion

        #region public properties

        /// <summary>
        /// Gets or sets the MAX value.
        /// </summary>
        /// <value>The MAX value.</value>
        private IComparable MAXValue
        {
            get
            {
                // Reads and writes of the bounds lock on the instance itself.
                lock (this)
                {
                    return this.maxValue;
                }
            }

            set
            {
                lock (this)
                {
                    this.maxValue = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the MIN value.
        /// </summary>
        /// <value>The MIN value.</value>
        private IComparable MINValue
        {
            get
            {
                lock (this)
                {
                    return this.minValue;
                }
            }

            set
            {
                lock (this)
                {
                    this.minValue = value;
                }
            }
        }

        /// <summary>
        /// Gets or sets the MAX value.
        /// </summary>
        /// <value>The MAX value.</value>
        public object MaxValue
        {
            get
            {
                return this.MAXValue;
            }
        }

        /// <summary>
        /// Gets or sets the MIN value.
        /// </summary>
        /// <value>The MIN value.</value>
        public object MinValue
        {
            get { return this.MINValue; }
        }
        #endregion

        #region public methods

        /// <summary>
        /// check if the value is in the range.
        /// </summary>
        /// <param name="valueToCheck">The value to check.</param>
        /// <returns>the validity</returns>
        public bool IsInRange(object valueToCheck)
        {
            bool isInRange = false;
            // ConvertToRangeType returns the input unchanged when it cannot convert it. The type
            // check below then gives false.
            object valueToRangeType = this.ConvertToRangeType(valueToCheck);

            if (this.baseType.IsInstanceOfType(valueToRangeType))
            {
                // Both bounds are inclusive. For example, the range 1..5 contains both 1 and 5.
                if ((this.MINValue.CompareTo(valueToRangeType) <= 0) &&
                    (this.MAXValue.CompareTo(valueToRangeType) >= 0))
                {
                    isInRange = true;
                }
            }
            return isInRange;
        }

        /// <summary>
        /// check if the value is before the range (value is not in Range).
        /// </summary>
        /// <param name="valueToCheck">The value to check.</param>
        /// <returns></returns>
        public bool IsBeforeRange(object valueToCheck)
        {
            bool isBeforeRange = false;
            object valueToRangeType = this.ConvertToRangeType(valueToCheck);

            if (this.baseType.IsInstanceOfType(valueToRangeType))
            {
                // Before means strictly below the minimum. A value of the wrong type is neither
                // before, in nor after the range.
                if (this.MINValue.CompareTo(valueToRangeType) > 0)
                {
                    isBeforeRange = true;
                }
            }
            return isBeforeRange;
        }

        /// <summary>
        /// check if the value is after the range (value is not in Range).
        /// </summary>
        /// <param name="valueToCheck">The value to check.</param>
        /// <returns></returns>
        public bool IsAfterRange(object valueToCheck)
        {
            bool isAfterRange = false;
            object valueToRangeType = this.ConvertToRangeType(valueToCheck);

            if (this.baseType.IsInstanceOfType(valueToRangeType))
            {
                if (this.MAXValue.CompareTo(valueToRangeType) < 0)
                {
                    isAfterRange = true;
                }
            }
            return isAfterRange;
        }

        public IValueRange Clone()
        {
            return this.CreateNumericRange(this.MAXValue, this.MINValue);
        }

        /// <summary>
        /// spilt the range by the specified value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns></returns>
        public virtual IValueRange[] Split(object value)
        {
            IValueRange[] ranges;
            // Split removes one value. For 1..5: splitting at 1 gives [2..5], at 5 gives [1..4],
            // and at 3 gives [1..2] and [4..5]. Splitting 1..1 at 1 gives an empty array.
            if (this.MINValue.CompareTo(value) == 0)
            {
                IComparable min = this.GetNextValue(this.MINValue);
                IValueRange range = this.GetNewRange(min, this.MAXValue);
                if (range != null)
                {
                    ranges = new IValueRange[] { range };
                }
                else
                {
                    ranges = new IValueRange[] { };
                }
            }
            else
                if (this.MAXValue.CompareTo(value) == 0)
                {
                    IComparable max = this.GetPreviousValue(this.MAXValue);
                    IValueRange range = this.GetNewRange(this.MINValue, max);
                    if (range != null)
                    {
                        ranges = new IValueRange[] { range };
                    }
                    else
                    {
                        ranges = new IValueRange[] { };
                    }
                }
                else
                {
                    // In the middle case a side that shrinks to one value becomes a SetRange. For
                    // example, 1..3 split at 2 gives {1} and {3}. Nulls from GetNewRange are kept
                    // in the array here.
                    IComparable min = this.GetNextValue(value);
                    IComparable max = this.GetPreviousValue(value);
                    IValueRange range1 = this.GetNewRange(this.MINValue, max);
                    IValueRange range2 = this.GetNewRange(min, this.MAXValue);

                    ranges = new IValueRange[] { range1, range2 };
                }
            return ranges;
        }
        #endregion

        #region private methods

        /// <summary>
        /// Gets the new range.
        /// </summary>
        /// <param name="min">The min.</param>
        /// <param name="max">The max.</param>
        /// <returns></returns>
        private IValueRange GetNewRange(IComparable min, IComparable max)
        {
            IValueRange returnedRange = null;
            // Equal bounds collapse to a single-value SetRange. When min exceeds max the result is
            // null.
            if (max.CompareTo(min) == 0)
            {
                returnedRange = new SetRange(new object[] { max });
            }
            else
                if (max.CompareTo(min) > 0)
                {
                    // CreateNumericRange takes max first and min second.
                    returnedRange = this.CreateNumericRange(max, min);
                }
            return returnedRange;
        }
        #endregion
    }
}
