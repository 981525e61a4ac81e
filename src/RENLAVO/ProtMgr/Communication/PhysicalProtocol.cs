/*
 * Bottom link of a protocol chain, which owns the real link to the device. Logical connections are
 * reference counted: Connect reuses an open Connection whose parameters compare Equal and raises
 * its count, while Disconnect and Abort lower the count and only reach the base request when it
 * drops to zero. A separate flag tracks the default physical link: SendEncapsulatedRequest opens
 * that link on demand, and CloseDefaultConnection tears it down. Frame work is dispatched through
 * delegates registered per parent protocol id. With no sub protocol, SendData sends a physical
 * request through the external "ComRequest" service and checks the XML reply.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Xml;
using Tools;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Architecture;

namespace RENLAVO.ProtMgr.Communication
{
    /// <summary>
    /// Physical communication protocol between PC and device
    /// </summary>
    public abstract class PhysicalProtocol : Protocol
    {
        #region Attribut
        /// <summary>
        /// These are the keys of each inner delegate dictionary; RegisterProtocolEncapsulation
        /// stores under them and the frame methods look them up.
        /// </summary>
        protected const string SEND_AND_RECEIVE = "SendAndReceive";
        protected const string DECAPSULATE_FRAME = "DecapsulateFrame";
        protected const string ENCAPSULATE_FRAME = "EncapsulateFrame";

        // Méthodes sur lesquelles on appelle le protocoleParent
        private Dictionary<string, Dictionary<string, Delegate>> protocolsDelegates;

        // Comportement de la couche physique
        private List<Connection> openedConnections;
        /// <summary>
        /// True while the default link is held open: it is set from ConnectDefault's result and
        /// cleared when DisconnectDefault succeeds or the link is forced down.
        /// </summary>
        private bool physicalProtocolConnected;
        #endregion Attribut

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Id protocol</param>
        /// <param name="kernel">Kernel</param>
        /// <param name="protocolManager">Protocols manager owner</param>
        protected PhysicalProtocol(string id, IKernel kernel, ProtocolsManagerBrick protocolManager):base(id,kernel,protocolManager)
        {
            this.openedConnections = new List<Connection>();
            this.physicalProtocolConnected = false;
            // Outer key is a parent protocol id, so the same physical protocol can carry frames
            // for several parents.
            this.protocolsDelegates = new Dictionary<string, Dictionary<string, Delegate>>();
        }


        #region Delegate
        protected delegate byte[] SendAndReceiveDelegate(byte[] encapsulatedFrame);
        protected delegate byte[] DecapsulateFrameDelegate(byte[] frameToDecapsulate);
        protected delegate byte[] EncapsulateFrameDelegate(object[] conectionInfo, byte[] frameToEncapsulate);
        #endregion Delegate
        #region Public
        public void CloseDefaultConnection()
        {
            // Makes up to three disconnect attempts and stops at the first success; for example, a
            // fail followed by a success makes two calls and leaves the flag false, and if the
            // link is not connected no call is made.
            for (uint round = 0; physicalProtocolConnected && round < 3; round++)
            {
                physicalProtocolConnected = !DisconnectDefault();
            }

            if (physicalProtocolConnected)
            {
                // After three failed disconnects the link is forced down.
                AbortDefault();
                // Cleared whatever AbortDefault did, so the next send starts with a fresh
                // ConnectDefault.
                physicalProtocolConnected = false;
            }
        }

        public override object[] Connect(params object[] arguments)
        {
            object[] connectResult = null;

            // Boucle sur la liste des connections actives
            ConnectionParams params_;
            // Parameters are built before the search, so a reused connection and a newly recorded
            // one are compared against the same object.
            params_ = CreateConnectionParams(arguments);
            foreach (Connection connection in openedConnections)
            {
                // Unless a ConnectionParams subclass overrides Equals, this is reference equality
                // and a freshly created object never matches.
                if (connection.connectionParams.Equals(params_))
                {
                    // Reuse returns only the stored id and never calls base.Connect, so the device
                    // is contacted once per distinct parameter set.
                    connectResult = new object[] { connection.connectionId };
                    connection.connectionNumber++;
                    break;
                }
            }

            // No match: open a real connection through the registered connect request.
            if (connectResult == null)
            {
                // connexion au braque
                connectResult = base.Connect(arguments);

                // Stocker l'id de connexion
                if ((connectResult != null) && (connectResult.Length > 0))
                {
                    // Starts with a count of 1; element 0 must be a string or the cast throws. A
                    // null or empty result is returned without being recorded.
                    Connection newConnection = new Connection(params_, (string)connectResult[0]);

                    openedConnections.Add(newConnection);
                }
            }

            return connectResult;
        }

        public override object[] Disconnect(params object[] arguments)
        {
            object[] disconnectResult = null;

            // Id de connexion
            string connectionId = GetConnectionIdFromDisconnect(arguments);

            // Boucle sur la liste des connections actives
            Connection toClose = null;
            foreach (Connection connection in openedConnections)
            {
                if (connection.connectionId.Equals(connectionId))
                {
                    // While other holders remain, this returns {id} without touching the device;
                    // for example, a count of 2 becomes 1 and no base call is made.
                    disconnectResult = new object[] { connectionId };
                    toClose = connection;
                    toClose.connectionNumber--;
                    break;
                }
            }

            try
            {
                // Only the last holder triggers the real disconnect; an unknown id leaves toClose
                // null, so the method returns null and nothing is called.
                if (toClose != null && toClose.connectionNumber == 0)
                {
                    // Déconnexion en bon et du forme avec le protocol sous-jacent
                    disconnectResult = base.Disconnect(arguments);

                    // A null result from the base request drops every recorded connection, not
                    // just this one; a non-null result removes only this entry.
                    if (disconnectResult == null)
                    {
                        openedConnections.Clear();
                    }
                    else
                    {
                        // Enlever l'id de la liste des connections
                        openedConnections.Remove(toClose);
                    }
                }
            }
            catch(Exception)
            {
                // The exception is swallowed and all entries are dropped; the method still returns
                // the {id} array set during the search.
                openedConnections.Clear();
            }

            return disconnectResult;
        }

        public override void Abort(params object[] arguments)
        {
            // Id de connexion
            string connectionId = GetConnectionIdFromDisconnect(arguments);

            // Boucle sur la liste des connections actives
            Connection toClose = null;
            foreach (Connection connection in openedConnections)
            {
                if (connection.connectionId.Equals(connectionId))
                {
                    toClose = connection;
                    toClose.connectionNumber--;
                    break;
                }
            }

            // Same counting rule as Disconnect, but with no catch: an exception from base.Abort
            // propagates and the entry stays in the list.
            if (toClose != null && toClose.connectionNumber == 0)
            {
                // Déconnexion forcée avec le protocol sous-jacent
                base.Abort(arguments);

                // Enlever l'id de la liste des connections
                openedConnections.Remove(toClose);
            }
        }

        public override void NotifyParentConnectionClosed()
        {
            // Without a sub protocol this is the last link, so it closes its own default link;
            // otherwise the base passes the notice on to subProtocol.
            if (subProtocol == null)
            {
                CloseDefaultConnection();
            }
            else
            {
                base.NotifyParentConnectionClosed();
            }
        }

        /// <summary>
        /// Encapsulate and send the specified frame
        /// </summary>
        /// <param name="frame">Frame to encapsulate and send</param>
        /// <returns>Returns the reponse from the device</returns>
        protected byte[] EncapsulateAndSend(byte[] frame)
        {
            byte[] response = null;
            // The lookup uses the parent's id, so ParentProtocol must be set; if that id was never
            // registered, the method returns null without sending. Registration always stores all
            // three keys, so the inner indexer finds SEND_AND_RECEIVE.
            if (protocolsDelegates.ContainsKey(ParentProtocol.Id))
            {
                SendAndReceiveDelegate sendAndReceiveToCall =
                    (SendAndReceiveDelegate)protocolsDelegates[ParentProtocol.Id][SEND_AND_RECEIVE];
                response = sendAndReceiveToCall(frame);
            }
            return response;
        }

        protected override byte[] DecapsulateFrame(byte[] frameToDecapsulate)
        {
            byte[] response = null;
            if (protocolsDelegates.ContainsKey(ParentProtocol.Id))
            {
                DecapsulateFrameDelegate decapsulateFrameToCall =
                    (DecapsulateFrameDelegate)protocolsDelegates[ParentProtocol.Id][DECAPSULATE_FRAME];
                response = decapsulateFrameToCall(frameToDecapsulate);
            }
            return response;
        }

        protected override byte[] EncapsulateFrame(object[] connectionInfo, byte[] frameToEncapsulate)
        {
             byte[] response = null;
            if (protocolsDelegates.ContainsKey(ParentProtocol.Id))
            {
                EncapsulateFrameDelegate encapsulateFrameToCall = 
                    (EncapsulateFrameDelegate)protocolsDelegates[ParentProtocol.Id][ENCAPSULATE_FRAME];
                response = encapsulateFrameToCall(connectionInfo,frameToEncapsulate);
            }
            return response;
        }

        /// <summary>
        /// Send the encapsulated request and wait for response
        /// </summary>
        /// <param name="encapsulatedRequestToSend">Encapsulated request to send</param>
        /// <returns>Return the response send from the device</returns>
        public byte[] SendEncapsulatedRequest(byte[] encapsulatedRequestToSend)
        {
            // Set whenever a connect was attempted for this send, even if it failed.
            bool connectedForThisSend = false;
            if (!physicalProtocolConnected)
            {
                physicalProtocolConnected = ConnectDefault();
                connectedForThisSend = true;
            }
            byte[] response = null;

            if (physicalProtocolConnected)
            {
                response = EncapsulateAndSend(encapsulatedRequestToSend);

            }

            if (physicalProtocolConnected)
            {
                // A link opened only for this send is dropped when no reply came, so the next send
                // retries ConnectDefault; a link that was already open, or a successful send,
                // leaves the link open.
                if (connectedForThisSend && response == null)
                {
                    physicalProtocolConnected = !DisconnectDefault(); 
                }
            }

            return response;
        }

        public override object[] SendData(Request request, params object[] arguments)
        {
            object[] response= null;
            // Gestion de la partie physique
            lock (newActionLocker)
            {
                // The lock serialises sends on this protocol; newActionLocker is used nowhere
                // else.
                if (subProtocol == null)
                {
                    // Without a sub protocol the request must be a SimpleRequestForPhysical, or
                    // the cast throws InvalidCastException.
                    SimpleRequestForPhysical physicalRequest = (SimpleRequestForPhysical)request;
                    string comRequest = physicalRequest.EncodeInPS3Format(arguments);
                    // The reply is checked by ResponseIsError, which also records the error on the
                    // manager; on error the response stays null.
                    string statusResponse = kernel.ServicesManager.ExecuteExternalService("ComRequest", comRequest);
                    if (!ResponseIsError(statusResponse))
                    {
                        response = physicalRequest.DecodePS3Format(statusResponse);
                    }
                }
                else
                {
                    // The base class encodes the request, encapsulates it down the chain, sends it
                    // through the last physical protocol and decapsulates the reply on the way
                    // back up.
                    response = base.SendData(request, arguments);
                }
            }
            return response;
        }
        #endregion Public

        #region Propected

        /// <summary>
        /// Returns true for a null or empty reply (code "unknownError") or for a first element
        /// named ComError; any other first element gives false and leaves the error fields as they
        /// were.
        /// </summary>
        protected bool ResponseIsError(string comResponse)
        {
            bool status = false;
            if (comResponse != null && comResponse != string.Empty)
            {
                // Skips to the first element; a reply with no element makes Read throw an
                // XmlException (no root element) before it reaches the end.
                XmlReader xmlValue = Tools.Xml.Reading.CreateXmlReader(comResponse, true, true, true, new string[0]);
                do
                {
                    xmlValue.Read();
                }
                while (xmlValue.NodeType != XmlNodeType.Element);

                // Matching is on the element name only; attributes are read solely for error
                // reporting.
                if (xmlValue.Name == "ComError")
                {
                    status = true;
                    // ReadOuterXml moves the reader, so both attributes are read before it;
                    // description falls back to empty when absent.
                    ProtocolsManager.LastErrorCode = xmlValue.GetAttribute("errorType");
                    string errorDescription = xmlValue.GetAttribute("description");
                    ProtocolsManager.LastError = xmlValue.ReadOuterXml();
                    ProtocolsManager.LastErrorDescription = errorDescription;

                    if (errorDescription == null)
                    {
                        ProtocolsManager.LastErrorDescription = string.Empty;
                    }
                }
            }
            else
            {
                status = true;
                ProtocolsManager.LastErrorCode = "unknownError";
                ProtocolsManager.LastErrorDescription = string.Empty;
            }
            return status;
        }   
        /// <summary>
        /// The error check is used only for its side effect on the manager's error fields; the raw
        /// reply is returned either way, so callers must read those fields to detect failure.
        /// </summary>
        protected string SendComRequestToTK(string comRequest)
        {
            string comResponse = kernel.ServicesManager.ExecuteExternalService("ComRequest", comRequest);
            ResponseIsError(comResponse);
            return comResponse;
        }

        #region Enregistrement méthodes à appeler pou encapsuler
        /// <summary>
        /// Dictionary.Add throws ArgumentException if protocolId is already registered; null
        /// delegates are accepted but would throw when invoked.
        /// </summary>
        protected void RegisterProtocolEncapsulation(string protocolId, SendAndReceiveDelegate sendAndReceiveMethod, DecapsulateFrameDelegate decapsulateFrameMethod, EncapsulateFrameDelegate encapsulateFrameMethod)
        {
            Dictionary<string, Delegate> delegates = new Dictionary<string, Delegate>();
            delegates.Add(SEND_AND_RECEIVE, sendAndReceiveMethod);
            delegates.Add(DECAPSULATE_FRAME, decapsulateFrameMethod);
            delegates.Add(ENCAPSULATE_FRAME, encapsulateFrameMethod);
            protocolsDelegates.Add(protocolId, delegates);
        }
        #endregion Enregistrement méthodes à encapsuler

        #endregion Propected


        /// <summary>
        /// Returns true once the default link is open; SendEncapsulatedRequest stores this result
        /// in physicalProtocolConnected.
        /// </summary>
        protected abstract bool ConnectDefault();

        /// <summary>
        /// Returns true once the link is down; the callers negate this result to update the
        /// connected flag.
        /// </summary>
        protected abstract bool DisconnectDefault();

        protected abstract void AbortDefault();

        /// <summary>
        /// Connect compares its result with Equals against the parameters of every open connection.
        /// </summary>
        protected abstract ConnectionParams CreateConnectionParams(params object[] arguments);

        /// <summary>
        /// Connect's counterpart: both Disconnect and Abort use it to find the id to release.
        /// </summary>
        protected abstract string GetConnectionIdFromDisconnect(params object[] arguments);

        protected abstract string GetConnectionIdFromAbort(params object[] arguments);

        public abstract void SetUserConnectionInfo(XmlReader inputReader);

        public abstract string GetUserConnectionInfoAsXml();

        public abstract object[] GetUserConnectionInfoAsObjects();

        private object newActionLocker = new object();
    }
}
