namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Values of the connection status attribute (MDL#Environment|...|PRM#ConnexionStatus|ATB#value)
    /// </summary>
    internal static class ConnectionParameter
    {
        /// <summary>
        /// Connection status, in the order of the enumeration of the attribute
        /// </summary>
        internal enum ConnectionStatus : uint
        {
            Offline,
            Online,
            ConnectionLost
        }
    }
}
