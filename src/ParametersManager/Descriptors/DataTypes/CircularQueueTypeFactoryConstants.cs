namespace ParametersManager.Descriptors.DataTypes
{
    /// <summary>
    /// Constants used by the circular queues types factory.
    /// </summary>
    public class CircularQueueTypeFactoryConstants
    {
        #region Constants
        /// <summary>
        /// Error message when the factory cannot produce the adequat data types.
        /// </summary>
        public const string _DebugErrorMsgUnknownType = "Unknown type ({0}) for parameters manager data type factory instanciation.";

        /// <summary>
        /// Circular queue factory identifier.
        /// </summary>
        public const string _CircularQueueType = "CircularQueue";
        #endregion
    }
}
