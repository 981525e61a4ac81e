using System;

namespace Servo4.SketchViews.CodedViews.ScalingMultiProc.Mechanics
{
    /// <summary>
    /// A position value with its unit, converted between units of the same kind (angles or
    /// lengths); a conversion between an angle and a length throws InvalidOperationException.
    /// </summary>
    public class Unit
    {
        private const double Angle = 1;
        private const double Length = 2;

        public Unit(double value, UnitTypes type)
        {
            Value = value;
            Type = type;
        }

        public double Value { get; private set; }

        public UnitTypes Type { get; private set; }

        public Unit To(UnitTypes type)
        {
            if (Kind(type) != Kind(Type))
                throw new InvalidOperationException(string.Format("No conversion from {0} to {1}", Type, type));
            return new Unit(Value * InBaseUnit(Type) / InBaseUnit(type), type);
        }

        private static double Kind(UnitTypes type)
        {
            return type <= UnitTypes.rad ? Angle : Length;
        }

        /// <summary>
        /// Size of one unit in revolutions for angles, in metres for lengths.
        /// </summary>
        private static double InBaseUnit(UnitTypes type)
        {
            switch (type)
            {
                case UnitTypes.rev: return 1;
                case UnitTypes.deg: return 1.0 / 360;
                case UnitTypes.rad: return 1.0 / (2 * Math.PI);
                case UnitTypes.m: return 1;
                case UnitTypes.dm: return 1e-1;
                case UnitTypes.cm: return 1e-2;
                case UnitTypes.mm: return 1e-3;
                case UnitTypes.um: return 1e-6;
                case UnitTypes.nm: return 1e-9;
                case UnitTypes.inch: return 0.0254;
                default: return 0.3048;
            }
        }
    }
}
