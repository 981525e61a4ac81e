// Stands in for Syncfusion's MinMaxInfo: an axis range with its tick interval.
using System;

namespace Syncfusion.Windows.Forms.Chart
{
    [Serializable]
    public class MinMaxInfo
    {
        public MinMaxInfo(double min, double max, double interval)
        {
            Min = min;
            Max = max;
            Interval = interval;
        }

        public double Min { get; set; }

        public double Max { get; set; }

        public double Interval { get; set; }

        public double Delta
        {
            get { return Max - Min; }
        }

        /// <summary>How many whole intervals the range holds (at least 1).</summary>
        public int NumberOfIntervals
        {
            get { return Interval > 0 ? Math.Max(1, (int)Math.Round(Delta / Interval)) : 1; }
        }
    }
}
