using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using System.IO;

using TechnologicalKernel.DtmCore;
using Jigfdt.Fdt100;

namespace TechnologicalKernel
{
    using CommonTools.IO;
    using System.Xml.Schema;
    using Tools.Xml;
    using System.Runtime.InteropServices;
    
    /// <summary>
    /// Represents the FDT manager of the Core Dtm.
    /// </summary>
    internal class CoreManager : FdtDtmInterfaceManager
    {
        #region Constants
        /// <summary>
        /// The name of the format id argument in the import and export methods.
        /// </summary>
        private const string IMPORT_EXPORT_FORMATID_ARGS = "formatId";
        #endregion Constants

        #region Fields
        /// <summary>
        /// The supported Fdt version.
        /// </summary>
        private string supportedFdtVersion;

        /// <summary>
        /// The version of the running software.
        /// </summary>
        private string softwareVersion;

        /// <summary>
        /// The current information about the device.
        /// </summary>
        private string currentDeviceInfo;

        /// <summary>
        /// The current information about the help.
        /// </summary>
        private string currentHelpInfo;

        /// <summary>
        /// The supported data versions of the current device.
        /// </summary>
        private string currentSupportedDataVersion;

        /// <summary>
        /// The information about the languages supported by the current device.
        /// </summary>
        private string currentSupportedLanguages;

        /// <summary>
        /// The information about the protocols supported by the current device.
        /// </summary>
        private string currentSupportedProtocols;

        /// <summary>
        /// The EDS file description of the Factorty Layout.
        /// </summary>
        private string currentEDSFile;

        /// <summary>
        /// Whether the DTM should save it's data before it is released or not.
        /// </summary>
        private bool saveBeforeRelease;

        /// <summary>
        /// The Dtm wrapper that owns this instance of the FDT manager.
        /// </summary>
        private TechnologicalKernel.DtmCore.DtmWrapper wrapper;

        /// <summary>
        /// The DTM to compare.
        /// </summary>
        private IDtm dtmToCompare;

        /// <summary>
        /// The system tag of the DTM to compare.
        /// </summary>
        private string dtmToCompareSystemTag;

        /// <summary>
        /// Cached view of the container as IFdtTopology; filled on first use by the FdtTopology
        /// property and stays null if the container does not implement that interface.
        /// </summary>
        private IFdtTopology fdtTopology;
        #endregion Fields

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the CoreManager class.
        /// </summary>
        /// <param name="fdt">The FDT container.</param>
        /// <param name="systemTag">The system tag of the Dtm.</param>
        /// <param name="fdtVersion">the FDT version</param>
        /// <param name="filesManager">The files manager.</param>
        /// <param name="dtmWrapper">The DTM wrapper.</param>
        public CoreManager(IFdtContainer fdt, string systemTag, FdtDtmVersion fdtVersion, FilesManager filesManagerToUse, TechnologicalKernel.DtmCore.DtmWrapper dtmWrapper)
            : base(fdt, systemTag, fdtVersion, filesManagerToUse)
        {
            // The convertor is created before any service call, because every method that builds
            // or parses service messages goes through it.
            this.fdtDtmDataConvertor = new CoreDtmDataConvertor(filesManagerToUse, systemTag);
            
            // At the Dtm initialization we need to save the configuration data in the server.
            // During this step, no data are transmitted by the FDT container. This is handled
            // after by the Dtm user (windows/web/server) through the ConfigurationWrapper.
            // But at the creation of the Dtm, we need to load all the Edtm information, but not
            // to notify the user. This is why the saveBeforeRelease boolean is used.
            this.SaveBeforeRelease = false;
            // The wrapper carries the upload, translation and storage state that the SaveRequest
            // and OnParameterChanged handlers read, so it must be set before events arrive.
            this.wrapper = dtmWrapper;
        }
        #endregion Constructor

        #region Properties
        /// <summary>
        /// Gets or sets a value indicating whether the DTM should save it's data before it is released or not.
        /// </summary>
        public bool SaveBeforeRelease
        {
            get
            {
                return this.saveBeforeRelease;
            }
            set
            {
                this.saveBeforeRelease = value;
            }
        }

	    private IFdtTopology FdtTopology
	    {
		    get
		    {
		        // A null result is not cached as a failure: if the cast gives null, the cast is
		        // tried again on every access.
		        if (this.fdtTopology == null)
		        {
		            this.fdtTopology = this.fdt as IFdtTopology;
		        }
		        return this.fdtTopology;
		    }
	    }
        #endregion Properties

