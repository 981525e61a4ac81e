/*
 * Collects the unit labels offered for mechanics input: position in rad or deg, and velocity and
 * acceleration in rad, deg or rpm, each also in a variant suffixed " (motor)". These are const
 * strings, so their values are compiled into every assembly that reads them, and changing one
 * means rebuilding those callers.
 */
namespace Servo4CommonUtils
{
    /// <summary>
    /// This class defines the forbidden resolutions for mechanics input.
    /// </summary>
    public class ForbiddenResolutions
    {
        public const string _POSITION_UNIT_RAD = "rad";
        public const string _POSITION_UNIT_DEG = "deg";
        public const string _VELOCITY_UNIT_RAD = "rad/s";
        public const string _VELOCITY_UNIT_DEG = "deg/s";
        public const string _VELOCITY_UNIT_RAD_MOTOR = "rad/s (motor)";
        public const string _VELOCITY_UNIT_DEG_MOTOR = "deg/s (motor)";
        public const string _VELOCITY_UNIT_RPM = "rpm";
        public const string _VELOCITY_UNIT_RPM_MOTOR = "rpm (motor)";
        public const string _ACCELERATION_UNIT_RAD = "rad/s2";
        public const string _ACCELERATION_UNIT_DEG = "deg/s2";
        public const string _ACCELERATION_UNIT_RAD_MOTOR = "rad/s2 (motor)";
        public const string _ACCELERATION_UNIT_DEG_MOTOR = "deg/s2 (motor)";
        public const string _ACCELERATION_UNIT_RPM = "rpm/s2";
        public const string _ACCELERATION_UNIT_RPM_MOTOR = "rpm/s2 (motor)";
    }
}
