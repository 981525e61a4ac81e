// Stands in for Syncfusion's ChartMath: rounding a value to a multiple of an interval, and the "nice" tick interval of a range.
using System;

namespace Syncfusion.Windows.Forms.Chart
{
    public static class ChartMath
    {
        /// <summary>The multiple of the interval just below (or, with up, just above) the value.</summary>
        public static double Round(double value, double interval, bool up)
        {
            if (interval <= 0)
                return value;
            double n = value / interval;
            double r = Math.Round(n);
            if (Math.Abs(n - r) < 1e-9)
                return r * interval;
            return (up ? Math.Ceiling(n) : Math.Floor(n)) * interval;
        }

        /// <summary>1, 2 or 5 times a power of ten, nearest to delta / desiredIntervals.</summary>
        internal static double NiceInterval(double delta, int desiredIntervals)
        {
            if (delta <= 0 || double.IsNaN(delta) || double.IsInfinity(delta))
                return 1;
            double raw = delta / Math.Max(1, desiredIntervals);
            double power = Math.Pow(10, Math.Floor(Math.Log10(raw)));
            double lead = raw / power;
            double nice = lead < 1.5 ? 1 : lead < 3.5 ? 2 : lead < 7.5 ? 5 : 10;
            return nice * power;
        }
    }
}
