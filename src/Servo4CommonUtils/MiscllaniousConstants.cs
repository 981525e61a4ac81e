/*
 * Shared literals: digits as strings and shorts, "N/A", "YES" and "NO", an approximate pi, 360 and
 * 60.
 */
namespace Servo4CommonUtils
{
    public class MiscllaniousConstants
    {
        #region Number Constants

        public const string _STRING_ZERO = "0";

        public const string _STRING_ONE = "1";

        public const short _DIGIT_ZERO = 0;

        public const short _DIGIT_ONE = 1;

        public const short _DIGIT_TWO = 2;

        public const short _DIGIT_THREE = 3;

        public const short _DIGIT_FOUR = 4;

        public const short _DIGIT_FIVE = 5;

        public const short _DIGIT_SIX = 6;

        public const short _DIGIT_SEVEN = 7;

        public const short _DIGIT_EIGHT = 8;

        public const short _DIGIT_NINE = 9;

        public const string _NOT_AVAILABLE = "N/A";

        public const string _STATE_YES = "YES";

        public const string _STATE_NO = "NO";

        /// <summary>
        /// A float rounded to five decimals, about 2.65e-6 below Math.PI, so 2 * _PI gives 6.28318
        /// rather than 6.2831853.
        /// </summary>
        public const float _PI = 3.14159f;

        public const short _THREE_SIXTY = 360;

        public const short _SIXTY = 60;

        #endregion
    }
}