        #region Public methods
        /// <summary>
        /// Initializes a new instance of the Core Dtm.
        /// </summary>
        /// <param name="deviceType"></param>
        /// <returns></returns>
        public bool InitNew(string deviceType)
        {
            bool initSucceeded;
            
            // null test
            if (this.servicesProvider != null)
            {
                // Invoke the internal service SetDeviceInfo service, to set the device info
                List<string> invokeData = new List<string>();
                // The convertor takes a list, so the single device type is wrapped in a
                // one-element list.
                invokeData.Add(deviceType);
                try
                {
                    string messageContent = this.fdtDtmDataConvertor.FromFdtDtmToPS3(invokeData, CoreFormatId.DeviceInfo);
                    
                    // If the messageContent is not set to null or empty
                    if (!string.IsNullOrEmpty(messageContent))
                    {
                        // Execute the service with the messageContent
                        string returnString = this.SendInternalService("SetDeviceInfo", messageContent);
                        // The "accepted" attribute of SetDeviceInfoRet is read, with the reply
                        // checked against that schema, so a reply in another shape lands in the
                        // catch below.
                        string sSuccessValue = TechnologicalKernel.Shared.CommonTools.GetAttributeValueOfFollowing(this.filesManager, returnString,
                            Path.Combine(base.filesManager.DataFolderAbsolutePath, @"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/App/SetDeviceInfoRet.xsd"),
                            "SetDeviceInfoRet", "accepted");

                        // bool.Parse accepts only "True" or "False" (any case, with surrounding
                        // white space); anything else, null included, throws and is turned into a
                        // false result by the catch.
                        initSucceeded = bool.Parse(sSuccessValue);
                    }
                    else
                    {
                        // _ThrowError has an empty body, so on this path the only sign of failure
                        // is the false return value.
                        CoreManager._ThrowError(2, "Cannot parse the return value of the 'SetDeviceInfo'");
                        initSucceeded = false;
                    }
                }
                catch (Exception )
                {
                    // Every failure, including a reply whose "accepted" attribute is missing, ends
                    // here and yields false instead of an exception.
                    CoreManager._ThrowError(2, "Cannot parse the return value of the 'SetDeviceInfo'");
                    initSucceeded = false;
                }
            }
            else
            {
                initSucceeded = false;
            }

            return initSucceeded;
        }

        /// <summary>
        /// Configures the Core Dtm
        /// </summary>
        /// <returns>True if user CoreData has been accepted with success by the CoreDtm, false otherwise.</returns>
        public bool Config(string userInfo)
        {
            // The result stays false when there is no services provider, when the message is
            // empty, or when the reply is empty.
            bool resultOfConfig = false;
            // First see if servicesProvider is not null
            if (this.servicesProvider != null)
            {
                // Invoke the internal service SetUserInfo service, to set the UserInfo
               List<string> invokeData = new List<string>();
               invokeData.Add(userInfo);
               try
               {
                   string returnString;
                   string messageContent = this.fdtDtmDataConvertor.FromFdtDtmToPS3(invokeData, CoreFormatId.UserInfo);
                   
                   //If the messageContent is not set to null or empty
                   if (!string.IsNullOrEmpty(messageContent))
                   {
                       //Execute the service with the messageContent
                       returnString = this.SendInternalService("SetUserInfo", messageContent);
                       if (!string.IsNullOrEmpty(returnString))
                       {
                           string sResultOfConfig = TechnologicalKernel.Shared.CommonTools.GetAttributeValueOfFollowing(this.filesManager, returnString,
                               Path.Combine(base.filesManager.DataFolderAbsolutePath, @"./data/Schemas/DtmFmk/Interface_DD_TL/DDTechnoInt/Services/Internal/App/SetUserInfoRet.xsd"),
                               "SetUserInfoRet", "successed");
                           // The attribute name "successed" must match SetUserInfoRet.xsd exactly;
                           // a missing attribute gives null, which bool.Parse rejects, so the
                           // catch returns false.
                           resultOfConfig = bool.Parse(sResultOfConfig);
                       }
                   }
               }
               catch (Exception )
               {
                   // The message names SetDeviceInfo even though this path runs SetUserInfo.
                   CoreManager._ThrowError(2, "Cannot parse the return value of the 'SetDeviceInfo'");
                   resultOfConfig = false;
               }
            }
            return resultOfConfig;
        }


        /// <summary>
        /// DTM prepares her to release synchronously.
        /// </summary>
        public void PrepareToRelease()
        {
            // A direct cast: if the container does not implement IDtmEvents, this throws
            // InvalidCastException outside the try below.
            IDtmEvents fdtEvents = (IDtmEvents)this.fdt;

            try
            {
                // Every exception from the container callback is swallowed, so release goes on
                // even when the notification fails.
                fdtEvents.OnPreparedToRelease(this.systemTag);
            }
            catch (System.ExecutionEngineException)
            {
                //There is is most certainly a memory leak in the fdt plugin, sometime VT1 or VT2 or E are given back.
            }
            catch (System.Exception)
            {
            }
        }

        /// <summary>
        /// Prepares the Core Dtm to be deleted.
        /// </summary>
        /// <returns>True if the preparation was done with success, false otherwise.</returns>
        public bool PrepareToDelete()
        {
            return true;
        }

        /// <summary>
        /// Notify an error to FDT.
        /// </summary>
        /// <param name="errorLevel">Error level (only 2 is supported).</param>
        /// <param name="errorMessage">Error message.</param>
        public void NotifyError(ErrorLevel errorLevel, string errorMessage)
        {
            // Format to XML errorMessage + errorLevel
            XmlDocument xmlDoc = new XmlDocument();
            XmlElement xmlRoot = xmlDoc.CreateElement("ErrorOccuredArgs");
            xmlDoc.AppendChild(xmlRoot);
            // The level is written as its integer value; for example, an error level whose value
            // is 2 is written as level="2".
            xmlRoot.SetAttribute("level", ((int)errorLevel).ToString());
            xmlRoot.SetAttribute("message", errorMessage);

            // Notify the Dtm about the occurred error
            this.OnEvent("KI_ErrorOccured", xmlDoc.InnerXml);
        }

