namespace Servo4utils.Services
{
    /// <summary>
    /// Outcome of a service started through ServiceStarter.
    /// </summary>
    public class ExecutionResult
    {
        /// <summary>True when the device holds the service and it was started.</summary>
        public bool Started { get; set; }

        /// <summary>True when the service ran and its first result, if a bool, is true.</summary>
        public bool Successfull { get; set; }

        /// <summary>True when the wait for the end of the service timed out.</summary>
        public bool TimeoutOccured { get; set; }

        /// <summary>What the service returned (null until it ends).</summary>
        public object[] Result { get; set; }

        internal void SetResult(object[] result)
        {
            Result = result;
            Successfull = result != null && (result.Length == 0 || !(result[0] is bool) || (bool)result[0]);
        }
    }
}
