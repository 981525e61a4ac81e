namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// Numbers of the gear belt linear axis inputs among DEVICE_MECHVAR1 to 8 (1 holds the
    /// mechanics id).
    /// </summary>
    enum MechanicalSubDevices : short
    {
        TRANSMISSION = 2,
        TRANSMISSION_DENO = 3,
        TRANSMISSION_NUM = 4,
        ENGINGUNIT = 5
    }
}
