/*
 * Maps a signed 16-bit drive status code onto named states: negative codes mark invalid or
 * unconnected readings, and 0 to 9 are the drive states.
 */
using System;

namespace Servo4CommandServices.Constants
{
    public class DRIVECOM
    {
        public enum Constants : short
        {
            Invalid = -2,
            NotConnected = -1,

            Reserved = 0,
            Start = 1,
            NotReadyToSwitchOn = 2,
            SwitchOnDisabled = 3,
            ReadyToSwitchOn = 4,
            SwitchedOn = 5,
            OperationEnabled = 6,
            QuickStopActive = 7,
            FaultReactionActive = 8,
            Fault = 9
        };

        #region Utilities
        public static DRIVECOM.Constants convertValueToConstant(short value)
        {
            // Codes outside -2..9 become Invalid instead of an unnamed enum value: 12 gives
            // Invalid, 6 gives OperationEnabled.
            if (Enum.IsDefined(typeof(DRIVECOM.Constants), value))
            {
                return (DRIVECOM.Constants)value;
            }
            return DRIVECOM.Constants.Invalid;
        }
        #endregion
    }
}
