/*
 * Holds named integer constants for indices, comparison results, string positions and an alpha
 * level. Being const, their values are copied into any code that uses them at compile time.
 */
namespace ExtGUILibrary.Controls.Syncfusion.ExtPSGridGrouping
{
    internal class ConstantNumericValues
    {
        public const int _IntegerZeroValue = 0;
        public const int _IntegerOneValue = 1;
        public const int _IntegerTwoValue = 2;
        public const int _FirstFieldColumnIndex = 1;
        public const int _ControlTopChildIndex = 0;
        public const int _FirstDataRowIndex = 0;
        public const int _FirstPrimaryKeyIndex = 0;
        public const int _ComparisonEqualResult = 0;
        public const int _StringStartIndex = 0;
        public const int _StringCharacterSize = 1;
        /// <summary>
        /// 128 of the 0–255 alpha range is roughly half opacity.
        /// </summary>
        public const int _AlphaChannel50Percents = 128;
        #region Constructors

        public ConstantNumericValues()
        {
        }

        #endregion //Constructors
    }
}