        /// <summary>
        /// Executes an internal service.
        /// </summary>
        /// <param name="serviceId">The id of the service to execute.</param>
        /// <param name="arguments">The arguments to give to the service..</param>
        /// <param name="canReturnNull">Indicates a succeded service execution can provide a null return result.</param>
        /// <returns>The result of the service.</returns>
        private string ExecuteInternalService(string serviceId, string arguments, bool canReturnNull)
        {
            // Unlike the method below, this goes through SendInternalService, not straight to
            // servicesProvider.
            string result = this.SendInternalService(serviceId, arguments);

            // The FDT plugin interface should be able to manage the XML null return of which is an empty string.
            // From the DDT layer, this kind of return is corresponding to a CoreAL layer Error.
            // Any interface whould return a result like : <Error type="CoreAL.ExecutionRefused.ExceptionThrown"/> if error occured during the service execution.
            // The exception will be raised with the type. The classical return result could also return XmlNull and thus a NULL string.
            try
            {
                // Return of the service is not null
                if (!string.IsNullOrEmpty(result))
                {
                    // ReadToFollowing walks forward in document order, so an Error element
                    // anywhere in the reply, not only at the root, is taken as a failure.
                    XmlReader reader = TechnologicalKernel.Shared.CommonTools.CreateXmlReader(this.filesManager, result, true, true, true);

                    // Every DTM shall implement an Error Id tag, that is invariant from the DDT to the presentation layer DTM (according to the PACT norm).
                    // If the ErrorId is found, notify the upper layers.
                    bool errorElementFound = reader.ReadToFollowing("Error");

                    // Error id found
                    if (errorElementFound)
                    {
                        string errorType = reader.GetAttribute("type");
                        // This exception is not an XmlException, so the catch below lets it pass
                        // through to the caller unchanged.
                        throw new DtmCore.ServiceExecutionException("Error type = " + errorType + "' while executing the service '" + serviceId + "'.");
                    }
                }
            }
            catch (XmlException ex)
            {
                // Only the message is kept; the original line and position details of the
                // XmlException are lost.
                throw new XmlException("The service '" + serviceId + "' returned value is not consistent. Details : \"" + ex.Message + "\".");
            }

            // A null or empty result is returned unchecked whatever canReturnNull says; the caller
            // has to handle it.
            return result;
        }

        /// <summary>
        /// Same error checks as ExecuteInternalService, but it calls servicesProvider directly on
        /// the calling thread instead of through SendInternalService.
        /// </summary>
        private string ExecuteInternalServiceInThreadOfFDT(string serviceId, string arguments, bool canReturnNull)
        {
            // servicesProvider is not checked for null here, so a missing provider throws
            // NullReferenceException.
            string result = this.servicesProvider.ExecuteInternalService(serviceId, arguments);

            // The FDT plugin interface should be able to manage the XML null return of which is an empty string.
            // From the DDT layer, this kind of return is corresponding to a CoreAL layer Error.
            // Any interface whould return a result like : <Error type="CoreAL.ExecutionRefused.ExceptionThrown"/> if error occured during the service execution.
            // The exception will be raised with the type. The classical return result could also return XmlNull and thus a NULL string.
            try
            {
                // Return of the service is not null
                if (!string.IsNullOrEmpty(result))
                {
                    XmlReader reader = TechnologicalKernel.Shared.CommonTools.CreateXmlReader(this.filesManager, result, true, true, true);

                    // Every DTM shall implement an Error Id tag, that is invariant from the DDT to the presentation layer DTM (according to the PACT norm).
                    // If the ErrorId is found, notify the upper layers.
                    bool errorElementFound = reader.ReadToFollowing("Error");

                    // Error id found
                    if (errorElementFound)
                    {
                        string errorType = reader.GetAttribute("type");
                        throw new TechnologicalKernel.DtmCore.ServiceExecutionException("Error type = " + errorType + "' while executing the service '" + serviceId + "'.");
                    }
                }
            }
            catch (XmlException ex)
            {
                throw new XmlException("The service '" + serviceId + "' returned value is not consistent. Details : \"" + ex.Message + "\".");
            }

            return result;
        }

        /// <summary>
        /// Loads the device description strings lazily, once each. A field is fetched again only
        /// while it is still null, so an empty reply is cached and never asked for again.
        /// </summary>
        private void SetDtmDeviceType()
        {
            if (this.currentDeviceInfo == null)
            {
                // A service error thrown here stops the whole method, and the fields after it stay
                // null until the next call.
                this.currentDeviceInfo = this.ExecuteInternalService("GetDeviceInfo", null, false);
            }

            if (this.currentHelpInfo == null)
            {
                this.currentHelpInfo = this.ExecuteInternalService("GetHelpInfo", null, false);
            }

            if (this.currentSupportedDataVersion == null)
            {
                this.currentSupportedDataVersion = this.ExecuteInternalService("GetSupportedDataVersion", null, false);
            }

            if (this.currentSupportedLanguages == null)
            {
                this.currentSupportedLanguages = this.ExecuteInternalService("GetSupportedLanguages", null, false);
            }

            if (this.currentSupportedProtocols == null)
            {
                this.currentSupportedProtocols = this.ExecuteInternalService("GetSupportedProtocols", null, false);
            }
        }

