/*
 * Runs connect, disconnect and transaction requests against an FDT communication object as
 * blocking calls. Each attempt converts its argument, tags the request with a fresh lowercased
 * GUID invoke id, and queues the request object's Request on the thread pool. It then waits in
 * WaitForResponse until a response callback, an abort or the timeout ends the wait. The response
 * callbacks all go through StoreResponseAndWakeUp, which accepts only the response for the current
 * invoke id, so currentInvokeId, currentRequestParams and currentResponse form a one-request slot
 * that communicationLock serializes. Results become PS3 data or a ComError XML fragment, with
 * retries on timeout or refusal and status reported to the CommunicationManager; subclasses supply
 * timeouts, retry counts, the protocol id and the convertor.
 */
namespace TechnologicalKernel.Communication {
    using Enum = System.Enum;
    using XmlReader = System.Xml.XmlReader;
    using XmlWriter = System.Xml.XmlWriter;
    using IFdtCommunication = Jigfdt.Fdt100.IFdtCommunication;
    using IFdtCommunicationEvents = Jigfdt.Fdt100.IFdtCommunicationEvents;
    using IFdtCommunicationEvents2 = Jigfdt.Fdt100.IFdtCommunicationEvents2;
    using IFdtChannel = Jigfdt.Fdt100.IFdtChannel;
    using System;
    using System.IO;
    using System.Collections;
    using System.Collections.Generic;
    using System.Text;
    using System.Threading;
    using System.Xml;
    using KernelInterfaces.Architecture;
    using Tools;
    using Tools.Xml;
    using TechnologicalKernel;

    internal abstract class Protocol : IFdtCommunicationEvents, IFdtCommunicationEvents2 {
        /// <summary>
        /// Guards currentRequestParams and currentResponse between the waiting thread and the
        /// response callbacks, which take it inside lock(this).
        /// </summary>
        private readonly Object currentRequestParamsLocker = new Object();
        private readonly CommunicationDataConvertor convertor;
        /// <summary>
        /// Invoke id of the request in flight; incoming responses are compared against it so
        /// replies to other or earlier requests are rejected.
        /// </summary>
        private string currentInvokeId;
        private string currentResponse;
        private IFdtCommunication fdtCommunication;
        private RequestParameters currentRequestParams;
        /// <summary>
        /// Held for each whole send-and-wait attempt, so connect, disconnect and transaction
        /// attempts never overlap on the shared current-request fields.
        /// </summary>
        private readonly Object communicationLock = new Object();

        /// <summary>
        /// Outcome of one attempt: success means a non-error response was converted,
        /// timeOutOrRefused drives the retry loops, and result holds either PS3 data or ComError
        /// XML. A default value has both flags false and result null.
        /// </summary>
        internal struct RequestResult {
            public bool success;
            public bool timeOutOrRefused;
            public string errorDesc;
            public string result;
        }

        protected delegate string ExecuteInternalServiceDel(string serviceId, string arguments);

        protected IMessageExecutor messagesExecutor;
        protected string systemTag;
        protected readonly CommunicationManager communicationManager;
        /// <summary>
        /// Manual-reset event set by OnAbort; being private and reset only in DoConnect, once set
        /// it ends every later wait at once as aborted until the next connect.
        /// </summary>
        private ManualResetEvent connectionAborted;
        protected IProtocolConvertor protocolConvertor;

        /// <summary>
        /// Set when a wait times out, or when a transaction finally fails while the device is not
        /// rebooting; while set, transactions send nothing and a disconnect makes a single attempt.
        /// Only a successful connect clears it.
        /// </summary>
        private volatile bool timeOutOccured;

        /// <summary>
        /// These values go straight to WaitHandle.WaitAny, so they are in milliseconds and -1 waits
        /// without limit.
        /// </summary>
        public abstract int GetConnectTimeOut(string connectArgs);
        public abstract int GetDisconnectTimeOut(string disconnectArgs);
        public abstract int GetTransactionTimeOut(string transactionRequest);
        /// <summary>
        /// Retry counts are total attempts: each loop always makes one attempt and stops once the
        /// decremented count reaches zero.
        /// </summary>
        public abstract int GetRetryNumber(string transactionRequest);
        public abstract int GetConnectRetryNumber(string transactionRequest);
        public abstract int GetDisonnectRetryNumber(string transactionRequest);
        protected abstract string ProtocolId { get; }
        public abstract string ExecuteComRequest(string argument);
        protected abstract IProtocolConvertor InstanciateConvertor();
        public abstract void OnTopologyChanged(string eventsArgs, string absolutDataPath);


