/*
 * Enumerations for drive state: DriveStates numbers the states in order from Reserved = 0, so
 * Fault is 9, and two CANopen status enums give a bit pattern for each state and two masks.
 */
namespace Servo4Modbus
{
    #region enums

    public enum DriveStates
    {
        Reserved = 0,
        Start,
        NotReadyToSwitchOn,
        SwitchOnDisabled,
        ReadyToSwitchOn,
        SwitchedOn,
        OperationEnabled,       
        QuickStopActive,
        FaultReactionActive,
        Fault
    }

    /// <summary>
    /// CANopen - 402 (400D h) DCOM.status on/off mapping 
    /// </summary>
    public enum DCOM_STATUS_values
    {
        /// <summary>
        /// Reserved0, Reserved1 and NotReadyToSwitchOn all equal 0, so converting 0 back to a name
        /// cannot tell them apart.
        /// </summary>
        Reserved0 = 0x00,
        Reserved1 = 0x00,
        NotReadyToSwitchOn = 0x00,
        SwitchOnDisabled = 0x40,
        ReadyToSwitchOn = 0x21,
        SwitchedOn = 0x23,
        OperationEnabled = 0x27,
        QuickStopActive = 0x07,
        FaultReactionActive = 0x0F,
        Fault = 0x08
    }
    /// <summary>
    /// CANopen - 402 (400D h) masks
    /// </summary>
    public enum DCOM_STATUS_masks
    {
        Mask1 = 0x4F,
        Mask2 = 0x6F
    }

    #endregion
}