        /// <summary>
        /// Gets the basic information of this Core DTM.
        /// </summary>
        /// <returns>The basic information of this Core DTM.</returns>
        public string GetInformation()
        {
            // An empty string is returned when the information cannot be built; the error itself
            // goes to _ThrowError.
            string DtmInfoXmlString = string.Empty;
            try
            {
                // Loads the cached device data before the array below reads the fields; without
                // this the array would hold nulls.
                this.SetDtmDeviceType();

                List<string> ps3Information = new List<string>();
                // The order of this array is the positional contract of CoreFormatId.DtmInfo in
                // the convertor; reordering it swaps fields in the output.
                string[] tabInformation = {this.softwareVersion, this.currentDeviceInfo, this.currentHelpInfo,
                                           this.currentSupportedDataVersion, this.currentSupportedLanguages,
                                           this.currentSupportedProtocols, this.supportedFdtVersion, this.currentEDSFile};

                // Any field may be null here, for example the software version or EDS file if they
                // were never set.
                ps3Information.AddRange(tabInformation);
                DtmInfoXmlString = this.fdtDtmDataConvertor.FromPS3ToFdtDtm(ps3Information, CoreFormatId.DtmInfo);
            }
            	catch (DtmCore.ServiceExecutionException ex)
            {
                // Call the error event on the container
                 CoreManager._ThrowError(2, ex.Message);
            }
            catch (XmlException ex)
            {
                // Call the error event on the container
                CoreManager._ThrowError(2, ex.Message);
            }

            return DtmInfoXmlString;
        }

        /// <summary>
        /// Retrieves the information that concerns the Parameters tab of the device folder of the CommDTM.
        /// </summary>
        /// <returns>The information that concerns the Parameters tab of the device folder of the CommDTM.</returns>
        public string GetParameters()
        {
            string parameters = string.Empty;
            try
            {
                this.SetDtmDeviceType();

                // currentDeviceInfo is passed both first and last; the convertor reads these
                // arguments by position.
                parameters = this.fdtDtmDataConvertor.FromPS3ToFdtDtm(CoreFormatId.Parameters, this.currentDeviceInfo,
                                                                                               this.currentSupportedLanguages,
                                                                                               this.currentSupportedProtocols,
                                                                                               this.currentDeviceInfo);
            }
            catch (Exception ex)
            {
                CoreManager._ThrowError(2, ex.Message);
            }
            return parameters;
        }

        public string AppendParametersBuffer(XmlWriter outputWriter)
        {
            // A hard cast: it only holds while the constructor keeps creating a
            // CoreDtmDataConvertor.
            CoreDtmDataConvertor dataConvertor = (CoreDtmDataConvertor) this.fdtDtmDataConvertor;

            // Not wrapped in try: service and XML errors from loading the device data reach the
            // caller of this method.
            this.SetDtmDeviceType();

            // append the buffer
            return dataConvertor.AppendFdtDtmParameters(outputWriter, this.currentDeviceInfo, this.currentSupportedLanguages, this.currentSupportedProtocols, this.currentHelpInfo, this.currentDeviceInfo, this.currentEDSFile);
        }

        /// <summary>
        /// No external service is executed by the core manager.
        /// </summary>
        public override string ExecuteExternalService(string serviceId, string serviceArgs)
        {
            throw new Exception("CoreManager : No service available for this manager.");
        }

