/*
 * Enum naming a circular measure: radius, diameter or circumference.
 */
namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    enum RelevanceType : int
    {
        Radius=0,
        Diameter=1,
        Circumference=2
    }
}
