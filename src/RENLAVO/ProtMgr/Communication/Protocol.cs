using System;
using System.Collections.Generic;
using System.Linq;
using ArchitectureLayer.Architecture;
using RENLAVO.ProtMgr.Architecture;

namespace RENLAVO.ProtMgr.Communication
{
    /// <summary>
    /// Communication protocol between PC and device
    /// </summary>
    public abstract class Protocol
    {
        #region Attributs
        /// <summary>
        /// Kernel
        /// </summary>
        protected IKernel kernel;
        /// <summary>
        /// Dictionnary requests avalaible
        /// </summary>
        protected readonly Dictionary<string,Request> requests;
        /// <summary>
        /// Protocol id
        /// </summary>
        private readonly string id;
        /// <summary>
        /// Sub protocol
        /// </summary>
        protected Protocol subProtocol;
        /// <summary>
        /// Parent protocol
        /// </summary>
        private Protocol parentProtocol;
        /// <summary>
        /// Connect request
        /// </summary>
        private Request connectRequest;
        /// <summary>
        /// Disconnect request
        /// </summary>
        private Request disconnectRequest;
        /// <summary>
        /// Abort request
        /// </summary>
        private Request abortRequest;

        /// <summary>
        /// Protocols Manager owner
        /// </summary>
        protected ProtocolsManagerBrick protocolsManager;

        #endregion Attributs

        #region Delegate - Event

        /// <summary>
        /// Raised with a progress value while flashing; the type is UInt16, so progress fits 0 to
        /// 65535.
        /// </summary>
        public delegate void FlashProgressNotificationEvent(UInt16 progress);

        /// <summary>
        /// A public delegate field rather than an event, so any holder may replace or invoke it; it
        /// is null until assigned.
        /// </summary>
        public FlashProgressNotificationEvent OnFlashProgressNotification;

        #endregion

        /// <summary>
        /// Public flag that callers set; nothing in this class reads it.
        /// </summary>
        public bool cancelFlashing;

        #region Properties

        /// <summary>
        /// Protocol Id
        /// </summary>
        public string Id
        {
            get
            {
                return id;
            }
        }

        /// <summary>
        /// Sub protocol
        /// </summary>
        public Protocol SubProtocol
        {
            get
            {
                return subProtocol;
            }
            set
            {
                // Assigning the sub also sets its parent back to this, so the two links stay
                // consistent; a null value leaves the old sub's parent pointing here.
                subProtocol = value;
                if (value != null)
                {
                    value.ParentProtocol = this;
                }
            }
        }

        /// <summary>
        /// Parent protocol
        /// </summary>
        public Protocol ParentProtocol
        {
            get
            {
                return parentProtocol;
            }
            set
            {
                parentProtocol = value;
            }
        }

        /// <summary>
        /// Protocols manager owner
        /// </summary>
        public ProtocolsManagerBrick ProtocolsManager
        {
            get
            {
                return protocolsManager;
            }
        }
        #endregion Properties

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="id">Protocol id</param>
        /// <param name="kernel">Kernel</param>
        /// <param name="protocolManager">Protocols manager owner</param>
        protected Protocol(string id, IKernel kernel, ProtocolsManagerBrick protocolManager)
        {
            this.id = id;
            this.protocolsManager = protocolManager;
            this.requests = new Dictionary<string, Request>();
            this.kernel = kernel;

            this.connectRequest = null;
            this.disconnectRequest = null;
            this.abortRequest = null;
        }

        /// <summary>
        /// Register the connect request
        /// </summary>
        /// <param name="connectRequest">Connect request to register</param>
        protected void RegisterConnectRequest(Request connectRequest)
        {
            this.connectRequest = connectRequest;
        }

        /// <summary>
        /// Register the disconnect request
        /// </summary>
        /// <param name="disconnectRequest">Disconnect request to register</param>
        protected void RegisterDisconnectRequest(Request disconnectRequest)
        {
            this.disconnectRequest = disconnectRequest;
        }
        
        /// <summary>
        /// Register the abort request
        /// </summary>
        /// <param name="abortRequest">Abort request to register</param>
        protected void RegisterAbortRequest(Request abortRequest)
        {
            this.abortRequest = abortRequest;
        }

        /// <summary>
        /// Execute the specified request
        /// </summary>
        /// <param name="requestId">Request id to execute</param>
        /// <param name="arguments">table that contains the request's arguments</param>
        /// <returns>Returns table that contains the request's response</returns>
        public virtual object[] ExecuteCommunicationRequest(string requestId, params object[] arguments)
        {
            object[] response = null;
            if (CanAcceptRequest())
            {
                // Throws KeyNotFoundException for an unregistered id; when CanAcceptRequest is
                // false nothing runs and null is returned.
                Request requestToExecute = requests[requestId];
                response = requestToExecute.Execute(arguments);
            }
            return response;
        }

        /// <summary>
        /// Execute the specified connect request
        /// </summary>
        /// <param name="arguments">table that contains the request's arguments</param>
        /// <returns>Returns table that contains the request's response</returns>
        public virtual object[] Connect(params object[] arguments)
        {
            // The connect, disconnect and abort requests stay null until registered, so calling
            // these without registering throws NullReferenceException.
            return connectRequest.Execute(arguments);
        }