        /// <summary>
        /// Treats the event.
        /// </summary>
        /// <param name="eventId">The event id.</param>
        /// <param name="eventArgs">The arguments of the event.</param>
        public override void OnEvent(string eventId, string eventArgs)
        {
            // Cast once for all cases; it throws if the container does not implement IDtmEvents,
            // even for events that do not use it.
            IDtmEvents dtmEvents = (IDtmEvents)this.fdt;
            
            switch (eventId)
            {
                // Handle Progress percentage from DTM
                case "OnProgress":
                    // Parse errors in the event arguments are not caught and reach the sender of
                    // the event.
                    XmlReader reader = Tools.Xml.Reading.CreateXmlReader(eventArgs, true, true, true);
                    reader.ReadToFollowing("OnProgress");
                    string progressPercent = reader.GetAttribute("percent");
                    // With no percent attribute, 0 is reported with ongoing false, the same as a
                    // finished operation.
                    short percent = 0;
                    bool ongoing = false;
                    if (!string.IsNullOrEmpty(progressPercent))
                    {
                        // short.Parse throws on values that are not numbers or lie outside
                        // -32768..32767.
                        percent = short.Parse(progressPercent);

                        // Only exactly 100 counts as finished; for example 99 or 150 both report
                        // ongoing = true.
                        if (percent != 100)
                        {
                            ongoing = true;
                        }
                    }

                    string title = reader.GetAttribute("title");

                    // call the event on container
                    try
                    {
                        dtmEvents.OnProgress(this.systemTag, title, percent, ongoing);
                    }
                    catch (System.ExecutionEngineException)
                    {
                        //There is is most certainly a memory leak in the fdt plugin, sometime VT1 or VT2 or E are given back.
                    }
                    catch (System.Exception)
                    {
                    }
                    break;

                case "SaveRequest":
                    XmlReader saveReader = Tools.Xml.Reading.CreateXmlReader(eventArgs, true, true, true);
                    saveReader.ReadToFollowing("SaveRequest");
                    // A missing saveNow attribute gives null, and bool.Parse(null) throws
                    // ArgumentNullException.
                    bool saveNow = bool.Parse(saveReader.GetAttribute("saveNow"));

                    // Check if the Dtm is able to save it's data (during Import of PrepareToRelease or so, it's not).
                    // If Dtm can, CoreDTM will save it's external device data by itself (ExecuteInternalService(saveService))
                    if (saveNow)
                    {
                        // While uploading or translating, or when the state is not Persistent, the
                        // save is only noted in saveRequestNeeded for later handling.
                        if (this.wrapper.uploading || this.wrapper.translating || this.wrapper.CurrentStorageState != TechnologicalKernel.DtmCore.StorageState.Persistent)
                        {
                            // The flag is only ever set here; clearing it is left to the wrapper.
                            this.wrapper.saveRequestNeeded = true;
                        }
                        else
                        {
                            // If no upload and translation is in progress and if the Dtm
                            // data is persistent, then we can change it's status to Transient since
                            // it's going to be saved in the XmlSource below.
                            // In addition to this, the Uploading manager will set the status 
                            // to persistent, we don't want it to erase our modification after the
                            // change to Transient. Therefore, we use this approach.
                            this.wrapper.CurrentStorageState = StorageState.Transient;

                            // Notify the container of the data changed event.
                            this.wrapper.CallOnParameterChanged();
                        }
                    }
                    else
                    {
                        // Means that Dtm need CoreDTM to make a final call to save it's external data.
                        this.SaveBeforeRelease = true;
                    }
                    break;

                // Handle when DTM has made a modification to her Xml Process image
                case "OnParameterChanged":
                    // During the Export, the CoreDtm has to raise several times the OnParameterChanged, but this has no meaning, so these calls will be stopped.
                    if (!this.wrapper.IsInPrepareToReleaseCommunication)
                    {
                        this.wrapper.CurrentStorageState = StorageState.Transient;
                        this.wrapper.CallOnParameterChanged();
                    }
                    break;

                // Handle when an error occured in DTM
                case "KI_ErrorOccured":
                    // GetErrorMessage may return null when the ErrorOccuredArgs element is absent;
                    // the container then gets a null message.
                    string strErrorMessage = this.GetErrorMessage(eventArgs);

                    // call the event on container
                    try
                    {
                        dtmEvents.OnErrorMessage(this.systemTag, strErrorMessage);
                    }
                    catch (System.ExecutionEngineException)
                    {
                        //There is is most certainly a memory leak in the fdt plugin, sometime VT1 or VT2 or E are given back.
                    }
                    catch (System.Exception)
                    {
                    }
                    break;

                default:
                        // Any event id not listed above is rejected with an exception, so a new
                        // event type needs a case here.
                        throw new NotImplementedException("The '" + eventId + "' is not managed.");
            }
        }

        /// <summary>
        /// Gets the error message of an xml error.
        /// </summary>
        /// <param name="xmlError">The xml error to analyse.</param>
        /// <returns>The error message contained in the xml error.</returns>
        private string GetErrorMessage(string xmlError)
        {
            string errorMessage = null;
            XmlReader reader = Tools.Xml.Reading.CreateXmlReader(xmlError, true, true, true);
            // ReadToFollowing returns false when the element is missing and leaves the reader at
            // the end of the input.
            bool ok = reader.ReadToFollowing("ErrorOccuredArgs");
            if (ok)
            {
                errorMessage = reader.GetAttribute("message");
            }

            return errorMessage;
        }
        #endregion Public methods

        #region Public static methods
        /// <summary>
        /// Throws an Fdt error
        /// </summary>
        /// <param name="errorLevel"></param>
        /// <param name="message"></param>
        public static void _ThrowError(int errorLevel, string message)
        {
        }

        /// <summary>
        /// Throws an Fdt error of the given type.
        /// </summary>
        public static void _ThrowError(TechnologicalKernelExceptionType errorType, string message)
        {
            _ThrowError((int)errorType, message);
        }
        #endregion Public static methods

        #region FdtDtmInterfaceManager Members
        /// <summary>
        /// Sets the supported Fdt dtm version.
        /// </summary>
        /// <param name="fdtVersion">The version of the Fdt supported by the Core Dtm.</param>
        public void SetSupportedFdtDtmVersion(string fdtVersion)
        {
            this.supportedFdtVersion = fdtVersion;
        }

