/*
 * Exposes the protocols manager brick as a provided port: each interface member casts BrickOwner
 * to ProtocolsManagerBrick and forwards the call unchanged, returning its result. The port keeps
 * no state of its own, so locking, timeout checks and null results all come from the brick. The
 * brick creates this port in its Loading step with itself as owner; an owner of any other type
 * would make every call throw InvalidCastException.
 */
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;
using ArchitectureLayer.Architecture.Attributes;

namespace RENLAVO.ProtMgr.Architecture
{
    /// <summary>
    /// Provided Port
    /// </summary>
    public class ProtocolsManagerPort : FunctionalPort, IProtocolsManagerPort
    {
        #region Constructor definition
        // constructor that should be paricularised if more ports
        public ProtocolsManagerPort(Brick brickOwner) :
            base(brickOwner, ProtocolsManagerUtilityMethods.ProtocolsManagerGetPortMetaData(brickOwner))
        {
        }
        #endregion

        #region Implementation of IProtocolsManagerPort
        public object[] ExecuteCommunicationService(string serviceId, params object[] arguments)
        {
            return ((ProtocolsManagerBrick)BrickOwner).ExecuteCommunicationService(serviceId, arguments);
        }

        /// <summary>
        /// This implementation declares the arguments without params. Calls made through
        /// IProtocolsManagerPort still accept a variable argument list, because the interface
        /// declares it.
        /// </summary>
        public object[] ExecutePhysicalRequest(string serviceId, object[] arguments)
        {
            return ((ProtocolsManagerBrick)BrickOwner).ExecutePhysicalRequest(serviceId, arguments);
        }

        /// <summary>
        /// When isPhysicalRequest is true, the brick goes to the last sub protocol of the chain
        /// instead of its top protocol.
        /// </summary>
        public object[] Connect(bool isPhysicalRequest, params object[] arguments)
        {
            return ((ProtocolsManagerBrick)BrickOwner).Connect(isPhysicalRequest, arguments);
        }

        public object[] Connect(params object[] arguments)
        {
            return ((ProtocolsManagerBrick)BrickOwner).Connect(arguments);
        }

        public object[] Disconnect(bool isPhysicalRequest, params object[] arguments)
        {
            return ((ProtocolsManagerBrick)BrickOwner).Disconnect(isPhysicalRequest, arguments);
        }

        public object[] Disconnect(params object[] arguments)
        {
            return ((ProtocolsManagerBrick)BrickOwner).Disconnect(arguments);
        }

        public void Abort(params object[] arguments)
        {
            ((ProtocolsManagerBrick)BrickOwner).Abort(arguments);
        }

        public ICollection<string> GetPhysicalProtocolsList()
        {
            return ((ProtocolsManagerBrick)BrickOwner).GetPhysicalProtocolsList();
        }

        public string GetWorkingPhysicalProtocol()
        {
            return ((ProtocolsManagerBrick)BrickOwner).GetWorkingPhysicalProtocol();
        }

        public bool SetWorkingPhysicalProtocol(string protocolId)
        {
            return ((ProtocolsManagerBrick)BrickOwner).SetWorkingPhysicalProtocol(protocolId);
        }

        public void AddProtocolChains(string xmlProtocolsChains)
        {
            ((ProtocolsManagerBrick)BrickOwner).AddProtocolChains(xmlProtocolsChains);
        }

        public void RemoveProtocolChains(string xmlProtocolsChains)
        {
            ((ProtocolsManagerBrick)BrickOwner).RemoveProtocolChains(xmlProtocolsChains);
        }

        public string GetActiveProtocol()
        {
            return ((ProtocolsManagerBrick)BrickOwner).GetActiveProtocol();
        }

        /// <summary>
        /// Returns the brick's physical protocol typed as Protocol; null while no chain is
        /// selected.
        /// </summary>
        public Protocol WorkingPhysicalProtocol
        {
            get {
                return ((ProtocolsManagerBrick)BrickOwner).WorkingPhysicalProtocol; 
            }
        }

        /// <summary>
        /// Callers that get true must call ReleaseProtocolLock afterwards, since the brick grants a
        /// release only when its counter is back at zero.
        /// </summary>
        public bool LockProtocol()
        {
            return ((ProtocolsManagerBrick)BrickOwner).LockProtocol();
        }

        public void ReleaseProtocolLock()
        {
            ((ProtocolsManagerBrick)BrickOwner).ReleaseProtocolLock();
        }

        public bool RequestToReleaseProtocol()
        {
            return ((ProtocolsManagerBrick)BrickOwner).RequestToReleaseProtocol();
        }

        public string GetLastErrorCode()
        {
            return ((ProtocolsManagerBrick)BrickOwner).GetLastErrorCode();
        }

        public string GetLastErrorDescription()
        {
            return ((ProtocolsManagerBrick)BrickOwner).GetLastErrorDescription();
        }

        public void SetUserConnectionInfo(string connectionInfoBuffer)
        {
            ((ProtocolsManagerBrick) BrickOwner).SetUserConnectionInfo(connectionInfoBuffer);
        }

        public string GetUserConnectionInfoAsString()
        {
            return ((ProtocolsManagerBrick) BrickOwner).GetUserConnectionInfoAsString();
        }

        public object[] GetUserConnectionInfoAsObjects()
        {
            return ((ProtocolsManagerBrick) BrickOwner).GetUserConnectionInfoAsObjects();
        }

        /// <summary>
        /// IsInTimeout and SetTimeoutFlag both map onto the brick's single IsInTimeout property;
        /// while it is true, the brick's Connect calls return null.
        /// </summary>
        public bool IsInTimeout()
        {
            return ((ProtocolsManagerBrick) BrickOwner).IsInTimeout;
        }

        public void SetTimeoutFlag(bool timeOutState)
        {
            ((ProtocolsManagerBrick)BrickOwner).IsInTimeout = timeOutState;
        }
        #endregion
    }
}
