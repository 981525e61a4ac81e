namespace Oscilloscope.Graph
{
    /// <summary>
    /// Constant
    /// </summary>
    public static class Constants
    {
        #region Fields

        /// <summary>
        /// The number 0
        /// </summary>
        public const int Number_0 = 0;

        /// <summary>
        /// The number 1
        /// </summary>
        public const int Number_1 = 1;

        /// <summary>
        /// The number 2
        /// </summary>
        public const int Number_2 = 2;

        /// <summary>
        /// The number double 0
        /// </summary>
        public const double NUMBER_DOUBLE_0 = 0;

        /// <summary>
        /// The axis maximum
        /// </summary>
        public const double AXIS_MAXIMUM = 100;

        /// <summary>
        /// The axis minimum
        /// </summary>
        public const double AXIS_MINIMUM = 0;

        /// <summary>
        /// The x axis buffer
        /// </summary>
        public const double XAxis_BUFFER = 500;

        /// <summary>
        /// The y axis maximum buffer
        /// </summary>
        public const double YAxisMax_BUFFER = 40;

        /// <summary>
        /// The y axis minimum buffer
        /// </summary>
        public const double YAxisMin_BUFFER = 10;

        /// <summary>
        /// The property group
        /// </summary>
        public const string PROPERTY_GROUP = "Scope Graph Component";

        /// <summary>
        /// Thetool tip interval
        /// </summary>
        public const int TOOLTIP_INTERVAL = 1000;

        /// <summary>
        /// Tooltip closing interval
        /// </summary>
        public const int TOOLTIP_INTERVAL_CLOSE = 5000;

        /// <summary>
        /// The tool tip off set x
        /// </summary>
        public const int TOOLTIP_OFFSET_X = 10;

        /// <summary>
        /// The tool tip off set y
        /// </summary>
        public const int TOOLTIP_OFFSET_Y = 10;
        #endregion
    }
}

namespace Oscilloscope.Graph.Data
{
    /// <summary>
    /// Enum for Trace Age
    /// </summary>
    public enum TraceAge
    {
        /// <summary>
        /// Trace ages are declared in order from Age1 to Age4, so their underlying values run from
        /// 0 to 3.
        /// </summary>
        Age1,
        Age2,
        Age3,
        Age4,
        /// <summary>
        /// The names the trace widget gives the ages, from the newest trace to the oldest.
        /// </summary>
        NEW = Age1,
        OLD = Age2,
        OLD1 = Age3,
        OLD2 = Age4
    }
}