        public Protocol(CommunicationDataConvertor convertor, IMessageExecutor akMessenger, string systemTag, CommunicationManager communicationManager) {
            this.communicationManager = communicationManager;
            this.convertor = convertor;
            this.systemTag = systemTag;
            this.messagesExecutor = akMessenger;
            this.currentResponse = null;
            this.currentRequestParams = null;
            this.connectionAborted = new ManualResetEvent(false);
            this.timeOutOccured = false;
        }

        /// <summary>
        /// Looks for the file in the protocols subfolder of the data folder; without it the
        /// defaults are 3 retries, 3 connect retries and 1 disconnect retry.
        /// </summary>
        protected TransferConfigParams ReadDefaultTransferConfig(string ConnectionInfoFile) {
            TransferConfigParams transferConfig = new TransferConfigParams();
            string filePath = Path.Combine(communicationManager.FilesManager.DataFolderAbsolutePath, "./protocols/" + ConnectionInfoFile);

            if (File.Exists(filePath)) {
                XmlReader reader = Reading.CreateXmlReaderFromFile(filePath, true, true);
                transferConfig = SetDefaultTransferInfo(reader);
                reader.Close();
            } else { // Set default values
                transferConfig.defaultRetryNumber = 3;
                transferConfig.defaultConnectRetryNumber = transferConfig.defaultRetryNumber;
                transferConfig.defaultDisconnectRetryNumber = 1;
            }
            return transferConfig;
        }

        /// <summary>
        /// DefaultRetryNumber must parse as a byte (0 to 255), otherwise Byte.Parse throws. Missing
        /// connect and disconnect counts fall back to the retry number, so DefaultRetryNumber="5"
        /// alone gives 5, 5 and 5. The disconnect attribute name is matched exactly as spelled
        /// here.
        /// </summary>
        private TransferConfigParams SetDefaultTransferInfo(XmlReader inputReader) {
            TransferConfigParams defaultValue = new TransferConfigParams();
            if (inputReader.Name != "TransferConfig") {
                Reading.ReadToMandatoryElement(inputReader, "TransferConfig");
                string attr;
                attr = inputReader.GetAttribute("DefaultRetryNumber");
                if (!string.IsNullOrEmpty(attr)) {
                    defaultValue.defaultRetryNumber = Byte.Parse(attr);
                }
                attr = inputReader.GetAttribute("DefaultConnectRetryNumber");
                defaultValue.defaultConnectRetryNumber = !string.IsNullOrEmpty(attr) ? Convert.ToInt32(attr) : defaultValue.defaultRetryNumber;
                attr = inputReader.GetAttribute("DefaultDisonnectRetryNumber");
                defaultValue.defaultDisconnectRetryNumber = !string.IsNullOrEmpty(attr) ? Convert.ToInt32(attr) : defaultValue.defaultRetryNumber;
            }
            return defaultValue;
        }

        /// <summary>
        /// Creates the convertor on first use and caches it; SetParameters and GetChannels read the
        /// field directly, so it must exist before they run.
        /// </summary>
        public IProtocolConvertor GetConvertor() {
            if (this.protocolConvertor == null) {
                this.protocolConvertor = this.InstanciateConvertor();
            }
            return this.protocolConvertor;
        }
        public string GetProtocolId() {
            return this.ProtocolId.ToLower();
        }
        /// <summary>
        /// Must be set before any request, because each request object receives this reference and
        /// DoAbort calls it directly.
        /// </summary>
        public void SetComDtm(IFdtCommunication comDtm) {
            this.fdtCommunication = comDtm;
        }

        protected struct TransferConfigParams {
            public byte defaultRetryNumber;
            public int defaultConnectRetryNumber;
            public int defaultDisconnectRetryNumber;
        }

