/*
 * Gives callers a port onto a protocols manager brick: each public member hands its arguments
 * straight to the owning ProtocolsManagerBrick and returns that brick's result unchanged. The port
 * keeps no state of its own beyond the reference to that brick. Service execution, protocol
 * chains, locking, connection handling, error reporting and the timeout flag all live in the
 * brick, so the behaviour and any required call order are defined there.
 */
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Communication;

namespace RENLAVO.ProtMgr.Architecture
{
    /// <summary>
    /// Port d'un Bricke ProtocolsManager
    /// </summary>
    public class ProtocolsManagerPort : FunctionalPort,IProtocolsManagerPort
    {
        #region private
        /// <summary>
        /// The same object given to the base constructor, kept with its concrete type so every
        /// member below can call the brick's protocol methods directly.
        /// </summary>
        private readonly ProtocolsManagerBrick protocolsManagerBrickOwner;
        #endregion private

        /// <summary>
        /// Constructor initialize protocol manager port owner
        /// </summary>
        /// <param name="portOwner">Port owner</param>
        public ProtocolsManagerPort(ProtocolsManagerBrick portOwner)
            : base(portOwner)
        {
            this.protocolsManagerBrickOwner = portOwner;
        }

        /// <summary>
        /// Nothing to free here: the port holds only a reference to its owner brick.
        /// </summary>
        protected override void DoRelease()
        {
        }
        #region public
        /// <summary>
        /// The service id and argument array are passed through as they are; any lookup or
        /// validation happens in the brick.
        /// </summary>
        public object[] ExecuteCommunicationService(string serviceId, params object[] arguments)
        {
            return protocolsManagerBrickOwner.ExecuteCommunicationService(serviceId, arguments);
        }

        public object[] ExecutePhysicalRequest(string serviceId, params object[] arguments)
        {
            return protocolsManagerBrickOwner.ExecutePhysicalRequest(serviceId, arguments);
        }

        public string GetActiveProtocol()
        {
            return protocolsManagerBrickOwner.GetActiveProtocol();
        }

        public string GetWorkingPhysicalProtocol()
        {
            return protocolsManagerBrickOwner.GetWorkingPhysicalProtocol();
        }



        /// <summary>
        /// The XML text is handed over unparsed; the brick reads the chain definitions.
        /// </summary>
        public void AddProtocolChains(string xmlProtocolsChains)
        {
            protocolsManagerBrickOwner.AddProtocolChains(xmlProtocolsChains);
        }

        public void RemoveProtocolChains(string xmlProtocolsChains)
        {
            protocolsManagerBrickOwner.RemoveProtocolChains(xmlProtocolsChains);
        }

        public bool SetWorkingPhysicalProtocol(string protocolId)
        {
            return protocolsManagerBrickOwner.SetWorkingPhysicalProtocol(protocolId);
        }

        /// <summary>
        /// The port adds no locking of its own; the lock state and the returned flag both come from
        /// the brick.
        /// </summary>
        public bool LockProtocol()
        {
            return protocolsManagerBrickOwner.LockProtocol();
        }

        public void ReleaseProtocolLock()
        {
            protocolsManagerBrickOwner.ReleaseProtocolLock();
        }


        public bool RequestToReleaseProtocol()
        {
            return protocolsManagerBrickOwner.RequestToReleaseProtocol();
        }

        /// <summary>
        /// On a failed reply, PhysicalProtocol.ResponseIsError sets LastErrorCode, LastError and
        /// LastErrorDescription on the brick; these three getters are read through that brick.
        /// </summary>
        public string GetLastErrorCode()
        {
            return protocolsManagerBrickOwner.GetLastErrorCode();
        }

        public string GetLastError()
        {
            return protocolsManagerBrickOwner.GetLastError();
        }
        public string GetLastErrorDescription()
        {
            return protocolsManagerBrickOwner.GetLastErrorDescription();
        }

        public object[] Connect(params object[] arguments)
        {
            return protocolsManagerBrickOwner.Connect(arguments);
        }

        /// <summary>
        /// This overload passes the isPhysicalRequest flag to the brick's matching overload; the
        /// flagless one above calls the brick's flagless Connect.
        /// </summary>
        public object[] Connect(bool isPhysicalRequest, params object[] arguments)
        {
            return protocolsManagerBrickOwner.Connect(isPhysicalRequest, arguments);
        }

        public object[] Disconnect(params object[] arguments)
        {
            return protocolsManagerBrickOwner.Disconnect(arguments);
        }

        public object[] Disconnect(bool isPhysicalRequest, params object[] arguments)
        {
            return protocolsManagerBrickOwner.Disconnect(isPhysicalRequest, arguments);
        }

        public void Abort(params object[] arguments)
        {
            protocolsManagerBrickOwner.Abort(arguments);
        }

        public ICollection<string> GetPhysicalProtocolsList()
        {
            return protocolsManagerBrickOwner.GetPhysicalProtocolsList();
        }

        
        /// <summary>
        /// Takes the connection info as a string buffer, whereas PhysicalProtocol's own
        /// SetUserConnectionInfo reads from an XmlReader.
        /// </summary>
        public void SetUserConnectionInfo(string connectionInfoBuffer)
        {
            protocolsManagerBrickOwner.SetUserConnectionInfo(connectionInfoBuffer);
        }

        public string GetUserConnectionInfoAsString()
        {
            return protocolsManagerBrickOwner.GetUserConnectionInfoAsString();
        }

        public object[] GetUserConnectionInfoAsObjects()
        {
            return protocolsManagerBrickOwner.GetUserConnectionInfoAsObjects();
        }

        /// <summary>
        /// The brick's IsInTimeout property is exposed as a getter and setter method pair; no copy
        /// is kept, so a read always sees the brick's current value.
        /// </summary>
        public bool IsInTimeout()
        {
            return protocolsManagerBrickOwner.IsInTimeout;
        }

        public void SetTimeoutFlag(bool timeOutState)
        {
            protocolsManagerBrickOwner.IsInTimeout = timeOutState;
        }

        /// <summary>
        /// Returns the protocol object itself, whereas GetWorkingPhysicalProtocol returns a string.
        /// </summary>
        public Protocol WorkingPhysicalProtocol
        {
            get { return protocolsManagerBrickOwner.WorkingPhysicalProtocol; }
        }
        #endregion public
    }
}
