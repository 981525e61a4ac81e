namespace Servo4CommandServices.Constants
{
    /// <summary>
    /// Values are compared numerically elsewhere: anything above NotControllable except
    /// NotControlled counts as holding control.
    /// </summary>
    public enum COMMAND_STATES : ushort
    {
        NotControllable = 0,
        NotControlled = 1,
        Controlled = 3,
        SWEnabled = 5,

        // Names used by the command panel; each aliases the state that CommandProcessor sets.
        // Released: nobody holds control here; settable when control can be grabbed.
        RELEASED_NOT_SETTABLE = NotControllable,
        RELEASED_SETTABLE = NotControlled,
        // Controlled: this tool holds control; settable while the drive is not running.
        CONTROLLED_SETTABLE = Controlled,
        CONTROLLED_NOT_SETTABLE = SWEnabled,
        CONTROL_UNIT = Controlled,
        LOCAL_UNIT = SWEnabled,
        // A start command is accepted only with the power stage enabled.
        InvalidCmd = Controlled,
        CmdAccepted = SWEnabled,
        // Without exclusive access the internal profile can't start; with it the scope is followed.
        STATE_COMMISSIONING = NotControllable,
        STATE_CONFIGURATION = NotControlled,
        STATE_DIAG = Controlled,
        STATE_AUTOTUNING = SWEnabled
    }
}