        /// <summary>
        /// Caller must hold communicationLock and have just stored the new currentRequestParams.
        /// From WaitAny, index 0 means the response callback set requestFinished, 1 means
        /// connectionAborted was set, and WaitTimeout means neither happened in time.
        /// </summary>
        private RequestResult WaitForResponse(int timeout, Enum formatId) {
            RequestResult requestResult = new RequestResult();
            requestResult.success = false;
            requestResult.timeOutOrRefused = false;
            requestResult.errorDesc = string.Empty;
            string result;

            // Wait for Notification or TimeOut
            EventWaitHandle[] waitHandles = new EventWaitHandle[2] { this.currentRequestParams.requestFinished, connectionAborted };
            this.currentRequestParams.startRequest.Set();
            int index = WaitHandle.WaitAny(waitHandles, timeout, true);
            if ((index != WaitHandle.WaitTimeout) && (index != 1)) {
                // Finishing without RequestSent is treated as a refusal by the Com Dtm; the
                // response callback always sets RequestSent before signalling.
                if (this.currentRequestParams.RequestSent) {
                    // A null return means the response is not an FDT communication error, which is
                    // how success is detected.
                    result = Protocol.BuildErrorMessage(this.currentResponse);
                    if (result == null) {
                        result = this.convertor.FromFdtDtmToPS3(formatId, this.currentResponse);
                        requestResult.success = true;
                    } else {
                        requestResult.errorDesc = "TK error : TimeOut or refused during last communication call.";
                        // Only timeout-like errors make the caller retry; any other communication
                        // error ends the retry loop at once.
                        requestResult.timeOutOrRefused = IsTimeout(this.currentResponse);
                    }
                } else {
                    requestResult.errorDesc = "TK error : The request was refused by the Com Dtm.";
                    result = Protocol.BuildErrorMessage(null);
                    requestResult.timeOutOrRefused = true;
                }
            } else {
                if (index == 1) {
                    requestResult.errorDesc = "Protocol : Connection aborted by com Dtm.";
                } else {
                    requestResult.errorDesc = "Protocol : Timeout occured ...";
                    // timeOutOccured is set for a plain timeout but not for an abort.
                    timeOutOccured = true;
                }
                requestResult.timeOutOrRefused = true;
                result = Protocol.BuildErrorMessage(null);
            }

            // Free resources
            lock (this.currentRequestParamsLocker) {
                this.currentRequestParams = null;
                this.currentResponse = null;
            }
            // The invoke id survives only a timeout; since the params are already null, a late
            // response for it is still ignored.
            if ((index != WaitHandle.WaitTimeout) || index == 1) {
                this.currentInvokeId = null;
            }

            requestResult.result = result;
            return requestResult;
        }

        /// <summary>
        /// Empty input yields a refused ComError. Otherwise, if the first element after FDT is
        /// fdt:CommunicationError, a ComError is built with communicationError mapped to errorType
        /// and descriptor, when present, to description; any other response gives null, meaning no
        /// error.
        /// </summary>
        private static string BuildErrorMessage(string fdtResponse) {
            string result = null;
            if (string.IsNullOrEmpty(fdtResponse)) {
                result = "<ComError errorType=\"refused\"/>";
            } else {
                XmlReader reader = Reading.CreateXmlReader(fdtResponse, true, true, true);
                reader.ReadToFollowing("FDT");
                do {
                    reader.Read();
                } while (reader.NodeType != XmlNodeType.Element);
                if (reader.Name == "fdt:CommunicationError") {
                    StringBuilder buffer = new StringBuilder();
                    XmlWriter writer = Writing.CreateXmlWriter(true, true, buffer);
                    Writing.StartBuffer(writer, "ComError", null);
                    Writing.CopyAnAttribute(reader, writer, "communicationError", "errorType");
                    Writing.CopyAnAttributeIfExists(reader, writer, "descriptor", "description");
                    Writing.CloseBuffer(writer);
                    result = buffer.ToString();
                }
            }
            return result;
        }

        /// <summary>
        /// Empty input counts as a timeout; otherwise an fdt:CommunicationError of type timeout or
        /// noConnection, or with errorCode 80004005, does, and everything else does not.
        /// </summary>
        private bool IsTimeout(string fdtError) {
            bool isTimeout = false;
            if (string.IsNullOrEmpty(fdtError)) {
                isTimeout = true;
            } else {
                XmlReader reader = Reading.CreateXmlReader(fdtError, true, true, true);
                bool found = reader.ReadToFollowing("fdt:CommunicationError");
                if (found) {
                    string errorType = reader.GetAttribute("communicationError");
                    string errorCode = reader.GetAttribute("errorCode");
                    if (errorType == "timeout" || errorType == "noConnection" || errorCode == "80004005") {
                        isTimeout = true;
                    }
                }
            }
            return isTimeout;
        }

