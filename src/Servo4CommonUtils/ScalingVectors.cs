/*
 * Names the three scaled quantities: position, velocity and acceleration.
 */
namespace Servo4CommonUtils
{
    public class ScalingVectors
    {
        public const string _POSITION = "Position";
        public const string _VELOCITY = "Velocity";
        public const string _ACCELERATION = "Acceleration";
    }
}
