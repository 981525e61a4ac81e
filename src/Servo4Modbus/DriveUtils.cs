/*
 * Maps a status-word value to a drive state. The value is converted to Int64, and a failed
 * conversion yields Reserved. Mask1 isolates the bits for the first group of states. Only when
 * none of those match is Mask2 applied, and its result is tested against the remaining states. A
 * value matching neither group stays Reserved.
 */
namespace Servo4Modbus {
  public class DriveUtils {
    public static DriveStates
    GetDriveComState(object DCOM_STATUSWORD_Value) {
      var driveState = DriveStates.Reserved;

      var int64Conversion =
        Servo4CommonUtils.Converters.GetInt64ValueInvariant(DCOM_STATUSWORD_Value);
      if (int64Conversion.Success) {
        var statusWord = int64Conversion.Value;
        // The two masks can select different bit sets, so each group of states is compared on its
        // own masked value.
        var statusWordFromStates = statusWord & (long)DCOM_STATUS_masks.Mask1;
        var statusWordFromState1 = statusWord & (long)DCOM_STATUS_masks.Mask2;
        switch ((DCOM_STATUS_values)statusWordFromStates) {
          case DCOM_STATUS_values.NotReadyToSwitchOn:
            driveState = DriveStates.NotReadyToSwitchOn;
            break;
          case DCOM_STATUS_values.SwitchOnDisabled:
            driveState = DriveStates.SwitchOnDisabled;
            break;
          case DCOM_STATUS_values.FaultReactionActive:
            driveState = DriveStates.FaultReactionActive;
            break;
          case DCOM_STATUS_values.Fault:
            driveState = DriveStates.Fault;
            break;
          // The ready, switched-on, operation-enabled and quick-stop states are tested only after
          // the first mask matched none of its four states.
          default:
            switch ((DCOM_STATUS_values)statusWordFromState1) {
              case DCOM_STATUS_values.ReadyToSwitchOn:
                driveState = DriveStates.ReadyToSwitchOn;
                break;
              case DCOM_STATUS_values.SwitchedOn:
                driveState = DriveStates.SwitchedOn;
                break;
              case DCOM_STATUS_values.OperationEnabled:
                driveState = DriveStates.OperationEnabled;
                break;
              case DCOM_STATUS_values.QuickStopActive:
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
