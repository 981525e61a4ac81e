/*
 * Hub of the IOC protocol. Its constructor creates and registers the polling and heartbeat loops,
 * then registers each request wrapped in an IOCTransactionWrapper tied to the polling loop. It
 * holds the state all requests share: a count of opened connections, the current address, a
 * wrapping transaction id, the socket table and an event that lets one system request run at a
 * time. CanConnect and CanDisconnect adjust the count, OnConnected starts polling and then the
 * heartbeat, and OnDisconnected resets the state and stops both loops.
 */
using System.Threading;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.ProtMgr.Communication;
using RENLAVO.SystemProtocol.Requests;
using RENLAVO.SystemProtocol.Requests.Connection;
using RENLAVO.SystemProtocol.Requests.FileTransfert;
using RENLAVO.SystemProtocol.Requests.Messaging;
using RENLAVO.SystemProtocol.Requests.Messaging.Identification;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SystemProtocol.Requests.Messaging.Command;
using RENLAVO.SystemProtocol.Requests.Messaging.Monitoring;
using RENLAVO.SystemProtocol.Requests.ReadWrite;

namespace RENLAVO.SystemProtocol
{
    public class SystemProtocol : Protocol, IServiceOwner, IAsynchronousServiceLauncher
    {
        private readonly IServicesManager servicesManager;

        private const string PROTOCOL_ID = "IOC";

        private readonly SendPolling pollingLoop;
        private readonly SendHeartbeat heartBeatLoop;

        /// <summary>
        /// Byte counter that wraps from 255 to 0 in the default unchecked context.
        /// </summary>
        private byte transactionId;
        /// <summary>
        /// Read by request encoders with no lock. OnConnected sets it and OnDisconnected resets it
        /// to 0.
        /// </summary>
        public volatile byte currentAddress; 

        public readonly SocketIdsManagement socketIdManagement;

        /// <summary>
        /// Created signalled, so the first StartIOCRequest passes at once and later callers wait
        /// for FinishIOCRequest.
        /// </summary>
        private AutoResetEvent canExecuteSystemRequest;

        /// <summary>
        /// Raised by CanConnect and lowered by OnConnectionFailed and CanDisconnect. OnDisconnected
        /// resets it to 0.
        /// </summary>
        private uint openedConnections;

        private bool connected,
                     connectionCancelled;

        public SystemProtocol(IKernel kernel, ProtocolsManagerBrick protocolManager)
            : base(PROTOCOL_ID, kernel, protocolManager)
        {
            servicesManager = kernel.ServicesManager;

            pollingLoop = new SendPolling(kernel, this);
            servicesManager.RegisterAsynchronousService(pollingLoop);

            // Polling runs with a wait time of 10 and the heartbeat with 500, which OnConnected
            // may shorten.
            pollingLoop.ChangeWaitTime(10);

            // The heartbeat loop receives pollingLoop, so its replies arrive through the same
            // polling loop.
            heartBeatLoop = new SendHeartbeat(kernel, this, pollingLoop);
            servicesManager.RegisterAsynchronousService(heartBeatLoop);

            heartBeatLoop.ChangeWaitTime(500);

            // Called after both loops exist, because every wrapper built there captures
            // pollingLoop.
            RegisterBaseRequests();
            canExecuteSystemRequest = new AutoResetEvent(true);
            socketIdManagement = new SocketIdsManagement();
            openedConnections = 0;

            currentAddress = 0;
            connectionCancelled = false;
            connected = false;
        }