        /// <summary>
        /// Timed-out or refused attempts are repeated with a fresh invoke id until the connect
        /// retry count runs out; a count of 3 allows at most three attempts, while any other error
        /// stops after the first.
        /// </summary>
        protected string DoConnect(string connectionArgs) {
            string comDtmConnectionArgs = convertor.FromPS3ToFdtDtm(CommunicationFormatId.ConnectRequest, connectionArgs);
            int connectRetryNumber = GetConnectRetryNumber(connectionArgs);

            int timeout = GetConnectTimeOut(connectionArgs);
            communicationManager.OnConnecting();
            string protocolId = this.GetProtocolId();
            RequestResult requestResult;
            do {
                lock (communicationLock) {
                    currentInvokeId = System.Guid.NewGuid().ToString().ToLower();
                    currentRequestParams = new ConnectParameters(fdtCommunication, comDtmConnectionArgs, currentInvokeId, this, protocolId, systemTag);
                    ThreadPool.QueueUserWorkItem(currentRequestParams.Request);
                    // Clears an abort left from an earlier connection so it cannot end this wait
                    // at once.
                    connectionAborted.Reset();
                    requestResult = WaitForResponse(timeout, CommunicationFormatId.ConnectResponse);
                    connectRetryNumber--;
                }
            } while (requestResult.timeOutOrRefused && connectRetryNumber > 0);

            // A successful connect also clears timeOutOccured, which lets transactions run again.
            if (requestResult.success) {
                this.timeOutOccured = false;
                this.communicationManager.OnConnectSucceed();
            } else {
                this.communicationManager.OnConnectFailed(this.currentResponse);
                if (requestResult.timeOutOrRefused) {
                    // A timeout or refusal is also reported upward, besides the failed-connect
                    // notification.
                    this.communicationManager.servicesProvider.ExecuteInternalService("NotifyCommunicationTimeout", requestResult.errorDesc);
                }
            }
            return requestResult.result;
        }

        protected string DoDisconnect(string disconnectionArgs) {
            string comDtmDisconnectionArgs = convertor.FromPS3ToFdtDtm(CommunicationFormatId.DisconnectRequest, disconnectionArgs);
            RequestResult requestResult;
            int disconnectRetryNumber = GetDisonnectRetryNumber(disconnectionArgs);
            int timeout = GetDisconnectTimeOut(disconnectionArgs);
            communicationManager.OnDisconnecting();
            // After an earlier timeout only one disconnect attempt is made, whatever the
            // configured count.
            if (this.timeOutOccured) {
                disconnectRetryNumber = 1;
            }
            do {
                lock (communicationLock) {
                    currentInvokeId = System.Guid.NewGuid().ToString().ToLower();
                    currentRequestParams = new DisconnectParameters(comDtmDisconnectionArgs, fdtCommunication, currentInvokeId, this, systemTag);
                    ThreadPool.QueueUserWorkItem(currentRequestParams.Request);

                    requestResult = this.WaitForResponse(timeout, CommunicationFormatId.DisconnectResponse);
                    disconnectRetryNumber--;
                }
            } while (requestResult.timeOutOrRefused && disconnectRetryNumber > 0);
            if (requestResult.success) {
                this.communicationManager.OnDisconnectSucceed();
            } else {
                this.communicationManager.OnDisconnectFailed(this.currentResponse);
                if (requestResult.timeOutOrRefused) {
                    this.communicationManager.servicesProvider.ExecuteInternalService("NotifyCommunicationTimeout",
                        requestResult.errorDesc);
                }
            }
            return requestResult.result;
        }

        /// <summary>
        /// While timeOutOccured is set nothing is sent and null is returned, leaving a disconnect
        /// as the only useful call.
        /// </summary>
        protected string DoTransaction(string transactionArgs) {
            string comDtmRequest = convertor.FromPS3ToFdtDtm(CommunicationFormatId.TransactionRequest, transactionArgs);
            RequestResult requestResult;
            int timeout = GetTransactionTimeOut(transactionArgs);
            int retryCounter = GetRetryNumber(transactionArgs);
            if (!this.timeOutOccured)  // If time out occurred,  do nut try any more request : only disconnect
            {
                // Send request and wait
                do {
                    lock (communicationLock) {
                        currentInvokeId = System.Guid.NewGuid().ToString().ToLower();
                        currentRequestParams = new TransactionParameters(fdtCommunication, currentInvokeId, this, comDtmRequest, systemTag);
                        ThreadPool.QueueUserWorkItem(currentRequestParams.Request);
                        requestResult = this.WaitForResponse(timeout, CommunicationFormatId.TransactionResponse);
                        retryCounter--;
                    }
                } while (requestResult.timeOutOrRefused && retryCounter > 0);
                // After the last failed attempt the device's reboot state is queried; only a bool
                // true in the first element keeps timeOutOccured clear, so transactions continue
                // during a reboot.
                if (requestResult.timeOutOrRefused) {
                    bool deviceInReboot = false;
                    object[] rebootState = this.communicationManager.servicesProvider.ExecuteInternalService("CheckDeviceInReBootState");
                    if (rebootState != null && rebootState.Length > 0 && rebootState[0] is bool) {
                        deviceInReboot = (bool)rebootState[0];
                    }
                    if (!deviceInReboot) {
                        this.timeOutOccured = true;
                    }
                    // Try to disconnect
                    this.communicationManager.OnDisconnecting();
                    this.communicationManager.OnDisconnectSucceed();
                    // Notify timeout to upper layer ...
                    this.communicationManager.servicesProvider.ExecuteInternalService("NotifyCommunicationTimeout",
                        requestResult.errorDesc);
                }
            } else {
                // A default RequestResult, so the returned result is null.
                requestResult = new RequestResult();
            }
            return requestResult.result;
        }

