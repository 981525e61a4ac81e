namespace RENLAVO.ProtMgr.Communication
{
    /// <summary>
    /// Class to manage the number connection perdured by a parameterised physical protocol
    /// </summary>
    public class Connection
    {
        /// <summary>
        /// Connection parameters
        /// </summary>
        public ConnectionParams connectionParams;

        /// <summary>
        /// Connection id
        /// </summary>
        public string connectionId;

        /// <summary>
        /// Number of connection on the connection id
        /// </summary>
        public int connectionNumber;

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="parameters">connection parameters</param>
        /// <param name="connectionId">connection id</param>
        public Connection(ConnectionParams parameters, string connectionId)
        {
            connectionParams = parameters;
            this.connectionId = connectionId;
            // A new connection starts with one user, the caller that opened it.
            connectionNumber = 1;
        }
    }
}