        private void RegisterBaseRequests()
        {
            IOCConnectionWrapper iocConnect = new IOCConnectionWrapper(this, kernel);
            RegisterConnectRequest(iocConnect);


            Disconnection disconnect = new Disconnection(kernel, this);

            IOCTransactionWrapper disconnectWrapper = new IOCTransactionWrapper(disconnect, pollingLoop, disconnect.Id, this, kernel);
            RegisterDisconnectRequest(disconnectWrapper);

            ReadObject readObjectRequest = new ReadObject(kernel, this);
            IOCTransactionWrapper readObjectWrapper = new IOCTransactionWrapper(readObjectRequest, pollingLoop, readObjectRequest.Id, this, kernel);
            RegisterRequest(readObjectWrapper);

            WriteObject writeObjectRequest = new WriteObject(kernel, this);
            IOCTransactionWrapper writeObjectWrapper = new IOCTransactionWrapper(writeObjectRequest, pollingLoop, writeObjectRequest.Id, this, kernel);
            RegisterRequest(writeObjectWrapper);

            Messaging messaging = new Messaging(kernel, this);
            IOCTransactionWrapper messageWrapper = new IOCTransactionWrapper(messaging, pollingLoop, messaging.Id, this, kernel);
            RegisterRequest(messageWrapper);

            InternalMessaging internalMessaging = new InternalMessaging(kernel, this);
            // This wrapper is not registered itself. It is shared by the messaging requests below,
            // which send their data through InternalMessaging.
            IOCTransactionWrapper internalMessageWrapper = new IOCTransactionWrapper(internalMessaging, pollingLoop, internalMessaging.Id, this, kernel);

            #region File transfert
            RegisterTransaction(new BeginDownload(kernel, this));
            RegisterTransaction(new BeginUpload(kernel, this));
            RegisterTransaction(new EndDownload(kernel, this));
            RegisterTransaction(new EndUpload(kernel, this));
            RegisterTransaction(new DownloadPacket(kernel, this));
            RegisterTransaction(new UploadPacket(kernel, this));

            RegisterRequest(new DownloadFile(kernel, this, pollingLoop));
            RegisterRequest(new UploadFile(kernel, this, pollingLoop));
            #endregion

            RegisterRequest(new CheckDeviceCompatibility(kernel, this, internalMessageWrapper));
            RegisterRequest(new CloseSystem(kernel, this, internalMessageWrapper));
            RegisterRequest(new GetDeviceCompatibility(kernel, this, internalMessageWrapper));
            RegisterRequest(new GetFileList(kernel, this, internalMessageWrapper));
            RegisterRequest(new GetSystemEnumeration(kernel, this, internalMessageWrapper));
            RegisterRequest(new OpenSystemDownload(kernel, this, internalMessageWrapper));
            RegisterRequest(new OpenSystemUpload(kernel, this, internalMessageWrapper));

            #region Monitoring
            RegisterRequest(new OpenMonitoringService(kernel, this, internalMessageWrapper));
            RegisterRequest(new CloseMonitoringService(kernel, this, internalMessageWrapper));
            RegisterRequest(new ConfigureMonitoring(kernel, this, internalMessageWrapper));
            RegisterRequest(new RefreshMonitoring(kernel, this, internalMessageWrapper));
            RegisterRequest(new NonConsecutiveRead(kernel, this, internalMessageWrapper));
            #endregion

            #region Command
            RegisterRequest(new LockUnlock(kernel, this, internalMessageWrapper));
            RegisterRequest(new UpdateStatusAndVelocity(kernel, this, internalMessageWrapper));
            RegisterRequest(new WriteCommandAndTarget(kernel, this, internalMessageWrapper));
            #endregion

            #region Identification
            RegisterRequest(new GetIdenticationObjectIds(kernel, this, internalMessageWrapper));
            RegisterRequest(new ReadIdentificationObject(kernel, this, internalMessageWrapper));
            #endregion
        }


        /// <summary>
        /// Wraps a bare transaction with the polling loop and its own id, then registers it.
        /// </summary>
        private void RegisterTransaction(IOCTransaction transaction)
        {
            IOCTransactionWrapper wrapper =
                new IOCTransactionWrapper(transaction, pollingLoop, transaction.Id, this, kernel);
            RegisterRequest(wrapper);
        }

        /// <summary>
        /// Blocks until the event is signalled. Each call must be matched by FinishIOCRequest, or
        /// later callers wait until OnDisconnected sets the event.
        /// </summary>
        public void StartIOCRequest()
        {
            canExecuteSystemRequest.WaitOne();
        }

        /// <summary>
        /// Releases one waiting StartIOCRequest caller.
        /// </summary>
        public void FinishIOCRequest()
        {
            canExecuteSystemRequest.Set();
        }

        /// <summary>
        /// Only the caller that finds the count at zero gets true, but every call increments it.
        /// From 0: the first caller gets true and the count is 1; the second gets false and the
        /// count is 2.
        /// </summary>
        public bool CanConnect()
        {
            bool canConnect = true;

            lock (this)
            {
                if (openedConnections > 0)
                {
                    canConnect = false;
                }
                ++openedConnections;
            }
            return canConnect;
        }

