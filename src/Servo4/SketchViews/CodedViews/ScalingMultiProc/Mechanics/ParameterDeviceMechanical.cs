namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// Numbers of the rotary table inputs among DEVICE_MECHVAR1 to 8 (1 holds the mechanics id).
    /// </summary>
    enum ParameterDeviceMechanical : short
    {
        RELEVANCENUM = 2,
        MOTORGEARNUM = 3,
        MOTORGEARDENOM = 4,
        LOADGEARNUM = 5,
        APPUNITS = 6,
        APPUNITMULTNUM = 7,
        APPUNITMULT = 8
    }
}
