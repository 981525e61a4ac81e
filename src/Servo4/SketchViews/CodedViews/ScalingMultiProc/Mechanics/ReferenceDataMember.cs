/*
 * Enum with two indexes of reference data, the system name and the reference name.
 */
namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    public enum ReferenceDataMember:int
    {
        LinearMotionSystemName=0,
        ReferenceName=1,
    };
}
