// Stands in for Syncfusion's DoubleRange: a closed interval of doubles with union, inflation and containment.
using System;

namespace Syncfusion.Windows.Forms.Chart
{
    public struct DoubleRange
    {
        public DoubleRange(double start, double end)
        {
            Start = Math.Min(start, end);
            End = Math.Max(start, end);
        }

        public double Start { get; }

        public double End { get; }

        public double Delta
        {
            get { return End - Start; }
        }

        public bool Inside(double value)
        {
            return value >= Start && value <= End;
        }

        /// <summary>The range widened by the given amount on each side.</summary>
        public static DoubleRange Inflate(DoubleRange range, double value)
        {
            return new DoubleRange(range.Start - value, range.End + value);
        }

        public static DoubleRange Union(DoubleRange range, double value)
        {
            return new DoubleRange(Math.Min(range.Start, value), Math.Max(range.End, value));
        }
    }
}