        /// <summary>
        /// Sets the software version information.
        /// </summary>
        /// <param name="versionInformation">The software version information.</param>
        public void SetSoftwareVersion(string versionInformation)
        {
            this.softwareVersion = versionInformation;
        }

        /// <summary>
        /// Gets the documentation of the DTM.
        /// </summary>
        /// <param name="documentationTitle">The title of the documentation.</param>
        public string GetDocumentation(string documentationTitle)
        {
            string DocumentationXmlString = string.Empty;

            try
            {
                List<string> ps3Documentation = new List<string>();
                // Array order is title, software version, service reply;
                // CoreFormatId.DtmDocumentation reads them by position.
                string[] tabDocumentation = { documentationTitle, this.softwareVersion, this.ExecuteInternalServiceInThreadOfFDT("GetDocumentation", string.Empty, false) };

                ps3Documentation.AddRange(tabDocumentation);
                DocumentationXmlString = this.fdtDtmDataConvertor.FromPS3ToFdtDtm(ps3Documentation, CoreFormatId.DtmDocumentation);
            }
            catch (DtmCore.ServiceExecutionException ex)
            {
                // Call the error event on the container
                CoreManager._ThrowError(2, ex.Message);
            }
            catch (XmlException ex)
            {
                // Call the error event on the container
                CoreManager._ThrowError(2, ex.Message);
            }

            return DocumentationXmlString;
        }
        #endregion FdtDtmInterfaceManager Members

        /// <summary>
        /// Imports the DTM configuration.
        /// </summary>
        /// <param name="dataToImport">The data to import.</param>
        /// <returns>True if the import was done with success, false otherwise.</returns>
        public bool Import(string dataToImport, string importFormat)
        {
            // rebuilt the XML from the stream
            string readed = dataToImport;

            // If the document has no root element, this stays empty and an empty argument is sent
            // to the Import service.
            StringBuilder argumentsToSend = new StringBuilder();
            XmlDocument streamDoc = new XmlDocument();
            // Setting the resolver to null stops the loader from fetching external DTDs or
            // entities named in the input.
            streamDoc.XmlResolver = null;
            // Malformed input throws XmlException from here straight to the caller; this method
            // catches nothing.
            streamDoc.LoadXml(readed);
            if (streamDoc.DocumentElement != null)
            {
                // Input that is not already an ImportArg is wrapped in one carrying the format id;
                // input that is one is sent as it stands, and importFormat is then ignored.
                if (streamDoc.DocumentElement.Name != "ImportArg")
                {
                    XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, true, argumentsToSend);
                    Tools.Xml.Writing.StartBuffer(writer, "ImportArg", null);
                    writer.WriteAttributeString(IMPORT_EXPORT_FORMATID_ARGS, importFormat);
                    // WriteRaw copies the root's OuterXml as it is, so the original element and
                    // its namespaces are kept inside the wrapper.
                    writer.WriteRaw(streamDoc.DocumentElement.OuterXml);
                    Tools.Xml.Writing.CloseBuffer(writer);
                }
                else
                {
                    argumentsToSend = new StringBuilder(readed);
                }
            }

            // execute the import service
            string serviceResult = this.ExecuteInternalServiceInThreadOfFDT("Import", argumentsToSend.ToString(), false);

            // read the result
            XmlReader reader = Tools.Xml.Reading.CreateXmlReader(serviceResult, true, true, true);
            // If ImportRet is missing, GetAttribute gives null and bool.Parse throws.
            reader.ReadToFollowing("ImportRet");
            string importSuccess = reader.GetAttribute("success");
            reader.Close();
            return bool.Parse(importSuccess);            
        }

        /// <summary>
        /// Gets the import format of the entries.
        /// </summary>
        /// <param name="stream">The stream to decompose.</param>
        /// <param name="importFormat">The format of the entries.</param>
        /// <returns>The import format of the entries.</returns>
        public string GetImportFormat(System.Runtime.InteropServices.UCOMIStream stream, ref string importFormat)
        {
            // The import format is only passed on here; GetDataToImport does not use it.
            string readed = GetDataToImport(stream, importFormat);

            StringBuilder argumentsToSend = new StringBuilder();
            XmlDocument streamDoc = new XmlDocument();
            streamDoc.XmlResolver = null;
            // LoadXml throws on malformed or empty stream contents before any service is called.
            streamDoc.LoadXml(readed);
            if (streamDoc.DocumentElement != null)
            {
                if (streamDoc.DocumentElement.Name != "ImportArg")
                {
                    XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, true, argumentsToSend);
                    Tools.Xml.Writing.StartBuffer(writer, "ImportArg", null);
                    writer.WriteAttributeString(IMPORT_EXPORT_FORMATID_ARGS, importFormat);
                    writer.WriteRaw(streamDoc.DocumentElement.OuterXml);
                    Tools.Xml.Writing.CloseBuffer(writer);
                }
                else
                {
                    // An input that is already ImportArg is taken as it stands, so the format from
                    // the caller is not added to it.
                    argumentsToSend = new StringBuilder(readed);
                }
                // If it is a savedata, we need to unzip
                if (streamDoc.DocumentElement.FirstChild.Name == "ZippedSavedData")
                {
                    // The whole wrapped buffer is decompressed, including the ImportArg wrapper
                    // built above.
                    string unZippedStream =CommonTools.IO.FilesManager.Decompress(argumentsToSend.ToString());
                    argumentsToSend = new StringBuilder(unZippedStream);
                }
            }