        /// <summary>
        /// Undoes one CanConnect increment; the count never goes below zero.
        /// </summary>
        public void OnConnectionFailed()
        {
            if (openedConnections > 0)
            {
                --openedConnections;
            }
        }

        /// <summary>
        /// True only when at most one connection is open. Count 2 returns false and leaves 1; count
        /// 1 returns true and leaves 0; count 0 returns true and stays 0.
        /// </summary>
        public bool CanDisconnect()
        {
            bool canDisconnect = true;
            lock (this)
            {
                if (openedConnections > 1)
                {
                    canDisconnect = false;
                }
                if (openedConnections > 0)
                {
                    --openedConnections;
                }
            }
            return canDisconnect;
        }

        public byte GetCurrentSystemAddress()
        {
            return currentAddress;
        }

        /// <summary>
        /// Clears the timeout state and records the source address. It then starts polling before
        /// the heartbeat, with both loops given the same destination and source.
        /// </summary>
        public void OnConnected(byte destinationAdd, byte sourceAddress, ushort timeOut)
        {
            connected = true;
            OnTimeoutChange(false);
            currentAddress = sourceAddress;
            servicesManager.Start(SendPolling.SERVICE_ID, this,
                                  destinationAdd,
                                  sourceAddress);

            // The heartbeat interval is cut to a fifth of the timeout, using integer division,
            // when that is shorter. Timeout 2000 gives 400, replacing 500; timeout 5000 gives 1000
            // and keeps 500. A shortened value stays for later connections.
            if (heartBeatLoop.WaitTime > timeOut/5)
            {
               heartBeatLoop.ChangeWaitTime(timeOut/5);
            }

            servicesManager.Start(SendHeartbeat.SERVICE_ID, this, destinationAdd, sourceAddress);

        }

        /// <summary>
        /// Keeps the local flag and the manager's IsInTimeout flag equal.
        /// </summary>
        public void OnTimeoutChange(bool isTimeOut)
        {
            connectionCancelled = isTimeOut;
            ProtocolsManager.IsInTimeout = isTimeOut;
        }

        public bool IsAlReadyInTimeOut()
        {
            return ProtocolsManager.IsInTimeout;
        }

        public bool IsOnTimeout()
        {
            return connectionCancelled;
        }

        /// <summary>
        /// Guarded by connected, so repeat calls do nothing until the next OnConnected. Setting the
        /// event releases any caller blocked in StartIOCRequest before both loops are stopped and
        /// the sockets and address are cleared.
        /// </summary>
        public void OnDisconnected()
        {
            if (connected)
            {
                canExecuteSystemRequest.Set();
                openedConnections = 0;
                connected = false;
                servicesManager.Stop(SendHeartbeat.SERVICE_ID);
                servicesManager.Stop(SendPolling.SERVICE_ID);
                socketIdManagement.ClearAll();
                currentAddress = 0;
                subProtocol.NotifyParentConnectionClosed();
            }
        }

        /// <summary>
        /// Returns the current value, then advances it: 255 is returned and the next call gives 0.
        /// </summary>
        public byte GetCurrentTransactionId()
        {
            byte transactionId = this.transactionId;
            ++this.transactionId;
            return transactionId;
        }

        public byte GetHeaderVersionSize()
        {
            return 0;
        }

        public bool IsConnected()
        {
            return CanAcceptRequest();
        }

        /// <summary>
        /// True whenever any connection is counted, including one still being set up after
        /// CanConnect.
        /// </summary>
        protected override bool CanAcceptRequest()
        {
           return openedConnections != 0;
        }

        protected override byte[] DecapsulateFrame(byte[] frameToDecapsulate)
        {
            throw new System.NotImplementedException();
        }

        protected override byte[] EncapsulateFrame(object[] connectionInfo, byte[] frameToEncapsulate)
        {
            throw new System.NotImplementedException();
        }


        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
          
        }


        public override string GetDataToSave()
        {
            return "";
        }

        public override void LoadSavedData(string dataToLoad)
        {
        }
        
    }
}
