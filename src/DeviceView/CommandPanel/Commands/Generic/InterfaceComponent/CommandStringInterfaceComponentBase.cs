namespace DeviceView.CommandPanel.Commands.Generic.InterfaceComponent
{
    using ArchitectureLayer.Architecture;

    /// <summary>
    /// Implementation of '<see cref="CommandValueInterfaceComponentBase&lt;T&gt;"/> used for string.
    /// </summary>
    public class CommandStringInterfaceComponentBase : CommandValueInterfaceComponentBase<string>
    {
        #region CommandStringInterfaceComponentBase constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandStringInterfaceComponentBase"/> class.
        /// </summary>
        /// <param name="kernel">The kernel services.</param>
        public CommandStringInterfaceComponentBase(IKernel kernel)
            : base(kernel)
        {
        }

        #endregion

        #region Methods

        #region ValuesAreEquals method

        /// <summary>
        /// Checks whether the two values are equals or not.
        /// </summary>
        /// <param name="value1">The first value.</param>
        /// <param name="value2">The second value.</param>
        /// <returns>
        /// '<c>true</c>' if the two values are equals, '<c>false</c>' otherwise.
        /// </returns>
        public override bool ValuesAreEquals(string value1, string value2)
        {
            bool valuesAreEquals = false;

            // A null value1 counts as equal to both a null and an empty value2.
            if (value1 != null)
            {
                // value1 is not null so it can be compared to value2
                valuesAreEquals = value1.Equals(value2);
            }
            else
            {
                // values are equals if the two string are null or if they are empty
                // and not null
                valuesAreEquals = string.IsNullOrEmpty(value2);
            }

            return valuesAreEquals;
        }

        #endregion

        #region ValueIsGreater method

        /// <summary>
        /// Checks whether the first value is greater than the second one if 
        /// <code>true</code> the first value is greater than the second one.
        /// </summary>
        /// <param name="value1">The first value to be compared.</param>
        /// <param name="value2">The second value to be compared.</param>
        /// <returns>
        /// <code>true</code> if the first value is greater than the second,
        /// <code>false</code> otherwise.
        /// </returns>
        public override bool ValueIsGreater(string value1, string value2)
        {
            bool valueIsGreater = false;

            // A null value1 is never greater, whatever value2 is.
            if (value1 != null)
            {
                // we check only against "value1" to handle the case when "value2" is null which
                // can occur when evaluating to knew whether a rue must be applied or not
                int comparisonValue = value1.CompareTo(value2);
                if (comparisonValue > 0)
                {
                    valueIsGreater = true;
                }
            }

            return valueIsGreater;
        }

        #endregion

        #region ValueIsLower method

        /// <summary>
        /// Checks whether the first value is lower than the second one
        /// <code>true</code> the first value is lower than the second one.
        /// </summary>
        /// <param name="value1">The first value to be compared.</param>
        /// <param name="value2">The second value to be compared.</param>
        /// <returns>
        /// <code>true</code> if the first value is lower than the second one,
        /// <code>false</code> otherwhise.
        /// </returns>
        public override bool ValueIsLower(string value1, string value2)
        {
            bool valueIsLower = false;

            // A null value2 means value1 cannot be lower, so the result stays false.
            if (value2 != null)
            {
                // we check only against "value2" to handle the case when "value1" is null which
                // can occur when evaluating to knew whether a rue must be applied or not
                int comparisonValue = value2.CompareTo(value1);
                if (comparisonValue > 0)
                {
                    valueIsLower = true;
                }
            }

            return valueIsLower;
        }

        #endregion

        #region ConvertValueFromAttributeValue method

        /// <summary>
        /// Converts the specified attribute value to the corresponding
        /// '<see cref="TValue"/>' value.
        /// </summary>
        /// <param name="attributeValue">The attribute value.</param>
        /// <returns>
        /// The correspond '<see cref="TValue"/> value.
        /// </returns>
        protected override string ConvertValueFromAttributeValue(object attributeValue)
        {
            // A null attribute value throws NullReferenceException here.
            return attributeValue.ToString();
        }

        #endregion


        #region ConvertValueToAttributeValue method

        /// <summary>
        /// Converts the specified '<see cref="TValue"/>' value to the attribute value.
        /// </summary>
        /// <param name="value">The '<see cref="TValue"/>' value to convert.</param>
        /// <returns>
        /// The converted attribute value.
        /// </returns>
        protected override object ConvertValueToAttributeValue(string value)
        {
            return null;
        }

        #endregion

        #endregion
    }

    /// <summary>
    /// Implementation of '<see cref="CommandValueInterfaceComponentBase&lt;T&gt;"/> used for string state.
    /// </summary>
    public class CommandStringStateInterfaceComponentBase : CommandStringInterfaceComponentBase
    {
        #region CommandStringStateInterfaceComponentBase constructor

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandStringStateInterfaceComponentBase"/> class.
        /// </summary>
        /// <param name="kernel">The kernel services.</param>
        public CommandStringStateInterfaceComponentBase(IKernel kernel)
            : base(kernel)
        {
        }

        #endregion

    }
}
