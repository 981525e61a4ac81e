using System.Collections.Generic;
using System.Linq;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.ProtMgr.Architecture
{
    /// <summary>
    /// Interface of ProtocolsManagerPort
    /// </summary>
    public interface IProtocolsManagerPort : IFunctionalPort
    {
        /// <summary>
        /// Executes a communication service as a logical request (with the current support protocol) 
        /// </summary>
        /// <param name="serviceId">identification of the service</param>
        /// <param name="arguments">service input arguments</param>
        /// <returns>service output data</returns>
        object[] ExecuteCommunicationService(string serviceId, params object[] arguments);

        /// <summary>
        /// Executes a communication service as a physical request (with the transport protocol)
        /// </summary>
        /// <param name="serviceId">identification of the service</param>
        /// <param name="arguments">service input arguments</param>
        /// <returns>service output data</returns>
        object[] ExecutePhysicalRequest(string serviceId, params object[] arguments);

        /// <summary>
        /// Returns null while in timeout. Otherwise it connects the active chain from its top
        /// protocol.
        /// </summary>
        object[] Connect(params object[] arguments);
        /// <summary>
        /// When isPhysicalRequest is true, only the last physical sub-protocol of the active chain
        /// is connected.
        /// </summary>
        object[] Connect(bool isPhysicalRequest, params object[] arguments);

        object[] Disconnect(params object[] arguments);
        /// <summary>
        /// When isPhysicalRequest is true, only the last physical sub-protocol of the active chain
        /// is disconnected.
        /// </summary>
        object[] Disconnect(bool isPhysicalRequest, params object[] arguments);

        void Abort(params object[] arguments);

        /// <summary>
        /// Ids are lower-cased, and only physical protocols that head a registered chain appear.
        /// </summary>
        ICollection<string> GetPhysicalProtocolsList();

        string GetWorkingPhysicalProtocol();
        /// <summary>
        /// A null or empty id clears the selection. It returns false for an unknown id.
        /// </summary>
        bool SetWorkingPhysicalProtocol(string protocolId);

        /// <summary>
        /// Chains are keyed by their physical protocol, so adding a second chain for the same one
        /// throws.
        /// </summary>
        void AddProtocolChains(string xmlProtocolsChains);
        /// <summary>
        /// Each Chain entry names its chain through the physProtocolId attribute,
        /// case-insensitively.
        /// </summary>
        void RemoveProtocolChains(string xmlProtocolsChains);

        /// <summary>
        /// Retrieves the parent protocol of the current active protocol
        /// </summary>
        /// <returns></returns>
        string GetActiveProtocol();

        /// <summary>
        /// Null until a working physical protocol has been selected.
        /// </summary>
        Protocol WorkingPhysicalProtocol { get; }

        /// <summary>
        /// Instance cptLock on the current protocol to be sure than it won't be dynamically unloaded somewhere else
        /// </summary>
        /// <returns>False if a protocol release was requests</returns>
        bool LockProtocol();

        /// <summary>
        /// Does a cptLock--
        /// </summary>
        void ReleaseProtocolLock();

        /// <summary>
        /// May return False if a client still uses the current protocol
        /// </summary>
        /// <returns></returns>
        bool RequestToReleaseProtocol();

        #region errors management
        string GetLastErrorCode();
        string GetLastErrorDescription();
        #endregion

        #region user connection information

        /// <summary>
        /// Set the user connection information
        /// </summary>
        void SetUserConnectionInfo(string connectionInfoBuffer);
        /// <summary>
        /// Get the user connection information from the current used protocol
        /// </summary>
        /// <returns></returns>
        string GetUserConnectionInfoAsString();
        /// <summary>
        /// Get the user connection information from the current used protocol as a tab (obj[] structure)
        /// </summary>
        /// <returns></returns>
        object[] GetUserConnectionInfoAsObjects();
        #endregion

        #region timeout management
        /// <summary>
        /// While this is true, both Connect overloads return null.
        /// </summary>
        bool IsInTimeout();
        void SetTimeoutFlag(bool timeOutState);
        #endregion

    }
}
