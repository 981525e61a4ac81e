namespace ScopeGUI
{
    /// <summary>
    /// This enumeration is used to sort the widget in given order. This order will be used in:
    /// menu, window management
    /// </summary>
    public enum WidgetType
    {
        /// <summary>
        /// The numeric values set the order of the widgets in menus and window management.
        /// </summary>
        Channel = 0,
        Settings = 1,
        Trigger = 2,
        CaptureData = 3,
        Trace = 4
    }

    /// <summary>
    /// Start or stop the scope. This enumration is used to store the current value of the start/stop button
    /// (start mean that the scope is running)
    /// </summary>
    public enum StartStop
    {
        /// <summary>
        /// Start means the scope is running.
        /// </summary>
        Start = 0,
        Stop = 1
    }

    /// <summary>
    /// This enumeration is used to describe the service executions state
    /// </summary>
    public enum ServiceStates
    {
        None = 0,
        ExecuteServiceAsked = 1,
        ExecutionSucceeded = 2,
        ExecutionFailed = 3
    }

    public enum ScopeType
    {
        /// <summary>
        /// None marks that no scope type has been chosen.
        /// </summary>
        None = -1,
        /// <summary>
        /// SlowScope is the scope calculate by the GUI.
        /// </summary>
        SlowScope = 0,
        /// <summary>
        /// FastScope is the scope calculate by software
        /// </summary>
        FastScope = 1
    }

    /// <summary>
    /// This enumeration contains the differents types of triggering
    /// </summary>
    public enum TriggerType
    {
        Standard = 0,
        Expert = 1
    }

    /// <summary>
    /// This enumeration contains the differents acquisition status
    /// </summary>
    public enum ScopeStates
    {
        NONE = -1,
        STOPPED = 0,
        WAITING = 1,
        TRIGGERING = 2,
        READY = 3,
        /// <summary>
        /// The names that the profile panel gives the acquisition states.
        /// </summary>
        WAIT = WAITING,
        RUN = TRIGGERING,
        AVAILABLE = 4,
        /// <summary>
        /// The states shown by the scope widgets: None (also Stand_By and Ready) while no
        /// acquisition runs, Running while the fast scope acquires, Capturing while the slow scope
        /// records, Completed once its recording time is over.
        /// </summary>
        None = 10,
        Stand_By = None,
        Ready = None,
        Running = 11,
        Capturing = 12,
        Completed = 13
    }

    /// <summary>
    /// This enumeration describes the differents states of a trace data
    /// </summary>
    public enum TraceType
    {
        /// <summary>
        /// Free traces sit unused in the pool and are handed out by GetFreeTrace.
        /// </summary>
        Free = 0,
        Imported = 1,
        Acquired = 2
    }

    /// <summary>
    /// This enumeration contains the differents trace displays
    /// </summary>
    public enum TraceDisplayType
    {
        /// <summary>
        /// None lies outside the real modes, so any real mode differs from it.
        /// </summary>
        None = -1,
        Time = 0,
        dyDt = 1,
        FFT = 2
    }

    /// <summary>
    /// This enumeration contains the differents fft display mode
    /// </summary>
    public enum FftDisplayMode
    {
        Linear = 0,
        Logarithmic = 1
    }

    /// <summary>
    /// This enumeration contains the fft window types
    /// </summary>
    public enum WindowType
    {
        WINDOW_CARBOX = 0,
        WINDOW_HAMMING = 1,
        WINDOW_HANNING = 2,
        WINDOW_BLACKMAN = 3,
    }

    public enum AxisLabelType
    {
        /// <summary>
        /// None is 0; the units follow it at 1 to 4.
        /// </summary>
        None = 0,
        MiliSecond,
        Second,
        Minute,
        Hour,
    }
}
