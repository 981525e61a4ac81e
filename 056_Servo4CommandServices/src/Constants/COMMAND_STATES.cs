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
        SWEnabled = 5
    }
}
