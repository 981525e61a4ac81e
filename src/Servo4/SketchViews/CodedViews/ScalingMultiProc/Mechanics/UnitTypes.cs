namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// Position units of the scaling, named as the drive shows them (parsed ignoring case).
    /// </summary>
    public enum UnitTypes
    {
        rev,
        deg,
        rad,
        m,
        dm,
        cm,
        mm,
        um,
        nm,
        inch,
        ft
    }
}
