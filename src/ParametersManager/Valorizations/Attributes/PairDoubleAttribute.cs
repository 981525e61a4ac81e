using System;
using System.Globalization;
using ParametersManager.Descriptors.DataTypes;
using ParametersManager.Valorizations.Attributes.Ranges;

namespace ParametersManager.Valorizations.Attributes
{
    public class PairDoubleAttributeConstants
    {
        public const string StringHexadecimalFormat="{0:x}";
    }
	/// <summary>
	/// Data
	/// </summary>
	public sealed class PairDoubleAttribute : Attribute
	{
		#region private fields

		/// <summary>
		/// value
		/// </summary>
		private double internalXValue;

		/// <summary>
		/// value
		/// </summary>
		private double internalYValue;

		#endregion

		#region constructor
		/// <summary>
		/// Constructor.
		/// Initializes a new instance of class.
		/// </summary>
		/// <param name="type">value.</param>
		/// <param name="myId">value.</param>
		/// <param name="asConstant">value.</param>
		/// <param name="initialValue">value.</param>
		public PairDoubleAttribute(IDataType type, string myId, bool asConstant, string initialValue)
			: base(type, myId, asConstant, initialValue)
		{
			// A Range object exists only when range checking is required. UpdateRange tests for it
			// before clearing.
			if (this.RangeCheckRequired)
			{
				this.valuesRange = new Range();
			}
			// initialValue must not be null because it is trimmed. With a null sender, change
			// notifications carry no sender.
			this.ChangeValueFromString(null, initialValue);
		}

		/// <summary>
		/// Constructor.
		/// Initializes a new instance of class.
		/// </summary>
		/// <param name="type">value.</param>
		/// <param name="myId">value.</param>
		/// <param name="asConstant">value.</param>
		/// <param name="initialValue">value.</param>
		/// <param name="rangeCheckRequired">value.</param>
		public PairDoubleAttribute(IDataType type, string myId, bool asConstant, string initialValue, bool rangeCheckRequired)
			: base(type, myId, asConstant, initialValue)
		{
			// The flag is set before the check, so this overload's argument decides whether a
			// range object is created.
			this.RangeCheckRequired = rangeCheckRequired;
			if (this.RangeCheckRequired)
			{
				this.valuesRange = new Range();
			}
			this.ChangeValueFromString(null, initialValue);
		}
		#endregion

		#region public property

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public double XValue
		{
			get { return this.InternalXValue; }

			set { this.ChangeXValue(null, value); }
		}

		/// <summary>
		/// Gets or sets the value.
		/// </summary>
		/// <value>The value.</value>
		public double YValue
		{
			get { return this.InternalYValue; }

			set { this.ChangeYValue(null, value); }
		}
		#endregion

		#region private properties

		/// <summary>
		/// Gets or sets the internal value.
		/// </summary>
		/// <value>The internal value.</value>
		private double InternalXValue
		{
			get
			{
				lock (this)
				{
					return this.internalXValue;
				}
			}

			set
			{
				lock (this)
				{
					this.internalXValue = value;
				}
			}
		}

		/// <summary>
		/// Gets or sets the internal value.
		/// </summary>
		/// <value>The internal value.</value>
		private double InternalYValue
		{
			get
			{
				lock (this)
				{
					return this.internalYValue;
				}
			}

			set
			{
				lock (this)
				{
					this.internalYValue = value;
				}
			}
		}
		#endregion

		#region operator methods

		/// <summary>
		/// Changes the value of the X value.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="newXValue">The new value.</param>
		private void ChangeXValue(object sender, double newXValue)
		{
			// Doubles are compared exactly, so only a real change notifies. NaN never equals
			// itself, so assigning NaN notifies every time.
			if (this.InternalXValue != newXValue)
			{
				this.InternalXValue = newXValue;
				this.NotifyValueChanged(sender);
			}
		}

		/// <summary>
		/// Changes the value of the Y value.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="newYValue">The new value.</param>
		private void ChangeYValue(object sender, double newYValue)
		{
			if (this.InternalYValue != newYValue)
			{
				this.InternalYValue = newYValue;
				this.NotifyValueChanged(sender);
			}
		}       

