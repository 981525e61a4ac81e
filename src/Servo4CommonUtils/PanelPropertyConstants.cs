/*
 * Eight panel property keys, each value equal to its constant name without the leading underscore;
 * for example, _MECHANICAL_INPUTS is "MECHANICAL_INPUTS".
 */
namespace Servo4CommonUtils
{
    /// <summary>
    /// Property constants used in the kernal layer
    /// </summary>
    public class PanelPropertyConstants
    {
        public const string _APPLICATION_POSITION_UNITS = "APPLICATION_POSITION_UNITS";
        public const string _SCALING_FRACTIONS_BY_TEXT = "SCALING_FRACTIONS_BY_TEXT";
        public const string _SCALING_FRACTIONS_BY_VALUE = "SCALING_FRACTIONS_BY_VALUE";
        public const string _SCALING_FACTORS = "SCALING_FACTORS";
        public const string _MECHANICAL_INPUTS = "MECHANICAL_INPUTS";
        public const string _ACTIVE_MECHANICS = "ACTIVE_MECHANICS";
        public const string _SELECTED_MECHANICS = "SELECTED_MECHANICS";
        public const string _SCALING_FACTOR_LIMITS = "SCALING_FACTOR_LIMITS";
    }
}
