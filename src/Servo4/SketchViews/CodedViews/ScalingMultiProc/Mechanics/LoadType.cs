/*
 * Enum with two units for a load, turns or teeth.
 */
namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    enum LoadType : int
    {
        Turns = 0,
        Teeth = 1
    }
}
