namespace Servo4Modbus {
  public class DriveUtils {
    /// <summary>
    /// Maps a status word to a drive state; unconvertible or unmatched words give Reserved.
    /// </summary>
    public static DriveStates
    GetDriveComState(object DCOM_STATUSWORD_Value) {
      var driveState = DriveStates.Reserved;

      var int64Conversion =
        Servo4CommonUtils.Converters.GetInt64ValueInvariant(DCOM_STATUSWORD_Value);
      if (int64Conversion.Success) {
        var statusWord = int64Conversion.Value;
        // Mask 79 decides the first four states; other words fall back to mask 111. Example: word
        // 0x0027 gives 7 under mask 79 (no match), then 39 under mask 111, so OperationEnabled.
        var statusWordFromStates = statusWord & 79;
        var statusWordFromState1 = statusWord & 111;
        switch (statusWordFromStates) {
          case 0:
            driveState = DriveStates.NotReadyToSwitchOn;
            break;
          case 64:
            driveState = DriveStates.SwitchOnDisabled;
            break;
          case 15:
            driveState = DriveStates.FaultReactionActive;
            break;
          case 8:
            driveState = DriveStates.Fault;
            break;
          default:
            switch (statusWordFromState1) {
              case 33:
                driveState = DriveStates.ReadyToSwitchOn;
                break;
              case 35:
                driveState = DriveStates.SwitchedOn;
                break;
              case 39:
                driveState = DriveStates.OperationEnabled;
                break;
              case 7:
                driveState = DriveStates.QuickStopActive;
                break;
            }
            break;
        }
      }

      return driveState;
    }
  }

}
