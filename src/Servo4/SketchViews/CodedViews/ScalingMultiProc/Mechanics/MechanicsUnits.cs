using System.Collections.Generic;

namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// Application position units that the mechanics panels offer, by the code they send.
    /// </summary>
    static class MechanicsUnits
    {
        public static readonly IDictionary<string, string> PositionUnits = new Dictionary<string, string>
        {
            { "0", "m" }, { "1", "cm" }, { "2", "mm" }, { "3", "um" }, { "4", "inch" }, { "5", "rev" }, { "6", "deg" }, { "7", "rad" }
        };
    }
}
