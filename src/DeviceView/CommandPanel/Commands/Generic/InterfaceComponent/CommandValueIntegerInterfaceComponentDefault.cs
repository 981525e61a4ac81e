namespace DeviceView.CommandPanel.Commands.Generic.InterfaceComponent
{
    using ArchitectureLayer.Architecture;

    /// <summary>
    /// Default implementation of a '<see cref="CommandValueInterfaceComponentBase&lt;T&gt;"/>' instance
    /// using an integer type.
    /// </summary>
    public class CommandValueIntegerInterfaceComponentDefault : CommandValueInterfaceComponentBase<int>
    {
        #region CommandValueIntegerInterfaceComponentDefault constructor

        /// <summary>
        /// Initializes a new instance of the
        /// '<see cref="CommandValueIntegerInterfaceComponentDefault">
        /// CommandValueIntegerInterfaceComponentDefault</see>' class.
        /// </summary>
        /// <param name="kernel">The kernel services.</param>
        public CommandValueIntegerInterfaceComponentDefault(IKernel kernel)
            : base(kernel)
        {
        }

        #endregion

        #region Methods

        #region ValuesAreEquals method

        /// <summary>
        /// Checks whether the two values are equals or not.
        /// </summary>
        /// <param name="value1">The first value. </param>
        /// <param name="value2">The second value.</param>
        /// <returns>
        /// '<c>true</c>' if the two values are equals, '<c>false</c>' otherwise.
        /// </returns>
        public override bool ValuesAreEquals(int value1, int value2)
        {
            // Plain int equality, so for example 5 and 5 are equal and 5 and 6 are not.
            return (value1 == value2);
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
        public override bool ValueIsGreater(int value1, int value2)
        {
            // Strict comparison: equal values are never greater, so 5 against 5 gives false.
            return (value1 > value2);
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
        public override bool ValueIsLower(int value1, int value2)
        {
            // Strict comparison: equal values are never lower, so 5 against 5 gives false. At most
            // one of greater, lower and equal holds for any pair.
            return (value1 < value2);
        }

        #endregion

        #endregion

    }
}
