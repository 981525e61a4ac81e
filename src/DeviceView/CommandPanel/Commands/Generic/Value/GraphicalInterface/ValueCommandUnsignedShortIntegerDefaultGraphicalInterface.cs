namespace DeviceView.CommandPanel.Commands.Generic.Value.GraphicalInterface
{
    using System;

    /// <summary>
    /// Used to provide graphical management of a command with an unsigned short integer as value.
    /// </summary>
    /// <remarks>
    /// The 'AttributeComponent' and '<see cref="ValueComponent"/>' members must be instantiated
    /// by user, 'ValueComponent' being the default '<see cref="ushort"/>' value component.
    /// </remarks>
    public class ValueCommandUnsignedShortIntegerDefaultGraphicalInterface : ValueCommandBaseGraphicalInterface<ushort>
    {
        #region Constants

        /// <summary>
        /// The name of the '<see cref="ValueCommandUnsignedShortIntegerDefaultGraphicalInterface"/>.ComputeValueFromIntegerValue'.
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

        #region ValueCommandUnsignedShortIntegerDefaultGraphicalInterface constructor

        /// <summary>
        /// Initializes a new instance of the
        /// '<see cref="ValueCommandUnsignedShortIntegerDefaultGraphicalInterface">
        /// ValueCommandUnsignedShortIntegerDefaultGraphicalInterface</see>' class.
        /// </summary>
        public ValueCommandUnsignedShortIntegerDefaultGraphicalInterface()
            : base()
        {
        }

        #endregion

        #region Methods

        /// <summary>
        /// Checks whether the two values are equales or not.
        /// </summary>
        /// <param name="value1">The first value.</param>
        /// <param name="value2">The second value.</param>
        /// <returns>
        /// '<c>true</c>' if the two values are equal, '<c>false</c>' otherwise.
        /// </returns>
        protected override bool ValuesAreEquals(ushort value1, ushort value2)
        {
            // Both values are ushort, so plain equality compares their numeric values exactly.
            return (value1 == value2);
        }

        /// <summary>
        /// Computes the value from the integer value.
        /// </summary>
        /// <param name="integerValue">The  integer value.</param>
        /// <returns>
        /// The corresponding value.
        /// </returns>
        protected override ushort ComputeValueFromIntegerValue(int integerValue)
        {
            // Only integer values from 0 to 65535 have a ushort with the same numeric value.
            try
            {
                // conversion from int32 to uint16 can overflow (Upper range is not tested)
                return (ushort)integerValue;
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
        /// The computed integer value from the specified value.
        /// </returns>
        protected override int ComputeIntegerValueFromValue(ushort value)
        {
            // Widening from ushort always fits, so every value from 0 to 65535 comes back
            // unchanged as an int.
            return value;
        }
        #endregion
    }
}
