namespace DeviceView.CommandPanel.Commands.Generic.Value.GraphicalInterface
{
    using System;

    /// <summary>
    /// Used to provide graphical management of a command with an integer as value.
    /// </summary>
    /// <remarks>
    /// The 'AttributeComponent' and '<see cref="ValueComponent"/>' members must be instantiated
    /// by user, 'ValueComponent' being the default '<see cref="int"/>' value component.
    /// </remarks>
    public class ValueCommandIntegerDefaultGraphicalInterface : ValueCommandBaseGraphicalInterface<int>
    {
        #region Constants

        /// <summary>
        /// The name of the '<see cref="ValueCommandIntegerDefaultGraphicalInterface"/>.ComputeValueFromIntegerValue'.
        /// function.
        /// </summary>
        private const string _FunctionNameComputeValueFromIntegerValue = "ComputeValueFromIntegerValue";

        /// <summary>
        /// format used to report when we can not convert the value of the DataComponent
        /// because it is out of range. 
        ///  - 0 : [ContainerName]. 
        ///  - 1 : function name in which the error has happened. 
        ///  - 2 : the value we couldn not convert. 
        ///  - 3 : Type of the value. 
        ///  - 4 : Type expected    
        /// </summary>
        private const string _ErrorMsgCanNotConvertValue = "{0}-{1} : can not convert value \"{2}\" from type \"{3}\" to type \"{4}\".";

        #endregion

        #region ValueCommandIntegerDefaultGraphicalInterface constructor

        /// <summary>
        /// Initializes a new instance of the '<see cref="ValueCommandIntegerDefaultGraphicalInterface">
        /// ValueCommandIntegerDefaultGraphicalInterface</see>' class.
        /// </summary>
        public ValueCommandIntegerDefaultGraphicalInterface()
            : base()
        {
        }

        #endregion

        #region Methods

        #region Methods inherited from ValueCommandBaseGraphicalInterface<TValue>

        /// <summary>
        /// Checks whether the two values are equales of not.
        /// </summary>
        /// <param name="value1">The first value.</param>
        /// <param name="value2">The second value.</param>
        /// <returns>
        /// '<c>true</c>' if the two values are equal, '<c>false</c>' otherwise.
        /// </returns>
        protected override bool ValuesAreEquals(int value1, int value2)
        {
            // Plain int equality; no tolerance or conversion applies.
            return (value1 == value2);
        }

        #endregion
        #region ComputeValueFromIntegerValue method

        /// <summary>
        /// Computes the value from the integer value.
        /// </summary>
        /// <param name="integerValue">The  integer value.</param>
        /// <returns>
        /// The corresponding value.
        ///</returns>
        protected override int ComputeValueFromIntegerValue(int integerValue)
        {
            try
            {
                // Identity mapping: the integer value is the command value, so 42 stays 42.
                return integerValue;
            }
            catch (OverflowException e)
            {
                throw e;
            }
        }

        /// <summary>
        /// Computes the integer value from the value.
        /// </summary>
        /// <param name="value">The value.</param>
        /// <returns>
        /// The computed integer value from the specified '<paramref name="value"/>'.
        /// </returns>
        protected override int ComputeIntegerValueFromValue(int value)
        {
            // Inverse of ComputeValueFromIntegerValue; together they round-trip every int
            // unchanged.
            return value;
        }
        #endregion

        #endregion

    }
}