		#endregion

		#region public methods

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the value.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents this instance.</returns>
		public override string AsHexString()
		{
			string asString = this.AsString();
			return Utilities._ConvertToHexString(asString);
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents the value.
		/// </summary>
		/// <returns>A <see cref="System.String"/> that represents this instance.</returns>
		public override string AsString()
		{
			// The text form is "(x;y)" in the invariant culture. For example, X=1.5 and Y=-2 give
			// "(1.5;-2)".
			PairStringFormatDataClass pairStringFormatDataClass = new PairStringFormatDataClass();
			string stringValue = pairStringFormatDataClass.PairStartFormat +
								 this.InternalXValue.ToString(CultureInfo.InvariantCulture) +
								 pairStringFormatDataClass.PairItemSeparator +
								 this.InternalYValue.ToString(CultureInfo.InvariantCulture) +
								 pairStringFormatDataClass.PairEndFormat;
			return stringValue;
		}

		/// <summary>
		/// Returns a <see cref="System.String"/> that represents this instance.
		/// </summary>
		/// <returns>
		/// A <see cref="System.String"/> that represents this instance.
		/// </returns>
		public override string ToString()
		{
			return this.AsString();
		}
		#endregion

		#region protected methods
		/// <summary>
		/// Sets the value to the specified value.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		protected override bool From(object sender, object value)
		{
			bool valueChanged = false;

			// Only another PairDoubleAttribute is accepted. X and Y change one after the other, so
			// listeners can be notified twice and can see the new X with the old Y.
			PairDoubleAttribute pairFrom = value as PairDoubleAttribute;

			if (pairFrom != null)
			{
				this.ChangeXValue(null, pairFrom.XValue);
				this.ChangeYValue(null, pairFrom.YValue);
				// This returns true whenever the source is a pair, even if neither value differed.
				valueChanged = true;
			}

			return valueChanged;
		}

		/// <summary>
		/// Sets the value to the specified value.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		protected override bool FromString(object sender, string value)
		{
			return this.ChangeValueFromString(sender, value);
		}

		/// <summary>
		/// Changes the value from string.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		private bool ChangeValueFromString(object sender, string value)
		{
			string trimmedValue = value.Trim();
			int offset = 0;
			bool valueParsed = false;
			PairStringFormatDataClass pairStringFormatDataClass = new PairStringFormatDataClass();

			int compareValue = String.Compare(pairStringFormatDataClass.PairStartFormat, 0, trimmedValue, offset, pairStringFormatDataClass.PairStartFormat.Length);
			bool endFromatConformValue = trimmedValue.EndsWith(pairStringFormatDataClass.PairEndFormat);

			if (compareValue == 0)
			{
				if (endFromatConformValue == true)
				{
					// The start offset of 1 assumes a one-character start marker. For example,
					// "(1;2)" yields "1;2".
					string valueOnly = trimmedValue.Substring(offset + 1, trimmedValue.Length - offset - pairStringFormatDataClass.PairStartFormat.Length - pairStringFormatDataClass.PairEndFormat.Length);
					bool newValueNotEmpty = (string.IsNullOrEmpty(valueOnly) == false);

					// Input without both markers, or "()", leaves the values unchanged and returns
					// false.
					if (newValueNotEmpty == true)
					{
						string itemValueString;

						int xValueOffset = 0;
						// A missing separator gives -1, and the following Substring throws
						// ArgumentOutOfRangeException.
						int xValueNext = valueOnly.IndexOf(pairStringFormatDataClass.PairItemSeparator, xValueOffset);

						itemValueString = valueOnly.Substring(xValueOffset, xValueNext - xValueOffset);

						double itemValueDouble;

						bool isValueSyntaxValid = double.TryParse(itemValueString, NumberStyles.Any, CultureInfo.InvariantCulture, out itemValueDouble);
						if (isValueSyntaxValid == true)
						{
							// X is stored before Y is parsed, so a bad Y throws after X has
							// already changed.
							this.ChangeXValue(sender, itemValueDouble);
						}
						else
						{
							throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "error conversion from string in Point2DDoubleAttributes "));
						}

						itemValueString = valueOnly.Substring(xValueNext + pairStringFormatDataClass.PairItemSeparator.Length);
						isValueSyntaxValid = double.TryParse(itemValueString, NumberStyles.Any, CultureInfo.InvariantCulture, out itemValueDouble);
						if (isValueSyntaxValid == true)
						{
							this.ChangeYValue(sender, itemValueDouble);
						}
						else
						{
							throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "error conversion from string in Point2DDoubleAttributes "));
						}
						valueParsed = true;
					}
				}
			}
			return valueParsed;
		}

		/// <summary>
		/// test internal use ( unit test)
		/// </summary>
		/// <param name="value"></param>
		/// <returns></returns>
		public bool _CanParse(string value)
		{
			// A successful parse also changes this instance's X and Y and notifies listeners.
			bool canParse;
			try
			{
				canParse = this.ChangeValueFromString(null, value);
			}
			catch (Exception)
			{
				return false;
			}
			return canParse;
		}

		/// <summary>
		/// Sets the value to the specified value.
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="value">The value.</param>
		/// <returns></returns>
		protected override bool FromHexString(object sender, string value)
		{
			string convertedValue = Utilities._ConvertFromHexString(value);
			return this.FromString(sender, convertedValue);
		}

		/// <summary>
		/// Returns as object.
		/// </summary>
		/// <returns></returns>
		public override Object AsObject()
		{
			return this;
		}
		#endregion

		#region public method

        public ConvertStringToItemResult ConvertStringToItem(string itemValue)
        {
            ConvertStringToItemResult result=new ConvertStringToItemResult();

            double item;
            // Unparsable text throws instead of returning a result with IsValid false. A returned
            // result is therefore always valid.
            result.IsValid=double.TryParse(itemValue, NumberStyles.Any, CultureInfo.InvariantCulture, out item);
            if (result.IsValid)
            {
                result.Item = item;
            }
            else
            {
                throw new ArgumentException(string.Format(CultureInfo.InvariantCulture, "error Point2DDoubleAttribute : bad string format to convert : \"{0}\"", itemValue));
			}
            return result;
        }
        /// <summary>
        /// Parses the specified value.
        /// </summary>
        /// <param name="itemValue">The value.</param>
        /// <param name="pairDoubleValue">The pairDoubleValue.</param>
        /// <returns></returns>
        public static bool TryParse(string itemValue, out PairDoubleAttribute pairDoubleValue)
        {
            // The out value is always assigned. It is a fresh attribute at (0;0) even when parsing
            // fails.
            pairDoubleValue = new PairDoubleAttribute(new PairDoubleType(),"",false,"(0;0)");
            bool isValueSyntaxValid = true;

            string trimmedValue = itemValue.Trim();
            int offset = 0;
            PairStringFormatDataClass pairStringFormatDataClass = new PairStringFormatDataClass();

            int compareValue = string.Compare(pairStringFormatDataClass.PairStartFormat, 0, trimmedValue, offset, pairStringFormatDataClass.PairStartFormat.Length);
            // Valid syntax requires both the start marker and the end marker.
            isValueSyntaxValid = (compareValue == 0) && trimmedValue.EndsWith(pairStringFormatDataClass.PairEndFormat);

            if (compareValue == 0)
            {
                if (isValueSyntaxValid == true)
                {
                    string valueOnly = trimmedValue.Substring(offset + 1, trimmedValue.Length - offset - pairStringFormatDataClass.PairStartFormat.Length - pairStringFormatDataClass.PairEndFormat.Length);
                    isValueSyntaxValid = (string.IsNullOrEmpty(valueOnly) == false);

                    if (isValueSyntaxValid == true)
                    {
                        string itemValueString;

                        int xValueOffset = 0;
                        int xValueNext = valueOnly.IndexOf(pairStringFormatDataClass.PairItemSeparator, xValueOffset);
                        // Unlike ChangeValueFromString, a missing separator returns false instead
                        // of throwing.
                        if (xValueNext < 0)
                        {
                            return false;
                        }

                        itemValueString = valueOnly.Substring(xValueOffset, xValueNext - xValueOffset);
                        double xValueDouble = 0.0;
                        double yValueDouble = 0.0;
                        isValueSyntaxValid = double.TryParse(itemValueString, NumberStyles.Any, CultureInfo.InvariantCulture, out xValueDouble);
                        if (isValueSyntaxValid == true)
                        {
                            itemValueString = valueOnly.Substring(xValueNext + pairStringFormatDataClass.PairItemSeparator.Length);
                            isValueSyntaxValid = double.TryParse(itemValueString, NumberStyles.Any, CultureInfo.InvariantCulture, out yValueDouble);
                        }

                        // Both values are written only when both parse, so a failed parse leaves
                        // the pair at (0;0).
                        if (isValueSyntaxValid == true)
                        {
                            pairDoubleValue.ChangeXValue(null, xValueDouble);
                            pairDoubleValue.ChangeYValue(null, yValueDouble);
                        }
                    }
                }
            }
            return isValueSyntaxValid;
        }
        /// <summary>
        /// Updates the range.
        /// </summary>
        /// <param name="newRange">The new range.</param>
        public override void UpdateRange(string newRange)
		{
			// The existing range is cleared, and newRange is not read here.
			if (this.RangeCheckRequired && this.valuesRange != null)
			{
				this.valuesRange.Clear();
			}
		}
        #endregion

        #region public internal class
        public class PairStringFormatDataClass
        {
            #region public field
            /// <summary>
            /// Pair data StartFormat
            /// </summary>
            private string pairStartFormat;

            /// <summary>
            /// Pair data StartFormat
            /// </summary>
            public string PairStartFormat
            {
                get { return pairStartFormat; }
                set { pairStartFormat = value; }
            }

            /// <summary>
            /// Pair data EndFormat
            /// </summary>
            private string pairEndFormat;

            /// <summary>
            /// Pair data EndFormat
            /// </summary>
            public string PairEndFormat
            {
                get { return pairEndFormat; }
                set { pairEndFormat = value; }
            }

            /// <summary>
            /// Pair data ItemSeparator
            /// </summary>
            private string pairItemSeparator;

            /// <summary>
            /// Pair data ItemSeparator
            /// </summary>
            public string PairItemSeparator
            {
                get { return pairItemSeparator; }
                set { pairItemSeparator = value; }
            }
            #endregion

            #region public constructor 
            public PairStringFormatDataClass()
            {
                // The default markers give the form "(x;y)".
                pairStartFormat = "(";
                pairEndFormat = ")";
                pairItemSeparator = ";";
            }

            public PairStringFormatDataClass(PairStringFormatDataClass sourceData)
            {
                // sourceData must not be null. Its strings are copied field by field.
                pairStartFormat = sourceData.pairStartFormat;
                pairEndFormat = sourceData.pairEndFormat;
                pairItemSeparator = sourceData.pairItemSeparator;
            }
            #endregion
        }

        public class ConvertStringToItemResult
        {
            #region public constructors
            public ConvertStringToItemResult()
            { }

            public ConvertStringToItemResult(bool myIsValid, double myItem)
            {
                this.isValid = myIsValid;
                this.item = myItem;
            }
            #endregion
            #region private field
            private bool isValid;

            private double item;
            #endregion

            #region public properties

            /// <summary>
            /// Gets or sets a value indicating whether this result is valid.
            /// </summary>
            /// <value><c>true</c> if this result is valid; otherwise, <c>false</c>.</value>
            public bool IsValid
            {
                get { return this.isValid; }
                set { this.isValid = value; }
            }

            /// <summary>
            /// Gets or sets the item.
            /// </summary>
            /// <value>The item.</value>
            public double Item
            {
                get { return this.item; }
                set { this.item = value; }
            }
            #endregion
        }

        #endregion
    }
}
