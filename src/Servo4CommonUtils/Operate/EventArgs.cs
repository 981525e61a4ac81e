namespace Servo4CommonUtils.Operate
{
    /// <summary>
    /// Event arguments carrying a single value.
    /// </summary>
    public class EventArgs<T> : System.EventArgs
    {
        /// <summary>
        /// Value is set only here. The private setter keeps it fixed for every handler.
        /// </summary>
        public EventArgs(T value)
        {
            Value = value;
        }

        public T Value { get; private set; }
    }

    /// <summary>
    /// Event arguments carrying two values.
    /// </summary>
    public class EventArgs<TB, TS> : System.EventArgs
    {
        /// <summary>
        /// Both values are fixed at construction, so handlers cannot replace them.
        /// </summary>
        public EventArgs(TB value1, TS value2)
        {
            Value1 = value1;
            Value2 = value2;
        }

        public TB Value1 { get; private set; }

        public TS Value2 { get; private set; }
    }
}