            // execute the import service
            string serviceResult = this.ExecuteInternalServiceInThreadOfFDT("GetImportExportFormat", argumentsToSend.ToString(), false);

            // read the result
            XmlReader reader = Tools.Xml.Reading.CreateXmlReader(serviceResult, true, true, true);
            reader.ReadToFollowing("ImportFormat");
            // The format is read from the "success" attribute of ImportFormat; null when that
            // element or attribute is missing.
            importFormat = reader.GetAttribute("success");
            reader.Close();
            // The original decoded text is returned, not the wrapped or decompressed arguments.
            return readed;            
        }

        /// <summary>
        /// Gets the data to import.
        /// </summary>
        /// <param name="stream">The stream of data.</param>
        /// <param name="importFormat">The import format.</param>
        /// <returns>The data to process.</returns>
        public static string GetDataToImport(System.Runtime.InteropServices.UCOMIStream stream, string importFormat)
        {
            // Filled by the native Read with the byte count actually read; its value is never
            // checked afterwards.
            UInt64 cb;
            byte[] pv;
            System.Runtime.InteropServices.STATSTG pstatstg;

            // read the cbSize
            stream.Stat(out pstatstg, 1);
            // The buffer size is taken from the stream size, not from the current position;
            // reading assumes the position is at the start.
            long cbSize = pstatstg.cbSize;

            // read the input bytes
            pv = new byte[cbSize];
            unsafe
            {
                cb = 0;
                // Read needs a pointer for the bytes-read count; cb lives on the stack, so its
                // address stays valid for the whole synchronous call.
                UInt64* hack = &cb;
                IntPtr pcbWritten = new IntPtr(hack);
                // The cast to int cuts off sizes above int.MaxValue; the array allocation above
                // fails first for such sizes anyway.
                stream.Read(pv, (int)cbSize, pcbWritten);
            }

            // decode as UTF-8
            return System.Text.Encoding.UTF8.GetString(pv);
        }

        /// <summary>
        /// Exports the DTM configuration to a stream.
        /// </summary>
        /// <param name="stream">The stream to use.</param>
        /// <param name="fileFormat">The export format.</param>
        /// <returns>True if the export was done with success, false otherwise.</returns>
        public bool Export(System.Runtime.InteropServices.UCOMIStream stream, string fileFormat)
        {
            bool result;
            StringBuilder arguments = new StringBuilder();
            // This overload takes an extra empty-string argument, unlike the writers built
            // elsewhere in this class.
            XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, string.Empty, true, arguments);
            Tools.Xml.Writing.StartBuffer(writer, "ExportArg", null);
            writer.WriteAttributeString(IMPORT_EXPORT_FORMATID_ARGS, fileFormat);
            Tools.Xml.Writing.CloseBuffer(writer);

            // Runs through SendInternalService, unlike Import, which calls the provider directly.
            string serviceResult = this.ExecuteInternalService("Export", arguments.ToString(), false);

            // The third argument is false here but true in the other readers; this reader is later
            // used for ReadInnerXml.
            XmlReader reader = Tools.Xml.Reading.CreateXmlReader(serviceResult, true, false, true);
            reader.ReadToFollowing("ExportRet");
            // bool.Parse below throws when the ExportRet element or its success attribute is
            // missing.
            string success = reader.GetAttribute("success");

            if (bool.Parse(success))
            {
                result = true;

                // Add the xml header to the service result
                string header = @"<?xml version=""1.0"" encoding=""UTF-8""?>";

                // ReadInnerXml returns the children of ExportRet as text, without the ExportRet
                // element itself.
                string temp = reader.ReadInnerXml();
                // The text must match character for character: only that exact pair of namespace
                // declarations, in that order, is swapped; any other spacing or order is left as
                // it is.
                temp = temp.Replace("xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\" xmlns:n1=\"http://schemas.zallanex-electric.com/ML/configuration/1.0\"", "xmlns:n1=\"http://schemas.zallanex-electric.com/ML/configuration/1.0\" xmlns:xsi=\"http://www.w3.org/2001/XMLSchema-instance\"");
                try
                {
                    byte[] temp1 = System.Text.Encoding.UTF8.GetBytes(header + "\n" + temp);
                    // Passing IntPtr.Zero means the written byte count is not asked for.
                    stream.Write(temp1, temp1.Length, IntPtr.Zero);
                }
                catch (Exception)
                {
                    result = false;
                }
            }
            else
            {
                result = false;
            }

            return result;
        }

        /// <summary>
        /// Changes the current language of the device.
        /// </summary>
        /// <param name="languageId">The id of the language to change to.</param>
        /// <returns>True if the language was changed with success, false otherwise.</returns>
        public bool SetLanguage(int languageId)
        {
            bool bResult = false;
            StringBuilder arguments = new StringBuilder();
            XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, true, arguments);
            Tools.Xml.Writing.StartBuffer(writer, "SetCurrentLanguageArgs", null);
            // int.ToString uses the current culture; for an int that affects only the minus sign.
            writer.WriteAttributeString("languageId", languageId.ToString());
            Tools.Xml.Writing.CloseBuffer(writer);

            string serviceResult = this.ExecuteInternalService("SetCurrentLanguage", arguments.ToString(), false);

            if (!string.IsNullOrEmpty(serviceResult))
            {
                XmlReader reader = Tools.Xml.Reading.CreateXmlReader(serviceResult, true, true, true);
                // Throws if SetCurrentLanguageRet is missing, while an empty reply simply gives
                // false.
                Tools.Xml.Reading.ReadToMandatoryElement(reader, "SetCurrentLanguageRet");
                string success = reader.GetAttribute("accepted");
                bResult = bool.Parse(success);
            }

            return bResult;
        }

        /// <summary>
        /// Begins a comparaison between the Dtm and another Dtm.
        /// </summary>
        /// <param name="toCompareSystemTag">The id of the Dtm to compare to.</param>
        /// <returns>True if the initialisation succeeded, false otherwise.</returns>
        public bool InitCompare(string toCompareSystemTag)
        {
            bool initOk = false;
	        if (fdt != null)
	        {
	            IFdtTopology fdtTop = this.FdtTopology;
	            if (fdtTop != null)
	            {
	                // A null result gives false and leaves the fields from any earlier comparison
	                // in place.
	                this.dtmToCompare = fdtTop.GetDtmForSystemTag(toCompareSystemTag);
	                if (this.dtmToCompare != null)
	                {
	                    this.dtmToCompareSystemTag = toCompareSystemTag;
	                    initOk = true;
	                }
	            }
	        }
            return initOk;
        }

        /// <summary>
        /// Compares synchronously the FDT instance with the instance to compare.
        /// </summary>
        /// <returns>true if instance are the same, false otherwise.</returns>
        public bool Compare()
        {
            bool isEqual = false;

            if (this.dtmToCompare != null)
            {
                IComparableDtm comparabeDtm = this.dtmToCompare as IComparableDtm;

                if (comparabeDtm != null)
                {
                    string comparisonInstanceData = comparabeDtm.GetDataToCompare();
                    // The result must read "True" or "False"; anything else leaves isEqual false
                    // through TryParse.
                    string result = this.servicesProvider.ExecuteInternalService("CompareInstanceData", comparisonInstanceData);
                    // servicesProvider is not checked for null here, so a missing provider throws
                    // NullReferenceException.
                    bool.TryParse(result, out isEqual);
                }
            }

            return isEqual;
        }

        /// <summary>
        /// Releases a DTM instance that has been compared.
        /// </summary>
        /// <returns>True if everything went OK, false otherwise.</returns>
        public bool ReleaseCompare()
        {
            bool ok = false;

			if (this.dtmToCompare != null)
			{
                IFdtTopology fdtTop = this.FdtTopology;
                if (fdtTop != null)
                {
                    // ok is set before the release call, but if that call throws, the exception
                    // escapes and dtmToCompare stays set.
                    ok = true;
                    fdtTop.ReleaseDtmForSystemTag(this.dtmToCompareSystemTag);
					this.dtmToCompare = null;
                }
			}

            return ok;
        }

        public string GetLastModification()
        {
            // Only "True" or "False" (any case) gives a value; anything else counts as not
            // modified through TryParse.
            string result = this.servicesProvider.ExecuteInternalService("IsProcessDataModified", "");
            bool resultBool;
            bool.TryParse(result, out resultBool);
            StringBuilder writerResult = new StringBuilder();
            XmlWriter writer = Tools.Xml.Writing.CreateXmlWriter(true, true, writerResult);

            Tools.Xml.Writing.StartBuffer(writer, "CetControlModificationNotification", null);
            writer.WriteStartElement("Modificationtype");
            writer.WriteAttributeString("dtmId", this.systemTag);
            writer.WriteStartElement("IoVariableTagRename");
            writer.WriteAttributeString("value", "false");
            writer.WriteEndElement();
            writer.WriteStartElement("IoVariableLayoutChange");
            writer.WriteAttributeString("value", "false");
            writer.WriteEndElement();
            writer.WriteStartElement("ProcessImagesizeChange");
            // Only the size flag reflects the service reply; the other flags are fixed, with
            // InternalParameterChange always true.
            writer.WriteAttributeString("value", (resultBool ? "true" : "false"));
            writer.WriteEndElement();
            writer.WriteStartElement("ProcessImageLayoutChange");
            writer.WriteAttributeString("value", "false");
            writer.WriteEndElement();
            writer.WriteStartElement("ConfigurationParameterChange");
            writer.WriteAttributeString("value", "false");
            writer.WriteEndElement();
            writer.WriteStartElement("InternalParameterChange");
            writer.WriteAttributeString("value", "true");
            writer.WriteEndElement();
            writer.WriteEndElement();   // "Modificationtype"
            Tools.Xml.Writing.CloseBuffer(writer);
          
            return writerResult.ToString();
        }
    }
}