        /// <summary>
        /// Execute the specified disconnect request
        /// </summary>
        /// <param name="arguments">table that contains the request's arguments</param>
        /// <returns>Returns table that contains the request's response</returns>
        public virtual object[] Disconnect(params object[] arguments)
        {
            return disconnectRequest.Execute(arguments);
        }
        
        /// <summary>
        /// Execute the specified abort request
        /// </summary>
        /// <param name="arguments">table that contains the request's arguments</param>
        public virtual void Abort(params object[] arguments)
        {
            abortRequest.Execute(arguments);
        }

        /// <summary>
        /// Notify a the protocol's parent while it's disconnect
        /// </summary>
        public virtual void NotifyParentConnectionClosed()
        {
            // The base version forwards down the chain and throws on the last layer;
            // PhysicalProtocol overrides it to close its own link when it has no sub.
            subProtocol.NotifyParentConnectionClosed();
        }

        /// <summary>
        /// Get the connected physical protocol
        /// </summary>
        /// <returns>Return the physical protocol</returns>
        public PhysicalProtocol GetLastSubProtocol()
        {
            // Walks to the bottom of the chain; the cast throws InvalidCastException if the bottom
            // layer is not a PhysicalProtocol.
            Protocol sub = this;

            while (sub.subProtocol != null)
            {
                sub = sub.subProtocol;
            }

            return (PhysicalProtocol)sub;
        }

        /// <summary>
        /// Send data to the device
        /// </summary>
        /// <param name="request">Communication protocol's request</param>
        /// <param name="arguments">Arguments request</param>
        /// <returns>Reponse received from the device request</returns>
        public virtual object[] SendData(Request request, params object[] arguments)
        {
            object[] response = null;
            object[] connectInfo = null;

            #region Request encoding
            // Encode the request
            byte[] requestToSend = request.EncodeInNativeFormat(arguments);
            // An encoder may refuse to produce a frame; the request then decodes null itself and
            // nothing is sent.
            if (requestToSend == null)
            {
                response = request.DecodeFromNativeFormat(null);
                return response;
            }
            #endregion Request encoding

            #region Request encapsulation
            // Encapsulate the request
            Protocol protocolToSend = this;
            // Each layer below wraps the frame in turn, top to bottom. Connection info is only
            // taken once the physical layer is reached, so upper layers receive null.
            while (protocolToSend.subProtocol != null)
            {
                requestToSend = protocolToSend.subProtocol.EncapsulateFrame(connectInfo, requestToSend);
                protocolToSend = protocolToSend.subProtocol;
                if (protocolToSend is PhysicalProtocol)
                {
                    connectInfo = ((PhysicalProtocol)protocolToSend).GetUserConnectionInfoAsObjects();
                }
            }

            // Send the request
            PhysicalProtocol physicalProtocol = (PhysicalProtocol)protocolToSend;
            bool manageDisconnect = false;
            // The bottom protocol must be physical or the cast above throws.
            byte[] responseEncapsulate = physicalProtocol.SendEncapsulatedRequest(requestToSend);
            if (responseEncapsulate != null)
            {
                // Decapsulate the request
                responseEncapsulate = protocolToSend.DecapsulateFrame(responseEncapsulate);
            }
            if (responseEncapsulate != null)
            {

                // Decoding only happens when a frame came back and survived physical
                // decapsulation; otherwise the method returns null.
                manageDisconnect = true;
            }
            #endregion Request encapsulation

            // Decapsulation à réaliser
            #region Response decapsulation
            if (manageDisconnect)
            {
                protocolToSend = protocolToSend.parentProtocol;
                if (protocolToSend != null)
                {
                    // The loop stops before the top protocol, so the layer that sent the request
                    // never decapsulates; its request decodes the remaining bytes directly.
                    while (protocolToSend.ParentProtocol != null)
                    {
                        responseEncapsulate = protocolToSend.DecapsulateFrame(responseEncapsulate);
                        protocolToSend = protocolToSend.ParentProtocol;
                    }
                }

                response = request.DecodeFromNativeFormat(responseEncapsulate);
            }

            #endregion

            return response;
        }

        /// <summary>
        /// Register the communication request
        /// </summary>
        /// <param name="request">Request to register</param>
        protected virtual void RegisterRequest(Request request)
        {
            // Add throws ArgumentException on a duplicate request id.
            requests.Add(request.Id, request);
        }

        /// <summary>
        /// Decode the specified frame
        /// </summary>
        /// <param name="frameToDecapsulate">Frame to decapsulate</param>
        /// <returns>Returns decapsulate frame</returns>
        protected abstract byte[] DecapsulateFrame(byte[] frameToDecapsulate);

        /// <summary>
        /// Encode the specified frame
        /// </summary>
        /// <param name="frameToEncapsulate">Frame to encapsulate</param>
        /// <returns>Returns encapsulate frame</returns>
        protected abstract byte[] EncapsulateFrame(object[] connectionInfo, byte[] frameToEncapsulate);

        public abstract string GetDataToSave();

        public abstract void LoadSavedData(string dataToLoad);

        /// <summary>
        /// Indicate if the request
        /// </summary>
        /// <returns>True if the protocol can accept the request, false otherwize</returns>
        protected abstract bool CanAcceptRequest();
    }
}
