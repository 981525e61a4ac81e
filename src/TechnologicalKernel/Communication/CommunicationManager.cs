/*
 * Connects an FDT container to a set of bus protocol objects. FDT communication calls go through a
 * shared CommunicationDataConvertor, which turns them into arguments for internal services, and
 * the XML replies are parsed back into booleans or FDT strings. SetCommunication chooses the
 * active protocol from the bus category the container reports, and ExecuteExternalService and
 * ReleaseCommunication depend on that choice. Events arriving through OnEvent complete uploads and
 * downloads, forward release readiness and topology changes, and update state on the shared
 * DtmWrapper. UploadRequest and SetParameters take the container's data set lock before they act.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml;

using CommonTools.IO;
using Jigfdt.Fdt100;

using TechnologicalKernel.DtmCore;
using TechnologicalKernel.Communication.Protocols;

using Tools.Xml;

namespace TechnologicalKernel.Communication
{
    /// <summary>
    /// Only one protocol is active at a time. Every protocol in the table still receives topology
    /// changes and contributes channels, whether or not it is active.
    /// </summary>
    class CommunicationManager : FdtDtmInterfaceManager
    {
        /// <summary>
        /// Null until SetCommunication is accepted, and null again after ReleaseCommunication
        /// succeeds. ExecuteExternalService requires it to be set.
        /// </summary>
        private Protocol activeProtocol;
        /// <summary>
        /// Keyed by each protocol's GetProtocolId value. SetCommunication and SetParameters look
        /// keys up with lowercased bus categories, so a protocol can only be found if its id is
        /// lowercase.
        /// </summary>
        private Dictionary<string, Protocol> protocols;
        private TechnologicalKernel.DtmCore.DtmWrapper dtmWrapper;
        /// <summary>
        /// Obtained with 'as', so it is null when the container does not implement IDtmEvents2.
        /// </summary>
        private IDtmEvents2 dtmEvents;
        public CommunicationManager(IFdtContainer fdt, string systemTag, FdtDtmVersion fdtVersion,
            FilesManager filesManagerToUse, TechnologicalKernel.DtmCore.DtmWrapper dtmWrapper)
            : base(fdt, systemTag, fdtVersion,filesManagerToUse)
        {
            // One convertor is shared by everything. It becomes the base class's
            // fdtDtmDataConvertor and also receives each protocol's own convertor, so
            // SetCurrentProtocol can later choose among them.
            CommunicationDataConvertor communicationDataConvertor = new CommunicationDataConvertor(filesManagerToUse, systemTag);
            this.fdtDtmDataConvertor = communicationDataConvertor;
            protocols = new Dictionary<string, Protocol>();
            ModbusSerialProtocol modbusSerialProtocol;
            CANopenProtocol cANopenProtocol;
            ModbusTCPProtocol modbusTCPProtocol;

            modbusSerialProtocol = new ModbusSerialProtocol(communicationDataConvertor, akMessenger, systemTag,this);
            cANopenProtocol = new CANopenProtocol(communicationDataConvertor, akMessenger, systemTag, this);
            modbusTCPProtocol = new ModbusTCPProtocol(communicationDataConvertor, akMessenger, systemTag, this);

            // Dictionary.Add throws if two protocols report the same id.
            protocols.Add(modbusSerialProtocol.GetProtocolId(), modbusSerialProtocol);
            protocols.Add(cANopenProtocol.GetProtocolId(), cANopenProtocol);
            protocols.Add(modbusTCPProtocol.GetProtocolId(), modbusTCPProtocol);

            // Each protocol convertor is registered under the shared convertor, which is the one
            // every FromFdtDtmToPS3 and FromPS3ToFdtDtm call in this class goes through.
            communicationDataConvertor.AddProtocolConvertor(modbusSerialProtocol.GetConvertor());
            communicationDataConvertor.AddProtocolConvertor(cANopenProtocol.GetConvertor());
            communicationDataConvertor.AddProtocolConvertor(modbusTCPProtocol.GetConvertor());

            this.dtmWrapper = dtmWrapper;
            dtmEvents = fdt as IDtmEvents2;
        }

        /// <summary>
        /// serviceId does not affect routing. The arguments go to whichever protocol
        /// SetCommunication made active.
        /// </summary>
        public override string ExecuteExternalService(string serviceId, string serviceArgs)
        {
            return activeProtocol.ExecuteComRequest(serviceArgs); 
        }

        /// <summary>
        /// Dispatches notifications by event id and ignores unknown ids. Any exception raised while
        /// handling an event is caught here, so OnEvent does not throw to its caller.
        /// </summary>
        public override void OnEvent(string eventId, string eventArgs)
        {
            IDtmEvents dtmEvents = (IDtmEvents)this.fdt;
            try
            {
                switch (eventId)
                {
                    case "OnReadyToReleaseProtocol":
                        // Tells the container, under this system tag, that the DTM is ready to
                        // release its communication.
                        dtmEvents.OnPreparedToReleaseCommunication(this.systemTag);
                        break;
                    case "OnUploadFinished":
                        OnUploadFinished(eventArgs);
                        // The flag is cleared before CallOnParameterChanged, so one pending save
                        // request produces exactly one parameter change after the upload.
                        if (dtmWrapper.saveRequestNeeded)
                        {
                            dtmWrapper.saveRequestNeeded = false;
                            dtmWrapper.CallOnParameterChanged();
                        }
                        break;
                    case "OnDownloadFinished":
                        OnDownloadFinished(eventArgs);
                        break;
                    case "OnTopologyChanged":
                        OnTopologyChanged(eventArgs);
                        break;
                    default:
                        break;
                }
            }
            catch (System.ExecutionEngineException)
            {
            }
            catch (Exception)
            {
            }
        }

        private void OnUploadFinished(string eventArgs)
        {
            // Reads invokeId and success from the first UploadFinished element. Boolean.Parse
            // throws unless success is 'true' or 'false' in any letter case, and OnEvent catches
            // that exception.
            XmlReader reader = Reading.CreateXmlReader(eventArgs, true, true, true);
            reader.ReadToFollowing("UploadFinished");
            string invokeId = reader.GetAttribute("invokeId");
            string attrib_success = reader.GetAttribute("success");
            bool uploadSuccess = Boolean.Parse(attrib_success);
            IDtmEvents dtmEvents = (IDtmEvents)this.fdt;
            // A successful upload updates the data set state and marks storage as Transient before
            // the container is told the upload finished.
            if (uploadSuccess)
            {
                dtmWrapper.ApplyNewDataSetStateFromFunction(DtmFunctions.UploadRequest);
                dtmWrapper.CurrentStorageState = StorageState.Transient;
            }

            try
            {
                dtmEvents.OnUploadFinished(invokeId, uploadSuccess);
            }
            catch (System.ExecutionEngineException)
            {
            }
            catch (Exception)
            {
            }
            // Runs after the container callback even if that callback threw. It ends the uploading
            // phase that UploadRequest started, and only then calls FlushOnParameterChanged.
            dtmWrapper.uploading = false;
            dtmWrapper.FlushOnParameterChanged();
        }

        private void OnDownloadFinished(string eventArgs)
        {
            // Works like OnUploadFinished for the DownloadFinished element, but a success only
            // updates the data set state. Storage state and the uploading flag are left unchanged.
            IDtmEvents dtmEvents = (IDtmEvents)this.fdt;
            XmlReader reader = Reading.CreateXmlReader(eventArgs, true, true, true);
            reader.ReadToFollowing("DownloadFinished");
            string invokeId = reader.GetAttribute("invokeId");
            string attrib_success = reader.GetAttribute("success");
            bool downloadSuccess = Boolean.Parse(attrib_success);
            if (downloadSuccess)
            {
                dtmWrapper.ApplyNewDataSetStateFromFunction(DtmFunctions.DownloadRequest);
            }
            try
            {
                dtmEvents.OnDownloadFinished(invokeId, downloadSuccess);
            }
            catch (System.ExecutionEngineException)
            {
            }
            catch (Exception)
            {
            }
        }

        public void SetSupportedProtocols(string supportedProtocols)
        {
            // A null list is not forwarded. Any other string goes to the internal
            // SetSupportedProtocols service unchanged.
            if (supportedProtocols != null)
            {
                this.servicesProvider.ExecuteInternalService("SetSupportedProtocols", supportedProtocols);
            }
        }

        #region Implements ICommunication

        /// <summary>
        /// Sets the active communication and returns true if the system supports the communication.
        /// </summary>
        /// <param name="communication">Communication interface provided by FDT.</param>
        /// <returns>True if the communication peer was accepted and set as active communication.</returns>
        public bool SetCommunication(IFdtCommunication communication)
        {
            bool continueProcess = false;
            string busCategory = null;
            // The peer describes its protocols in XML, which is read through a reader validating
            // against the protocols schema.
            string supportedDevices = communication.GetSupportedProtocols();

            // Extracts the bus category
            XmlReader reader = TechnologicalKernel.Shared.CommonTools.CreateXmlReader(true, supportedDevices, true, true, true, Path.Combine(filesManager.DataFolderAbsolutePath,
                "./Schemas/Interface_FDT_DTM/FdtDtmSpecification/DTMProtocolsSchema.xsd"));
            // Stops at the first BusCategory element. Its category is lowercased to match protocol
            // ids, so a category 'AbC' is looked up as 'abc'.
            while (reader.Read())
            {
                if (reader.LocalName == "BusCategory")
                {
                    busCategory = reader.GetAttribute("busCategory");
                    busCategory = busCategory.ToLower();
                    break;
                }
            }
            // A missing category, or one with no registered protocol, refuses the peer without
            // asking the DTM.
            if (busCategory == null)
            {
                continueProcess = false;
            }
            else
            {
                if (!protocols.ContainsKey(busCategory))
                {
                    continueProcess = false;
                }
                else
                {
                    // The DTM must accept the switch. Only then does the protocol receive the peer
                    // and the convertor switch to that protocol's format.
                    bool accepted = SetActiveProtocol(busCategory);
                    continueProcess = accepted;
                    if (accepted)
                    {
                        activeProtocol = protocols[busCategory];
                        activeProtocol.SetComDtm(communication);
                        CommunicationDataConvertor fdtDtmDataConvertor =
                            (CommunicationDataConvertor)this.fdtDtmDataConvertor;
                        fdtDtmDataConvertor.SetCurrentProtocol(busCategory);
                    }
                }
            }
            return continueProcess;
        }

        /// <summary>
        /// Requests the DTM to switch to the new communication.
        /// </summary>
        /// <param name="protocolId">The current protocol to be set.</param>
        /// <returns>True if the new protocol is accepted.</returns>
        private bool SetActiveProtocol(string protocolId)
        {
            // Sends the protocol id to the internal SetCurrentProtocol service and reads the
            // accepted attribute of SetCurrentProtocolRet. TryParse leaves accepted false if the
            // element or attribute is missing or the text is not true/false.
            string invokeArgument = fdtDtmDataConvertor.FromFdtDtmToPS3(CommunicationFormatId.SetSupportedProtocolsArgs, new string[] { protocolId });
            string response = this.SendInternalService("SetCurrentProtocol", invokeArgument);
            XmlReader reader = TechnologicalKernel.Shared.CommonTools.CreateXmlReader(
                this.filesManager, response, true, true, true);
            reader.ReadToFollowing("SetCurrentProtocolRet");
            string accepted_att = reader.GetAttribute("accepted");
            bool accepted;
            Boolean.TryParse(accepted_att, out accepted);
            return accepted;
        }

        /// <summary>
        /// Requests the DTM to prepare to release the DTM data. The DTM must lock the data set and 
        /// informs the device that it is shortly to be released. 
        /// </summary>
        public bool PrepareToReleaseCommunication()
        {
            // Returns false without contacting the DTM when no protocol is active. Otherwise the
            // ready attribute of PrepareToReleaseCurrentProtocolRet decides, and text that does
            // not parse counts as false.
            bool ready = false;
            if (activeProtocol != null)
            {
                string invokeArgument = fdtDtmDataConvertor.FromFdtDtmToPS3(CommunicationFormatId.PrepareToReleaseCurrentProtocolArgs);
                string response = this.servicesProvider.ExecuteInternalService("PrepareToReleaseCurrentProtocol",
                    invokeArgument);
                XmlReader reader = TechnologicalKernel.Shared.CommonTools.CreateXmlReader(
                    this.filesManager, response, true, true, true);
                Reading.ReadToMandatoryElement(reader, "PrepareToReleaseCurrentProtocolRet");
                string attr = reader.GetAttribute("ready");
                Boolean.TryParse(attr, out ready);
            }
            return ready;
        }

        /// <summary>
        /// See documentation
        /// </summary>
        public bool ReleaseCommunication()
        {
            // Returns false without contacting the DTM when no protocol is active. Otherwise the
            // released attribute of the first ReleaseCurrentProtocolRet decides, and a missing
            // element counts as false.
            bool released = false;
            if (activeProtocol != null)
            {
                string invokeArgument = fdtDtmDataConvertor.FromFdtDtmToPS3(CommunicationFormatId.ReleaseCurrentProtocolArgs);
                string response = this.SendInternalService("ReleaseCurrentProtocol", invokeArgument);
                XmlReader reader = TechnologicalKernel.Shared.CommonTools.CreateXmlReader(
                    this.filesManager, response, true, true, true);
                while (reader.Read())
                {
                    if (reader.Name == "ReleaseCurrentProtocolRet")
                    {
                        string attr = reader.GetAttribute("released");
                        Boolean.TryParse(attr, out released);
                        break;
                    }
                }
                // Only an accepted release detaches the peer from the protocol and clears
                // activeProtocol. If the DTM refuses, the current communication stays in place.
                if (released)
                {
                    activeProtocol.SetComDtm(null);
                    activeProtocol = null;
                }
            }
            return released;
        }

        /// <summary>
        /// Gets the list of the peers of the given Type
        /// </summary>
        /// <param name="typeRequest">Is used to determine the peers of interest.</param>
        /// <param name="protocolId">Is used to determine the communication type.</param>
        /// <returns>The supported communications.</returns>
        public string GetDeviceIdentificationInformation(string typeRequest, string protocolId)
        {
            List<string> fIa = new List<string>();
            // The protocol id is lowercased and sent alone to GetSupporteddevices. The reply is
            // then converted together with that id, passed in the order id first, then response.
            protocolId = protocolId.ToLower();
            fIa.Add(protocolId);
            string invokeArgument = fdtDtmDataConvertor.FromFdtDtmToPS3(fIa,
                CommunicationFormatId.GetSupportedDevicesArgs);
            string response = this.SendInternalService("GetSupporteddevices", invokeArgument);
            List<string> ppArgs = new List<string>();
            ppArgs.Add(protocolId);
            ppArgs.Add(response);
            return fdtDtmDataConvertor.FromPS3ToFdtDtm(ppArgs,CommunicationFormatId.SupportedDevices);
        }

        /// <summary>
        /// see documentation
        /// </summary>
        public bool UploadRequest(string invokeId, string parameterPath)
        {
            bool uploadSucceed = false;
            // Upload needs the container's data set lock. If the lock is refused, a fatal error is
            // reported and false is returned without calling the Upload service.
            bool locked = this.fdt.LockDataSet(this.systemTag);
            if (!locked)
            {
                uploadSucceed = false;
                dtmWrapper.NotifyError(ErrorLevel.FatalError,
                        "UploadRequest, LockDataSet refused! => Upload Finished");
            }
            else
            {
                // Set before the request is sent. OnUploadFinished clears it when the container
                // reports completion.
                dtmWrapper.uploading = true;
                List<string> uRArgs = new List<string>();
                uRArgs.Add(invokeId);
                string invokeArgument = fdtDtmDataConvertor.FromFdtDtmToPS3(uRArgs, CommunicationFormatId.UploadRequest);
                string response = this.servicesProvider.ExecuteInternalService("Upload", invokeArgument);
                // The result only says whether the upload started. Completion arrives later as an
                // OnUploadFinished event.
                uploadSucceed = this.CheckIfUploadOrDownloadRequestNoError(response, "UploadRet");
            }
            return uploadSucceed;
        }

        /// <summary>
        /// See documentation.
        /// </summary>
        public bool DownloadRequest(string invokeId, string parameterPath)
        {
            // Unlike UploadRequest, no data set lock is requested here. The result likewise only
            // says whether the download started, and completion arrives later through
            // OnDownloadFinished.
            bool downloadSucceed = false;
            
            List<string> dRArgs = new List<string>();
            dRArgs.Add(invokeId);
            string invokeArgument = fdtDtmDataConvertor.FromFdtDtmToPS3(dRArgs, CommunicationFormatId.DownloadRequest);
            string response = this.servicesProvider.ExecuteInternalService("Download", invokeArgument);
            downloadSucceed = this.CheckIfUploadOrDownloadRequestNoError(response, "DownloadRet");
            return downloadSucceed;
        }


        /// <summary>
        /// Checks the response in order to see if there is no error, therefore sets downloadSucceed.
        /// </summary>
        /// <param name="response">The response as is.</param>
        /// <param name="rootElement">The root element of the response interesting to the caller.</param>
        private bool CheckIfUploadOrDownloadRequestNoError(string response, string rootElement)
        {
            // An Error element anywhere takes precedence, and only type 'cancelled' then counts as
            // success. Without an Error element, the started attribute of rootElement decides, and
            // a missing rootElement gives false. For example, '<UploadRet started="true"/>' gives
            // true, '<Error type="cancelled"/>' gives true, and any other Error type gives false.
            bool ok = false;
            XmlReader reader = Reading.CreateXmlReader(response, true, true, true);
            bool readToFollowing = reader.ReadToFollowing("Error");
            if (readToFollowing)
            {
                string type = reader.GetAttribute("type");
                if (type == "cancelled") 
                {
                    ok = true;
                }
            }
            else
            {
                // A second reader is needed because the first one has read to the end of the
                // document looking for Error.
                XmlReader reader_2 = Reading.CreateXmlReader(response, true, true, true);
                if (reader_2.ReadToFollowing(rootElement))
                {
                    string started_attr = reader_2.GetAttribute("started");
                    // Boolean.Parse throws if started is missing or is not true/false.
                    ok = Boolean.Parse(started_attr);
                }
            }
            return ok;
        }

        public void AppendNeededConnectionInfo(XmlWriter writer, string dtmName)
        {   
            // Gets the user connection info and the DTM tag from internal services. A non-empty
            // tag replaces dtmName before the convertor writes the connection info into writer.
            string connInfo = SendInternalService(
             "GetUserConnectionInfo", 
             null);
            CommunicationDataConvertor convertor = (CommunicationDataConvertor)
            this.fdtDtmDataConvertor;
            string tagString = this.servicesProvider.ExecuteInternalService("GetDtmTag","");
            if (!string.IsNullOrEmpty(tagString))
            {
                dtmName = tagString;
            }
            convertor.AppendNeededConnectionInfo(writer, dtmName, connInfo);
        }


        /// <summary>
        /// Loads parameters into the DTM. New values must be stored in memory and should become available
        /// by the "GetParameters()" service. Returns true if the parameters could be set correctly in 
        /// FDT.
        /// </summary>
        /// <param name="fdtBuffer">The holding information.</param>
        /// <returns>True if the parameters have been successfully loaded.</returns>
        public bool SetParameters(string fdtBuffer)
        {
            // Returns false without reading fdtBuffer when the container already holds the data
            // set lock or refuses a new one.
            bool parametersSet = false;
            if (!dtmWrapper.DataSetLockedByFdt)
            {
                bool locked = this.fdt.LockDataSet(this.systemTag);
                if (locked)
                {
                    try
                    {
                    XmlReader reader_for_validity = TechnologicalKernel.Shared.CommonTools.CreateXmlReader(this.filesManager, fdtBuffer, true, true, true);
                    reader_for_validity.ReadToFollowing("FDT");
                    string protocol = null;

                    // Reads all the received parameters
                    bool readToFollowing = reader_for_validity.ReadToFollowing("DtmDevice");
                    if (readToFollowing)
                    {
                        // A tag, when present, is sent to the DTM and to the convertor. A
                        // parameter change is raised only if the convertor reports that the tag's
                        // value is new.
                        string tagString_received = reader_for_validity.GetAttribute("fdt:tag");
                        bool setTagNewValue = false;
                        if (tagString_received != null)
                        {
                            this.servicesProvider.ExecuteInternalService("SetDtmTag", tagString_received);
                            setTagNewValue = ((CommunicationDataConvertor)this.fdtDtmDataConvertor).SetNewTag(tagString_received);
                        }
                        // Scans the rest of the document. Each BusInformation element whose
                        // category names a registered protocol hands its subtree to that protocol.
                        // One such match is enough for the method to return true; unknown
                        // categories are skipped.
                        while (reader_for_validity.Read())
                        {
                            if (reader_for_validity.IsStartElement() && reader_for_validity.Name == "BusInformation")
                            {
                                protocol = reader_for_validity.GetAttribute("fdt:busCategory");
                                // Throws when a BusInformation element has no fdt:busCategory
                                // attribute; the data set is still unlocked in that case.
                                protocol = protocol.ToLower();
                                if (protocols.ContainsKey(protocol))
                                {
                                    // Places the reader on the element itself, where ReadSubtree
                                    // requires it to be.
                                    reader_for_validity.MoveToElement();
                                    protocols[protocol].SetParameters(reader_for_validity.ReadSubtree());
                                    parametersSet = true;
                                }
                            }
                        }
                        if (setTagNewValue)
                        {
                            // Raised while the data set is still locked, before the finally block
                            // unlocks it.
                            this.dtmWrapper.CallOnParameterChanged();
                        }
                    }
                    reader_for_validity.Close();
                    }
                    finally
                    {
                    // Unlocks on every path, including when an exception is thrown above.
                    this.fdt.UnlockDataSet(this.systemTag);
                    }
                }
            }
            return parametersSet;
        }

        #endregion

        #region Additionnal Events

        public void OnConnecting()
        {
            // The connection progress callbacks in this region forward to the wrapper as online
            // state changes. OnConnectFailed also passes its error message along.
            dtmWrapper.NotifyOnlineStateChanged(DtmFunctions.Connecting);
        }

        public void OnConnectSucceed()
        {
            dtmWrapper.NotifyOnlineStateChanged(DtmFunctions.ConnectSucceeded);
        }

        public void OnConnectFailed(string errorMessage)
        {
            dtmWrapper.NotifyOnlineStateChanged(DtmFunctions.ConnectFailed, errorMessage);
        }

        public void OnDisconnecting()
        {
            dtmWrapper.NotifyOnlineStateChanged(DtmFunctions.Disconnecting);
        }

        public void OnDisconnectSucceed()
        {
            dtmWrapper.NotifyOnlineStateChanged(DtmFunctions.DisconnectSucceeded);
        }

        public void OnDisconnectFailed(string errorMessage)
        {
            // Unlike the connection callbacks above, disconnect failure and abort go through
            // ApplyNewStateFromDtmFunction.
            dtmWrapper.ApplyNewStateFromDtmFunction(DtmFunctions.DisconnectFailed);
        }

        public void OnAbortCalled()
        {
            dtmWrapper.ApplyNewStateFromDtmFunction(DtmFunctions.OnAbort);
        }

        #endregion

        private delegate string ServiceExecutor(string argument);

        

        private void OnTopologyChanged(string eventArgs)
        {
            // Every registered protocol receives the event and the data folder path, active or
            // not. A single parameter change is then raised for all of them.
            foreach (Protocol protocol in protocols.Values)
            {
                protocol.OnTopologyChanged(eventArgs, filesManager.DataFolderAbsolutePath);
            }
            IDtmEvents dtmEvents = (IDtmEvents)this.dtmEvents;
            dtmWrapper.CallOnParameterChanged();
        }

        public FilesManager FilesManager
        {
            get { return filesManager; }
        }
        public IFdtChannelCollection GetChannels()
        {
            // Merges the channels of all registered protocols, not only the active one. A protocol
            // that returns null contributes nothing.
            ChannelCollection channels = new ChannelCollection();
            IDictionary<string, IFdtChannel> filteredChannels;
            foreach (Protocol protocol in protocols.Values)
            {
                filteredChannels = protocol.GetChannels();
                if (filteredChannels != null)
                {
                    channels.AddRange(filteredChannels);
                }
            }
            return channels;
        }

        public string OnlineCompare()
        {
            // Asks the DTM for an online comparison with an empty argument and converts the raw
            // reply into the FDT compare format.
            string response = this.servicesProvider.ExecuteInternalService("OnlineCompare","");
            
            List<string> arg = new List<string>();
            arg.Add(response);
            return fdtDtmDataConvertor.FromPS3ToFdtDtm(arg, CommunicationFormatId.CompareOnline);
            
        }
    }


}