        /// <summary>
        /// Sends the abort straight to the Com Dtm with no request slot, wait or communicationLock,
        /// so it can run while another call is waiting. Exceptions are swallowed and null is always
        /// returned.
        /// </summary>
        protected string DoAbort(string abortArgs) {
            string comDtmAbortArgs = convertor.FromPS3ToFdtDtm(CommunicationFormatId.AbortRequest, abortArgs);
            try {
                fdtCommunication.Abort(comDtmAbortArgs);
            } catch (Exception) { } // Abort should never be showed as an error, even if the network failed
            return null;
        }

        /// <summary>
        /// Converts the FDT parameter XML to PS3 connection info and forwards it as
        /// SetUserConnectionInfo; protocolConvertor must already exist.
        /// </summary>
        public virtual void SetParameters(XmlReader fdtDtmParameter) {
            string ps3ConnectionInfo = protocolConvertor.ToPs3ConnectionInfo(fdtDtmParameter);
            this.communicationManager.SendInternalService("SetUserConnectionInfo", ps3ConnectionInfo);
        }

        public void OnAbort(string communicationReference) {
            // Signalled first so a pending WaitForResponse wakes with index 1 before the abort is
            // reported upward.
            this.connectionAborted.Set();
            string data = this.convertor.FromFdtDtmToPS3(CommunicationFormatId.OnAbortedConnection,
                communicationReference);
            this.communicationManager.servicesProvider.ExecuteInternalService("OnConnectionAborted", data);
            this.communicationManager.OnAbortCalled();
        }

        /// <summary>
        /// Null invoke ids or responses are ignored. The id is lowercased to match the GUID form of
        /// currentInvokeId; a response for any other id, or one arriving after the slot was
        /// cleared, is dropped. The response and RequestSent are stored before requestFinished is
        /// set, so the waiter sees both on waking.
        /// </summary>
        private void StoreResponseAndWakeUp(string invokeId, string response) {
            lock (this) {
                if ((invokeId != null) && (response != null)) {
                    invokeId = invokeId.ToLower();
                    lock (currentRequestParamsLocker) {
                        if ((invokeId == currentInvokeId) && (currentRequestParams != null)) {
                            currentResponse = response;
                            currentRequestParams.RequestSent = true;
                            currentRequestParams.requestFinished.Set();
                        }
                    }
                }
            }
        }

        public void OnConnectResponse(string invokeId, string response) {
            StoreResponseAndWakeUp(invokeId, response);
        }

        public void OnDisconnectResponse(string invokeId, string response) {
            StoreResponseAndWakeUp(invokeId, response);
        }

        public void OnTransactionResponse(string invokeId, string response) {
            StoreResponseAndWakeUp(invokeId, response);
        }

        /// <summary>
        /// parentInformation is not used; only the response is stored.
        /// </summary>
        public void OnConnectResponse2(string invokeId, string parentInformation, string response) {
            StoreResponseAndWakeUp(invokeId, response);
        }

        /// <summary>
        /// Builds one Channel for each key and value reported by the convertor, adding that key's
        /// basic channel parameter. A null set gives an empty dictionary, and a repeated key would
        /// make Add throw.
        /// </summary>
        public IDictionary<string, IFdtChannel> GetChannels() {
            var channels = this.protocolConvertor.GetChannels();
            IDictionary<string, IFdtChannel> fdtDictionary = new Dictionary<string, IFdtChannel>();
            if (channels != null) {
                foreach (KeyValuePair<string, string> channel in channels) {

                    string basicChannelParameter = protocolConvertor.GetBasicChannelParameter(channel.Key);
                    Channel newChannel = new Channel(channel.Key, channel.Value, systemTag,
                        this.ProtocolId, basicChannelParameter);
                    fdtDictionary.Add(channel.Key, newChannel);
                }
            }
            return fdtDictionary;
        }
    }
}
