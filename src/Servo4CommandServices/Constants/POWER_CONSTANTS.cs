namespace Servo4CommandServices.Constants
{
    /// <summary>
    /// Values of the drive's Power state attribute; -1 marks a drive with no connection.
    /// </summary>
    public class POWER_CONSTANTS
    {
        /// <summary>
        /// Mode FAULT
        /// </summary>
        public const short FAULT = 2;

        /// <summary>
        /// Mode NotConnected
        /// </summary>
        public const short NotConnected = -1;

        /// <summary>
        /// Mode POWER_DISABLED
        /// </summary>
        public const short POWER_DISABLED = 0;

        /// <summary>
        /// Mode POWER_ENABLED
        /// </summary>
        public const short POWER_ENABLED = 1;


        /// <summary>
        /// Ctor.
        /// </summary>
        private POWER_CONSTANTS()
        {
        }
    }
}
