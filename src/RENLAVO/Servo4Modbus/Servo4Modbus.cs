/*
 * Talks to a drive through a system device's protocols manager. It opens and closes Modbus serial
 * or TCP connections, reads and writes registers, reads diagnostics and identification, and copies
 * the results into parameter-manager attributes. InitializeFromDevice caches the system device,
 * its parameters manager, the connection-id attribute and an optional drive proxy. It runs inside
 * Connect, Disconnect, getConnectionId and setConnectionId, and must have run before any method
 * that uses those fields. Register reads and writes return early while the protocols manager is in
 * timeout, and report failures through IdentifyErrors, CheckLastErrorCode, ReadDiagnostics and
 * getErrortext. The same instance also downloads motion-sequence records, fills the fault history,
 * and matches product codes and versions against the drive and motor databases.
 */
using System;
using System.Collections.Generic;
using System.Reflection;
using System.Globalization;
using System.IO;
using System.Text;

using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

using Servo4Debug;
using Servo4Modbus;
using Servo4utils;
using Servo4utils.Services;

using RENLAVO.FM;
using RENLAVO.FM.Architecture;
using RENLAVO.ProtMgr.Architecture;
using RENLAVO.SysDev.Architecture;

using ParametersManager;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Architecture;
using Servo4CommonUtils;



namespace RENLAVO.Servo4Modbus
{
    /// <summary>
    /// One instance holds one cached system device and one connection id. Its error fields are
    /// overwritten by each protocol call, so GetLastModbusErrorCode and GetLastDiagnosticErrorCode
    /// only describe the most recent request made through this instance.
    /// </summary>
    public class Servo4Modbus
    {
        /// <summary>
        /// Filled once by InitializeFromDevice from the DriveProxy service when that service is
        /// registered. GetOneParameter asks it for a value before touching the bus, so a non-null
        /// proxy can answer reads without any communication.
        /// </summary>
        public DriveProxy driveProxy = null;
        /// <summary>
        /// Set by ReadDiagnostics from the hex code in the drive's diagnostic reply and reset to 0
        /// at the start of every ReadDiagnostics call. It stays 0 when diagnostics time out or
        /// fail.
        /// </summary>
        public ushort m_diagnosticErrorCode;
        /// <summary>
        /// Text looked up by getErrortext for m_diagnosticErrorCode. It is empty when no diagnostic
        /// reply was parsed or the error database has no entry for that code.
        /// </summary>
        protected string m_diagnosticErrorString;
        /// <summary>
        /// Parsed by CheckLastErrorCode from the protocols manager's last error code. Each read,
        /// write, diagnostics and identification call resets it to 0 before sending, so a stale
        /// code is not reported after a later success.
        /// </summary>
        protected byte m_modbusErrorCode;

        /// <summary>
        /// Prefix of the timing lines written at the end of DownloadMotionSequences and
        /// updateFaultHistory. The elapsed seconds follow it, so the lines can be filtered from the
        /// debug output.
        /// </summary>
        public const String PERFORMANCE_MEASURE_PREFIX = "MEASURING_PERFORMANCE:";		
        /// <summary>
        /// Compared, like m_MODBUS_TCP_ID, with GetWorkingPhysicalProtocol in Connect to choose how
        /// the connect arguments are laid out. Any other protocol id takes the fallback layout.
        /// </summary>
        public const string m_MODBUS_SL_ID = "59629a40-285f-11db-a98b-0800200c9a66";
        public const string m_MODBUS_TCP_ID = "59629a41-285f-11db-a98b-0800200c9a66";
        /// <summary>
        /// Timeout argument appended to every connect, disconnect, read, write, diagnostics and
        /// identification request sent through the protocols manager.
        /// </summary>
        public const int m_TIME_OUT = 12000;
        public const string m_VALUE_ATT = "Value";	
        /// <summary>
        /// Attribute that stores the connection id between calls. InitializeFromDevice reads it
        /// into m_connectionId on every call, so this attribute, not the field, is the lasting
        /// record of whether a connection is open.
        /// </summary>
        private const string ConnectionParameterPath = "MDL#ConnectionDatabase|CFG#Infos|PRM#ModbusConnection|ATB#ConnectionId";
        private const string DriveSerialNumberPath = "MDL#ConnectionDatabase|CFG#Infos|PRM#ModbusConnection|ATB#DriveSerialNumber";
        private const string VendorNamePath = "MDL#ConnectionDatabase|CFG#Infos|PRM#ModbusConnection|ATB#VendorName";		
		/// <summary>
		/// Equals 2. GetOneParameter passes it to READ_PARAMETER in the slot where
		/// ReadMultipleParameters passes its register count.
		/// </summary>
		private const uint m_ATOMIC_ELEMENT_SIZE = sizeof(Int16);

        /// <summary>
        /// Filled by UploadIdentification and read by the Get… identification accessors. A failed
        /// upload empties only the vendor name and product code; the other fields keep their last
        /// values.
        /// </summary>
        private readonly IdentificationObject m_identification = new IdentificationObject();
        private string m_connectionId = string.Empty;
        /// <summary>
        /// Taken from the system device on every InitializeFromDevice call. The error-text lookups
        /// and getErrorAdditionalInfoText use it, so they need initialization first.
        /// </summary>
        private ParametersManager.Architecture.IParametersManagerPort m_parametersManager = null;
        /// <summary>
        /// Resolved once from the first brick passed to InitializeFromDevice and never replaced
        /// afterwards. Later calls with a different brick still use this device's protocols manager
        /// for most requests.
        /// </summary>
        private SystemDeviceBrick m_systemDevice = null;
        /// <summary>
        /// Looked up once and then reused. When the lookup gives null, the next
        /// InitializeFromDevice call tries again.
        /// </summary>
        private ParametersManager.Valorizations.Attributes.IAttribute m_attConnectionId;


        /// <summary>
        /// Result of a drive database search. The DISPLAY_ fields come from the entry's
        /// Characteristics properties. DriveID holds the "ID_&lt;code&gt;_" prefix, and
        /// version4Topo holds the version as the matching search formats it.
        /// </summary>
        public struct drvCharacteristicsS
        {
            public string DISPLAY_PRODUCTCODE;
            public string DISPLAY_POWER;
            public string DISPLAY_U_MAINS;
            public string DISPLAY_IMAX;
            public string DISPLAY_INOM;
            public string DISPLAY_INTERFACE;
            public string DISPLAY_PROGNR;
            public string DISPLAY_VERSION ;

            public string DeviceModuleToLoad;
            public string BitmapPath;
            public string Drivename ;
            public string DriveID;
            public string version4Topo;

            /// <summary>
            /// A struct created with new has null strings, so the search overload that calls Clear
            /// first returns empty strings for missing attributes, while the overload that does not
            /// call Clear leaves them null.
            /// </summary>
            public void Clear() 
            {
                DISPLAY_PRODUCTCODE = string.Empty;
                DISPLAY_POWER = string.Empty ;
                DISPLAY_U_MAINS = string.Empty;
                DISPLAY_IMAX = string.Empty ;
                DISPLAY_INOM = string.Empty;
                DISPLAY_INTERFACE = string.Empty;
                DISPLAY_PROGNR = string.Empty;
                DISPLAY_VERSION = string.Empty; 

                BitmapPath = string.Empty;
                DeviceModuleToLoad = string.Empty;
                Drivename = string.Empty;
                DriveID = string.Empty;
                version4Topo = string.Empty;
            }
          
        };

        /// <summary>
        /// Result of searchMotorAndPickCharacteristics. The MOTACS_ fields are copied from the
        /// motor entry's Characteristics properties by matching their ids.
        /// </summary>
        public struct motorCharacteristicsS
        {
            public string Motorname;
            public string Motorreference;
            public string MOTACS_MOTTYPE;
            public string MOTACS_NMAXMOTOR;
            public string MOTACS_NNOM;
            public string MOTACS_IMAX;
            public string MOTACS_INOM;
            public string MOTACS_I0;
            public string MOTACS_TQNOM;
            public string MOTACS_UNOM;
            public string MOTACS_SENSTYPE;

            public string DeviceModuleToLoad;
            public string BitmapPath;
            public string motorID;

            /// <summary>
            /// Sets every field to the same empty string through one chained assignment, so none of
            /// them stays null after a search that finds nothing.
            /// </summary>
            public void Clear() 
            {
                Motorname = Motorreference = MOTACS_MOTTYPE = MOTACS_NMAXMOTOR = MOTACS_NNOM = MOTACS_IMAX = MOTACS_INOM = 
                MOTACS_I0 = MOTACS_TQNOM = MOTACS_UNOM = MOTACS_SENSTYPE = DeviceModuleToLoad = BitmapPath = motorID = String.Empty;
            }
        };

        /// <summary>
        /// The system device, parameters manager and connection attribute stay null here. They are
        /// filled only by InitializeFromDevice, so a new instance cannot send anything until that
        /// has run.
        /// </summary>
        public Servo4Modbus()
        {
            m_modbusErrorCode = 0;
            m_diagnosticErrorCode = 0;
            m_connectionId = string.Empty;
            m_attConnectionId = null;
            m_identification.Clear();
        }

        /// <summary>
        /// Trims the string, then cuts it at the first NUL, and writes the result back through ioS.
        /// Because trimming happens before the cut, spaces just before a NUL stay in place: " AB
        /// \0xy" becomes "AB ". Returns true only if something is left. Null or empty input is left
        /// unchanged and returns false.
        /// </summary>
        public static bool BeautifyString(ref string ioS) 
        {
            if( !string.IsNullOrEmpty(ioS))
            {
                ioS = ioS.Trim();
                if (ioS.Contains("\0")) 
                {
                    ioS = ioS.Remove(ioS.IndexOf("\0"));
                }                  
                if (ioS.Length > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true only when the last error code reported by the protocols manager parses as a
        /// byte. Otherwise m_modbusErrorCode is reset to 0. Callers treat true as "a Modbus
        /// exception code is available" and false as an internal or transport error.
        /// </summary>
        public bool CheckLastErrorCode(IProtocolsManagerPort protocolsManager)
        {
            string modbusErrorCode     = protocolsManager.GetLastErrorCode();
            string modbusErrorMessage  = protocolsManager.GetLastErrorDescription();
            // The cast requires the concrete ProtocolsManagerPort type; any other implementation
            // of the port throws InvalidCastException here.
            string internalErrorString = ((ProtocolsManagerPort)protocolsManager).GetLastError();
            // Only a decimal value from 0 to 255 succeeds. For example "2" gives true and code 2,
            // while an empty string or "300" gives false.
            bool ret = Byte.TryParse(modbusErrorCode, out m_modbusErrorCode);
            if ( ! ret ) {  m_modbusErrorCode = 0; }
            DebugOutput.WriteDebug("LastError : " + modbusErrorCode + " : " + modbusErrorMessage + " (" + internalErrorString + ")");
            return ret;
        }

        /// <summary>
        /// Returns the connection id, or an empty string on failure. If InitializeFromDevice
        /// already found a stored id, that id is returned and no new connection is opened.
        /// </summary>
        public String Connect(IDeviceBrick deviceBrick)
        {
            bool ret = InitializeFromDevice(deviceBrick, false);
            // InitializeFromDevice does not change m_connectionId when it fails, so the field's
            // previous value is returned and the attribute is not touched.
            if (!ret) {
                DebugOutput.WriteDebug("Connect : could not connect (initialization failed)");
                return m_connectionId; 
            }
            else if (m_connectionId != String.Empty)
            {
                DebugOutput.WriteDebug("Connect : already connected (connectionId =" + m_connectionId + ")");
                return m_connectionId;
            }
            if (deviceBrick != null)
            {
                if (deviceBrick.ProtocolsManager != null)
                {
                    // Clears the timeout flag before connecting. While it is set, every read and
                    // write in this class returns early.
                    deviceBrick.ProtocolsManager.SetTimeoutFlag(false);
                }
            }
            object[] connectionInfo, ret_connect;
            try
            {
                // At this point the id is empty, so when the connection info cannot be read, an
                // empty string is returned and the stored attribute is left as it was.
                connectionInfo = m_systemDevice.ProtocolsManager.GetUserConnectionInfoAsObjects();
            }
            catch (Exception e)
            {
                DebugOutput.WriteException(e);
                return m_connectionId;
            }
            string activeProtocol = m_systemDevice.ProtocolsManager.GetWorkingPhysicalProtocol();
            // The shape of the argument array depends on the active physical protocol. Serial
            // takes the port from the connection info. TCP takes IP, port and slave address. Any
            // other protocol gets a fixed first argument.
            if (activeProtocol == m_MODBUS_SL_ID)
            {
                // The serial layout passes only the first connection-info entry, plus the timeout.
                ret_connect = m_systemDevice.ProtocolsManager.Connect(new object[] { connectionInfo[0], m_TIME_OUT });        // COM-Port byte, Int16  TIME_OUT                                                                                                                                        
            }
            else if (activeProtocol == m_MODBUS_TCP_ID)
            {
                // The TCP layout needs at least three connection-info entries; fewer throw
                // IndexOutOfRangeException, which this method does not catch.
                ret_connect = m_systemDevice.ProtocolsManager.Connect(new object[] { connectionInfo[0], connectionInfo[1], connectionInfo[2], m_TIME_OUT });   // IP String, Port Int32, SlaveAdress Int16,Timeout Int16
            }                   
            else
            {
                ret_connect = m_systemDevice.ProtocolsManager.Connect(new object[] { (byte)0xF8, m_TIME_OUT }); // COM-Port byte, Int16  TIME_OUT
            }
            // Only a string in the first slot is taken as a connection id. Any other reply counts
            // as a failed connection.
            if (ret_connect != null && ret_connect.Length > 0 && ret_connect[0] is string)
            {
                // The reply string becomes the connection id. It is only written to the attribute
                // at the end of the method, after identification has been checked.
                m_connectionId = (string)ret_connect[0];

                // An empty string reply is logged as a failed connection, and the empty id is then
                // stored like any other failure.
                if (m_connectionId == string.Empty)
                {
                    CheckLastErrorCode(deviceBrick.ProtocolsManager);
                    DebugOutput.WriteDebug("Connect : could not connect (connectionId is empty)");
                }
                else
                {
                    DebugOutput.WriteDebug("Connect I : successfull on @" + connectionInfo[0].ToString() + ", connectionId is " + m_connectionId);

                    // Identification is read only while the stored connection id attribute is
                    // still empty. If the read fails, the new connection id is dropped, so a
                    // connection without identification is treated as failed.
                    if ((m_attConnectionId != null) && (m_attConnectionId.AsString() == string.Empty))
                    {
                        bool bUploadIdOK = UploadIdentification(deviceBrick, m_connectionId, activeProtocol);
                        if (bUploadIdOK)
                        {
                            // The vendor name and serial number from identification are copied
                            // into the connection database. A missing attribute is skipped without
                            // any message.
                            ParametersManager.Valorizations.Attributes.IAttribute attribute = m_parametersManager.GetAttribute(VendorNamePath);
                            if (attribute != null)
                                attribute.ChangeFromString(this, m_identification.m_vendorName);
                            attribute = m_parametersManager.GetAttribute(DriveSerialNumberPath);
                            if (attribute != null)
                                attribute.ChangeFromString(this, m_identification.m_serialNumber);
                        }
                        else
                        {
                            m_connectionId = string.Empty;
                            CheckLastErrorCode(deviceBrick.ProtocolsManager);
                        }
                    }
                }
            }
            else
            {
                // For example, a null reply, an empty array, or a reply whose first slot holds a
                // bool all end here.
                m_connectionId = string.Empty;
                CheckLastErrorCode(deviceBrick.ProtocolsManager);
                DebugOutput.WriteDebug("Connect : could not connect (connectionId is empty)");
            }
            // The result is stored into the connection attribute whether it succeeded or not, so a
            // failed connect leaves an empty id behind.
            setConnectionId(deviceBrick, m_connectionId);
            return m_connectionId;
        }

        /// <summary>
        /// Returns true when the connection id was cleared or was already empty. Returns false when
        /// initialization failed or the disconnect call threw.
        /// </summary>
        public bool Disconnect(IDeviceBrick deviceBrick)
        {
            // Initialization reloads m_connectionId from the attribute, so the id sent below is
            // the stored one, not only what this instance connected.
            bool bInitialized = InitializeFromDevice(deviceBrick, true);

            if (bInitialized)
            {
                if (m_connectionId != string.Empty)
                {
                    try
                    {
                        // The stored id is sent together with the timeout. Exceptions from the
                        // protocols manager are caught below and turn into a false result.
                        object[] ret_disconnect = m_systemDevice.ProtocolsManager.Disconnect(new object[] { m_connectionId, m_TIME_OUT });

                        // The id is cleared, and true returned, only when the disconnect reply
                        // carries a non-empty string. Any other reply falls through and returns
                        // false.
                        if (ret_disconnect != null && ret_disconnect.Length > 0 && ret_disconnect[0] is string)
                        {
                            string connectionId = (string)ret_disconnect[0];
                            if (connectionId != string.Empty)
                            {
                                // The system device is passed as the brick. The cached
                                // m_systemDevice is already set, so initialization succeeds, and
                                // the attribute and field are cleared together.
                                setConnectionId(m_systemDevice, string.Empty);
                                DebugOutput.WriteDebug("Disconnect : succesfull (connectionId empty)");
                                return true;
                            }
                        }
                        // Here the reply was missing or held an empty string. The field and the
                        // attribute still hold the old id, and the method goes on to return false.
                        DebugOutput.WriteDebug("Disconnect : Cleared connectionId (" + m_connectionId + ")");
                    }                
                    catch (Exception)
                    {                        
                        DebugOutput.WriteError("Disconnect : failed :");
                       DebugOutput.WriteDebug(String.Format(CultureInfo.InvariantCulture, "ProtocolsManager.Disconnect({0},{1}) threw Exception", m_connectionId, m_TIME_OUT));
                        return false;
                    }
                }
                else {
                    DebugOutput.WriteDebug("Disconnect : Already disconnected (connectionId empty)");
                    return true;
                }
            }
            // Reached when initialization failed or when the disconnect reply was not accepted.
            DebugOutput.WriteError("Disconnect : failed"); 
            DebugOutput.WriteDebug("Disconnect : connectionId has not been cleared");
            return false;  // connectionId has not been cleared
        }

        /// <summary>
        /// Writes the configured motion-sequence records to the drive. It uses either one UMAS file
        /// transfer per 16 records or register writes per record, and advances currentCount by 12
        /// for each record. Returns true even when nothing could be sent, for example when there is
        /// no connection id.
        /// </summary>
        public bool DownloadMotionSequences(IDeviceBrick deviceBrick, ref long currentCount, long totalCount,
                                            IProgressNotifier progressNotifier, bool silent, bool checkModifiedFlag)
        {
            // Start time for the performance line written just before returning.
            DateTime startZeit = System.DateTime.Now;
            IParametersManagerPort parameterManager = deviceBrick.ParametersManager;
            IAttribute attributeAvailableCount = parameterManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_DATSET_SELENTRY|ATB#Value");
            // Holds the number of record slots in the device. It is uploaded below and converted
            // to totalDataSetsCountInDevice, which stays 0 if the upload or the conversion throws.
            IAttribute attributeCount = parameterManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_DATSET_AVAILCNT|ATB#Value");
            // May be null. It is only used for a full download, that is, when checkModifiedFlag is
            // false.
            IParameter parameterUserReset = parameterManager.GetElement("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PARAM_PARUSERRESET") as IParameter;
            bool bUserReset = false;

            // Progress steps counted for each record; a UMAS file counts 12 × 16 = 192 steps.
            const UInt16 batchCount = 12;
            // UMAS is the default. It is switched off below by the drive state or by a low share
            // of used records.
            bool useUMAS = true;

            if (!silent)
            {
                // progressNotifier is only used when silent is false, so it may be null only for
                // silent calls.
                progressNotifier.NotifyProgress("Downloading MSM", totalCount, currentCount);
            }

            // An empty id skips every transfer. The ModifiedSave flags are still cleared below,
            // and the method still returns true.
            string connectionId = getConnectionId(deviceBrick);
            if (!String.IsNullOrEmpty(connectionId))
            {
                //Get number of available DataSets in Device
                UInt32 totalDataSetsCountInDevice = 0;
                try
                {
                    // If the upload fails, the attribute keeps its previous value, and that value
                    // is taken as the device count.
                    UploadOneParameter(deviceBrick, connectionId, attributeCount.Parent as IParameter);
                    totalDataSetsCountInDevice = Convert.ToUInt32(attributeCount.AsObject());
                }
                catch (Exception e)
                {
                    DebugOutput.WriteException(e);
                }

                // Counts every record in the configuration, whatever its DataSetNumber.
                UInt32 countDataSetsInConfig = GetTotalNumberOfDataSetsInConfig(parameterManager);
                DebugOutput.WriteDebug(string.Format(CultureInfo.InvariantCulture, "DownloadMotionSequences: Number of records: [In device = {0}][In config = {1}]", totalDataSetsCountInDevice, countDataSetsInConfig));

                //check if the config holds more Datasets than the Device -> Info
                if (countDataSetsInConfig > totalDataSetsCountInDevice)
                {
                    // Collects the used records that the device has no room for. For example, a
                    // device with 32 slots and a configuration with 64 records checks numbers 32
                    // to 63 and lists those with a non-zero data type.
                    Dictionary<uint, IConfiguration> notSavedDataSetRecords = getUsedDataSetRecords(parameterManager, totalDataSetsCountInDevice, countDataSetsInConfig - 1);
                    if (notSavedDataSetRecords.Count > 0)
                    {
                        string title = global::Servo4Modbus.Properties.Resources.DownloadMotionSequences_AvailableCountMismatchMessage_Title_Text;
                        // Warning box with an OK button only. The download continues after it is
                        // shown, and the listed records are skipped later by the record-number
                        // check.
                        MsgConf msgConf = new MsgConf(MsgIco.Warning, MsgStyle.Horizontal, MsgBt.Ok, title);
                        List<string> textLines = new List<string>() { global::Servo4Modbus.Properties.Resources.DownloadMotionSequences_AvailableCountMismatchMessage_Line1_Text,
                                                                      string.Empty,
                                                                      string.Format(CultureInfo.CurrentUICulture , global::Servo4Modbus.Properties.Resources.DownloadMotionSequences_AvailableCountMismatchMessage_Line2_Text, countDataSetsInConfig, totalDataSetsCountInDevice),
                                                                      string.Empty,
                                                                      global::Servo4Modbus.Properties.Resources.DownloadMotionSequences_AvailableCountMismatchMessage_Line3_Text};
                        StringBuilder sb = new StringBuilder();
                        foreach (var item in notSavedDataSetRecords)
                        {
                            sb.Append(item.Key);
                            sb.Append(", ");
                        }
                        // Drops the trailing ", ". This is safe because the dictionary is known to
                        // be non-empty here.
                        sb.Remove(sb.Length - 2, 2);
                        textLines.Add(sb.ToString());

                        m_systemDevice.FunctionManager.DisplayMessageDialogBox(msgConf, textLines);
                    }
                }

                //---------------------------Check if UMAS File Transfer is possible----------------
                IAttribute attributeStatusWord = deviceBrick.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_DCOM_STATUSWORD|ATB#Value");
                // The first slot of UploadOneParameter's reply is its success flag, so a failed or
                // skipped upload leaves UMAS allowed.
                object[] responceStatusWord = UploadOneParameter(deviceBrick, connectionId, attributeStatusWord.Parent as IParameter);
                bool successfullStatusWordDownload = responceStatusWord.CheckArgumentAs<bool> (false, 0);
  
                //Check Drive State
                if (successfullStatusWordDownload) 
                {
                    DriveStates driveState = DriveUtils.GetDriveComState(attributeStatusWord.AsObject());
                    string driveStateName = Enum.GetName(typeof(DriveStates), driveState);
                    // UMAS file transfer is ruled out while the drive is switched on, operation
                    // enabled or in quick stop. If the status word cannot be read, UMAS stays
                    // allowed.
                    if (driveState == DriveStates.SwitchedOn ||
                        driveState == DriveStates.OperationEnabled ||
                        driveState == DriveStates.QuickStopActive)
                    {
                        DebugOutput.WriteDebug(String.Format(CultureInfo.InvariantCulture, "DownloadMotionSequences: UMAS Download is not possible as the drive is in state \"{0}\".", driveStateName));
                        useUMAS = false;
                    }
                    else
                    {
                        DebugOutput.WriteDebug(String.Format(CultureInfo.InvariantCulture, "DownloadMotionSequences: UMAS Download is possible as the drive is in state \"{0}\".", driveStateName));
                    }
                }
                else
                {
                    DebugOutput.WriteDebug("DownloadMotionSequences: DCOM.STATUSWORD could not be uploaded-> use UMAS to transfer data.");
                }

                Dictionary<uint, IConfiguration> allUsedDataSetRecords = getUsedDataSetRecords(parameterManager, 0, totalDataSetsCountInDevice - 1);
                // Ratio of used records to all device records. For example, 10 used of 32 gives
                // 31.25 %, which is below 40, so records are written one by one instead of through
                // UMAS.
                double usedDataSetRecordsInPercent = ((double)allUsedDataSetRecords.Count / (double)totalDataSetsCountInDevice) * 100;
                if (usedDataSetRecordsInPercent < 40)
                {
                    DebugOutput.WriteDebug(String.Format(CultureInfo.InvariantCulture, "DownloadMotionSequences: only {0:N2}% of the datasets are configured -> do not use UMAS transfer", usedDataSetRecordsInPercent));
                    useUMAS = false;
                }
                else
                {
                    DebugOutput.WriteDebug(String.Format(CultureInfo.InvariantCulture, "DownloadMotionSequences: {0:N2}% of the datasets are configured -> UMAS is faster, if possible", usedDataSetRecordsInPercent));
                }
                DebugOutput.WriteDebug("DownloadMotionSequences: useUMAS-Flag=" + useUMAS);
                //---------------------------Check if UMAS File Transfer is possible End----------------

                if (!useUMAS)
                {
                    // Register-by-register path. Records are visited in configuration order, not
                    // in record-number order.
                    ParametersManager.Valorizations.Configurations.IConfiguration dataSetConfiguration =
                            parameterManager.GetElement("MDL#DeviceParameters|CFG#DataSets") as IConfiguration;
                    if (dataSetConfiguration != null)
                    {
                        DebugOutput.WriteDebug(String.Format(CultureInfo.InvariantCulture, "DataSets in Device: {0}", totalDataSetsCountInDevice));
                        DebugOutput.WriteDebug(String.Format(CultureInfo.InvariantCulture, "DataSets in Config: {0}", dataSetConfiguration.GetSubConfigurations().Count));

                        // A parameter user reset (value 2) is sent only for a full download. When
                        // it succeeds, records with data type 0 are skipped below and their steps
                        // are still counted.
                        if (!checkModifiedFlag && parameterUserReset != null)                                       
                        {
                            bUserReset = DownloadOneParameter(deviceBrick, connectionId, parameterUserReset, 2);
                        }

                        foreach (IConfiguration dataSetRecord in dataSetConfiguration.GetSubConfigurations())
                        {
                            // Records without a DataSetNumber attribute, or numbered beyond the
                            // device count, are skipped without advancing currentCount.
                            Int16Attribute attributeRecordId = dataSetRecord.GetAttribute("DataSetNumber") as Int16Attribute;
                            // Records numbered at or above the device's count are never sent.
                            if ( (attributeRecordId != null) && (attributeRecordId.Value < totalDataSetsCountInDevice) )
                            {
                                // check if MSM record has to be downloaded (valid only for motion sequence mode)
                                if (checkModifiedFlag)
                                {
                                    // With checkModifiedFlag, only records whose ModifiedSave
                                    // property is true, or that have no such property, are sent.
                                    // Unmodified records do not advance currentCount.
                                    IAttribute attributeSave = attributeRecordId.GetProperty("ModifiedSave");
                                    if ((attributeSave != null) && (!attributeSave.AsBoolean()))
                                    {
                                        // motion sequence mode dataset has not been modified -> skip MSM record
                                        continue;
                                    }
                                }
                                else
                                {
                                // The data-type check is made only when the user reset succeeded,
                                // so after a failed reset, records of type None are still written.
                                IParameter dataTypeParam = dataSetRecord.GetParameter("ID_DATSET_DATATYPE");
                                if(dataTypeParam != null)
                                {
                                    if(bUserReset)
                                    {
                                    ConvertionResult resultTypeOfRecord = Converters.GetInt64ValueInvariant(dataTypeParam.GetAttribute(Servo4Modbus.m_VALUE_ATT).AsObject());
                                    if (resultTypeOfRecord.Success && resultTypeOfRecord.Value == 0)
                                    {
                                        currentCount = currentCount + batchCount;
                                        DebugOutput.WriteDebug(String.Format(CultureInfo.InvariantCulture, "Downloading MSM-Record {0} skipped because Datatype is None", attributeRecordId.Value + 1));
                                        continue;
                                    }
                                }
                                }
                                }


                                // The result of the record write is not checked; progress advances
                                // by 12 whether it worked or not.
                                DownloadMotionSequenceSingleRecord(deviceBrick, connectionId, attributeRecordId.Value);
                                currentCount = currentCount + batchCount;

                                if (!silent)
                                {
                                    progressNotifier.NotifyProgress("Downloading MSM", totalCount, currentCount);                                    
                                }
                            }
                        }
                    }
                }
                else
                { 
                    // The map holds one 16-record file per complete group; an incomplete trailing
                    // group is left out.
                    Dictionary<byte[], byte[]> umasFilesMap = getMsmUmasFilesToDownbload(parameterManager, totalDataSetsCountInDevice);
                    // The configuration lock is set to 2 before the file transfer and to 3 after
                    // it. Files are sent between these two writes, and each file advances progress
                    // by 12 × 16 steps.
                    DownloadOneParameter(deviceBrick, connectionId, "286", 2, "MAND_CONFIGLOCK");
                    // The returns of both lock writes are not checked, so the files are sent even
                    // if setting the lock to 2 failed.
                    foreach (KeyValuePair<byte[], byte[]> umasFilePair in umasFilesMap)
                    {
                        object[] umasParameters = new object[] {umasFilePair.Key[0], 
                                                                umasFilePair.Key[1], 
                                                                umasFilePair.Key[2], 
                                                                umasFilePair.Key[3], 
                                                                (ushort)0xF2,
                                                                umasFilePair.Value};
                        // Each call sends the four key bytes, a fixed 0xF2 word and the file bytes
                        // to the "System" device's UmasDownloadBegin service. Its reply is not
                        // checked.
                        ServoUtils.GetDevice(deviceBrick.Kernel, "System").ExecuteSynchronousDeviceService("UmasDownloadBegin", umasParameters);

                        currentCount = currentCount + batchCount * 16;

                        if (!silent)
                        {
                            progressNotifier.NotifyProgress("Downloading MSM", totalCount, currentCount);
                        }
                    }
                    DownloadOneParameter(deviceBrick, connectionId, "286", 3, "MAND_CONFIGLOCK");
                }
            }

            // Clears every ModifiedSave flag after the download, including records that were
            // skipped or failed.
            MotionSequenceModeChangeModifiedFlag(parameterManager, false);

            // Elapsed time is measured from startZeit and includes any dialog shown above, since
            // that call waits for the user.
            DebugOutput.WriteDebug(Servo4Modbus.PERFORMANCE_MEASURE_PREFIX + " Download MSM-Data : " + (DateTime.Now - startZeit).TotalSeconds);
            // The result does not reflect transfer errors; callers must inspect the device or the
            // log to see failures.
            return true;
        }

        /// <summary>
        /// Sets the ModifiedSave property on every record parameter's Value and on each record's
        /// DataSetNumber to the given flag.
        /// </summary>
        public static void MotionSequenceModeChangeModifiedFlag(IParametersManagerPort devicePm, bool modifiedFlag)
        {
            ParametersManager.Valorizations.Configurations.IConfiguration dataSetConfiguration = devicePm.GetElement("MDL#DeviceParameters|CFG#DataSets") as IConfiguration;
            if (dataSetConfiguration != null)
            {
                foreach (IConfiguration dataSetRecord in dataSetConfiguration.GetSubConfigurations())
                {
                    foreach (IParameter parameter in dataSetRecord.GetParameters())
                    {
                        ParametersManager.Valorizations.Attributes.IAttribute attributeModifiedSave =
                            parameter.GetChild("ATB#Value|PPT#ModifiedSave") as ParametersManager.Valorizations.Attributes.IAttribute;
                        if (attributeModifiedSave != null)
                        {
                            // A null source is passed to ChangeFrom, unlike most writes in this
                            // class, which pass this.
                            attributeModifiedSave.ChangeFrom(null, modifiedFlag);
                        }
                    }

                    Int16Attribute attributeRecordId = dataSetRecord.GetAttribute("DataSetNumber") as Int16Attribute;
                    if (attributeRecordId != null)
                    {
                        // No null check is made on the property, so every DataSetNumber attribute
                        // must carry a ModifiedSave property or this line throws.
                        attributeRecordId.GetProperty("ModifiedSave").ChangeFrom(null, modifiedFlag);
                    }
                }
            }
        }

        /// <summary>
        /// Writes one record as runs of consecutive 32-bit registers. The first run starts at 11552
        /// with the words "0" and the record number. Each parameter whose address is exactly 2
        /// above the previous one is appended as a high word and a low word. Any gap starts a new
        /// run.
        /// </summary>
        public void DownloadMotionSequenceSingleRecord(IDeviceBrick deviceBrick, string connectionId, Int16 recordNumber)
        {
            Dictionary<string, List<string>> writeBlocksStartAddressToValues = new Dictionary<string, List<string>>();

            // The record number is padded to two digits, so record 5 looks up the group
            // "MSMDataSources.DataSet05".
            string recordGroupName = String.Format(CultureInfo.InvariantCulture, "MDL#DeviceParameters|GRP#MSMDataSources|GRP#MSMDataSources.DataSets|" +
                                                                    "GRP#MSMDataSources.AllRecords|GRP#MSMDataSources.DataSet{0:D2}", recordNumber);
            IGroup recordGroup = deviceBrick.ParametersManager.GetElement(recordGroupName) as IGroup;
            if (recordGroup == null)
            {
                DebugOutput.WriteDebug(String.Format(CultureInfo.InvariantCulture,
                    "DownloadMotionSequenceSingleRecord: record group is null for recordnumber {0} -> return!", recordNumber));
                return;
            }

            //hex-address 0x2d20 entspricht dez 11552

            long currentRegisterAdr = 11552;
            // Starting equal to the run start means a first parameter at 11554 continues the
            // header run that holds "0" and the record number.
            long lastWriteMbAddress = currentRegisterAdr;
            // Example: a record with parameters at 11554 and 11556 followed by one at 11600 gives
            // two writes. The first goes to 11552 with 6 words; the second goes to 11600 with 2
            // words. A value of 0x00012345 is split into "1" and "9029".
            List<string> currentBlockList = new List<string> { "0", recordNumber.ToString(CultureInfo.InvariantCulture) };

            foreach (IParameter parameterElement in recordGroup.GetParameters())
            {
                ConvertionResult modbusAddressResult = Converters.GetInt64ValueInvariant(parameterElement.GetAttribute("mbAddress").AsObject());
                ConvertionResult parameterValueResult = Converters.GetInt64ValueInvariant(parameterElement.GetAttribute(Servo4Modbus.m_VALUE_ATT).AsObject());

                // Parameters whose address or value does not convert are skipped. The address
                // comparison still uses the last successful address.
                if (modbusAddressResult.Success && parameterValueResult.Success)
                {                   
                    // Only a step of exactly 2 continues a run. The same address, a smaller
                    // address or a larger gap starts a new one.
                    if (modbusAddressResult.Value - lastWriteMbAddress == 2)
                    {
                        currentBlockList.Add(((parameterValueResult.Value >> 16) & 0xFFFF).ToString());
                        currentBlockList.Add((parameterValueResult.Value & 0xFFFF).ToString());
                    }
                    else
                    {
                        // Start addresses are dictionary keys, so two runs with the same start
                        // address would throw here.
                        writeBlocksStartAddressToValues.Add(currentRegisterAdr.ToString(), currentBlockList);
                        // The new run starts at this parameter's own address, and its list holds
                        // only this parameter's two words.
                        currentRegisterAdr = modbusAddressResult.Value;
                        currentBlockList = new List<string>();
                        currentBlockList.Add(((parameterValueResult.Value >> 16) & 0xFFFF).ToString());
                        currentBlockList.Add((parameterValueResult.Value & 0xFFFF).ToString());
                    }
                    lastWriteMbAddress = modbusAddressResult.Value;
                }
            }
            // The final run is always added, so a record with no convertible parameters still
            // writes the two header words at 11552.
            writeBlocksStartAddressToValues.Add(currentRegisterAdr.ToString(CultureInfo.InvariantCulture), currentBlockList);

            foreach (var item in writeBlocksStartAddressToValues)
            {
                DebugOutput.WriteDebug(String.Format(CultureInfo.InvariantCulture, 
                    "Downloading MSM-Record {0} partialy {1} parameters from startaddress {2}" , recordNumber , item.Value.Count , item.Key));
                // The runs go out as separate register writes, and their replies are not checked.
                WriteMultipleParameters(deviceBrick, connectionId, item.Key, item.Value);  
            }            
        }

        /// <summary>
        /// Builds one UMAS file for every 16 records. The record and parameter layout is taken from
        /// DataSet00, so every record group must list its parameters in the same order and number.
        /// </summary>
        private Dictionary<byte[], byte[]> getMsmUmasFilesToDownbload(IParametersManagerPort devicePM,UInt32 totalNumberOfDataSetsInDevice) 
        {
            // Also used in the file-size formula and in the boundary checks on record % 16.
            const UInt16 recordsPerFile = 16;
            Dictionary<byte[], byte[]> filesMap = new Dictionary<byte[], byte[]>();

            //Get header definition as byte array
            IGroup recordGroup = devicePM.GetElement("MDL#DeviceParameters|GRP#MSMDataSources|GRP#MSMDataSources.DataSets|" +
                                                     "GRP#MSMDataSources.AllRecords") as IGroup;
            if (recordGroup == null)
            {
                return filesMap;
            }

            IGroup firstRecordGroup = recordGroup.GetSubgroup("MSMDataSources.DataSet00");
            if (firstRecordGroup == null)
            {
                return filesMap;
            }

            // Every file uses this count, so its header says each record has as many values as
            // DataSet00 has parameters.
            UInt16 paramCountInRecord = (UInt16)firstRecordGroup.GetParameters().Count;

            //DSD
            byte[] headerDefinitionDsd = new byte[paramCountInRecord * 4 + 4];
            headerDefinitionDsd[0] = 0x2D;
            headerDefinitionDsd[1] = 0x20;
            headerDefinitionDsd[2] = 0x00;
            headerDefinitionDsd[3] = 0x03;
            int countHeaderDSDBytes = 4;

            DebugOutput.WriteDebug("getMsmUmasFilesToDownbload: Creating Dataset definition...");
            foreach (IParameter parameter in firstRecordGroup.GetParameters())
            {
                byte[] mbAddress = parameter.GetAttribute("mbAddress").AsBytes();
                if (BitConverter.IsLittleEndian)
                    Array.Reverse(mbAddress);
                Array.Copy(mbAddress, 0, headerDefinitionDsd, countHeaderDSDBytes, 2);
                headerDefinitionDsd[countHeaderDSDBytes + 2] = 0x00;

                // Bit 0 of the flags byte marks an unsigned value; the width bits are ORed in
                // below. For example, an unsigned 16-bit parameter gives 0x03 and a signed 8-bit
                // one gives 0x04.
                if (!parameter.GetAttribute(Servo4Modbus.m_VALUE_ATT).IsAttributeSigned())
                {
                    headerDefinitionDsd[countHeaderDSDBytes + 3] = 0x01;
                }

                byte typeBytes = 0;
                switch (parameter.GetAttribute(Servo4Modbus.m_VALUE_ATT).GetBitnessOfAttribute())
                {
                    // Bit widths other than 8, 16 and 32 add no type bits.
                    case 16: typeBytes = 0x02; break;//I16 0x30000202  I16 is only possible for UINT16 or SINT16
                    case 8: typeBytes = 0x04; break; //I8 0x30000004    I8 is only possible for UINT8 or SINT8 or BITFIELD8 or ENUM8
                    case 32: typeBytes = 0x00; break;//I32=0x30000000
                    default: break;
                }

                headerDefinitionDsd[countHeaderDSDBytes + 3] |= typeBytes;
                DebugOutput.WriteDebug(String.Format(CultureInfo.InvariantCulture, "getMsmUmasFilesToDownbload: --- {0,16} : 0x{1:X2}{2:X2}{3:X2}{4:X2}",
                    parameter.Id, headerDefinitionDsd[countHeaderDSDBytes], headerDefinitionDsd[countHeaderDSDBytes + 1],
                    headerDefinitionDsd[countHeaderDSDBytes + 2], headerDefinitionDsd[countHeaderDSDBytes + 3]));

                countHeaderDSDBytes += 4;
            }
            // Byte layout is: record count (2 bytes), parameter count (2 bytes), the definition
            // block, then for each record a 4-byte record number followed by 4 bytes per
            // parameter, all big-endian. Example: 10 parameters give a 44-byte definition and a
            // file of 4 + 44 + 16 × 11 × 4 = 752 bytes.
            byte[] currentRecordDataByte = new byte[1];
            // Write position inside the current file buffer; it is reset to just past the header
            // whenever a new buffer is started.
            int currentofs = 0;
            foreach (IGroup oneRecordGroup in recordGroup.GetSubgroups())
            {
                // The record number is parsed from the group id suffix, so
                // "MSMDataSources.DataSet17" gives 17. A non-numeric suffix throws.
                UInt32 currentRecordNumber = Convert.ToUInt32(oneRecordGroup.Id.Replace("MSMDataSources.DataSet", string.Empty));
                // A record number that is a multiple of 16 starts a fresh buffer. Records before
                // the first such number are written into a 1-byte placeholder buffer.
                if (currentRecordNumber % recordsPerFile == 0)
                {
                    int sizeFile = 4 + countHeaderDSDBytes + recordsPerFile * (paramCountInRecord + 1) * 4;
                    currentRecordDataByte = new byte[sizeFile];
                    DebugOutput.WriteDebug(string.Format(CultureInfo.InvariantCulture, "getMsmUmasFilesToDownbload: creating new MSM File for RecordNumber [{0}]" , currentRecordNumber));
                    //Declare new file bytes
                    currentRecordDataByte[0] = (byte)((recordsPerFile >> 8) & 0xFF);
                    currentRecordDataByte[1] = (byte)((recordsPerFile >> 0) & 0xFF);
                    currentRecordDataByte[2] = (byte)((paramCountInRecord >> 8) & 0xFF);
                    currentRecordDataByte[3] = (byte)((paramCountInRecord >> 0) & 0xFF);
                    Array.Copy(headerDefinitionDsd, 0, currentRecordDataByte, 4, headerDefinitionDsd.Length);
                    currentofs = 4 + countHeaderDSDBytes;
                }

                //Dataset Number
                    byte[] currentRecordNumberBytes = BitConverter.GetBytes(currentRecordNumber);
                if (BitConverter.IsLittleEndian)
                            Array.Reverse(currentRecordNumberBytes);
                    Array.Copy(currentRecordNumberBytes, 0, currentRecordDataByte, currentofs, 4);
                    currentofs += 4;


                foreach (IParameter parameter in oneRecordGroup.GetParameters())
                {
                    // Values are written in the order the record group lists its parameters. Their
                    // positions are checked against neither the definition nor DataSet00.
                    UInt32 valueToWrite = 0;
                    ConvertionResult result = Converters.GetInt64ValueInvariant(parameter.GetAttribute(Servo4Modbus.m_VALUE_ATT).AsObject());
                    if (result.Success)
                    {
                        // Values that do not convert are written as 0. Negative values keep their
                        // low 32 bits.
                        valueToWrite = (UInt32)result.Value;
                    }

                        byte[] valueBytes = BitConverter.GetBytes(valueToWrite);
                    if (BitConverter.IsLittleEndian)
                            Array.Reverse(valueBytes);
                        Array.Copy(valueBytes, 0, currentRecordDataByte, currentofs, 4);
                        currentofs += 4;
                }

                // A file is stored only when record 15 of its group (record % 16 == 15) has been
                // written. A trailing group with fewer than 16 records is therefore never added.
                if ((currentRecordNumber % recordsPerFile) == (recordsPerFile - 1))
                {
                    //Add file to map
                    byte fileNumber = (byte)((20 + (currentRecordNumber / recordsPerFile)) & 0xFF);
                    byte[] fileNumberKeyBytes = new byte[] { 0x64, fileNumber, 0, 0 };

                    // Byte array keys compare by reference, so each new key array is a separate
                    // entry.
                    filesMap.Add(fileNumberKeyBytes, currentRecordDataByte);

                    string fileNumberKey = string.Format(CultureInfo.InvariantCulture, "{0}.{1}.{2}.{3}", fileNumberKeyBytes[0],
                                                         fileNumberKeyBytes[1], fileNumberKeyBytes[2],
                                                         fileNumberKeyBytes[3]);
                    DebugOutput.WriteDebug(String.Format(CultureInfo.InvariantCulture, "getMsmUmasFilesToDownbload: adding MSM File [{0}] to the list. Size: {1}bytes", fileNumberKey,currentRecordDataByte.Length));

                    // The generated file is also written to disk whenever that folder exists.
                    if (Directory.Exists(@"C:\temp\UMAS\"))
                    {
                        FileStream msmFileStream = new FileStream(@"C:\temp\UMAS\" + "generatedMSMFile-" + fileNumberKey + ".bin", FileMode.Create);
                        msmFileStream.Write(currentRecordDataByte, 0, currentRecordDataByte.Length);
                        msmFileStream.Close();
                    }
                }
            }

            return filesMap;
        }

        /// <summary>
        /// Returns the records whose DataSetNumber lies within [startIndex, endIndex], inclusive,
        /// and whose data type converts to a non-zero value. The results are keyed by record
        /// number; a duplicate record number would throw.
        /// </summary>
        private static Dictionary<UInt32, IConfiguration> getUsedDataSetRecords(IParametersManagerPort devicePM,UInt32 startIndex, UInt32 endIndex)
        {
             Dictionary<UInt32, IConfiguration> results = new Dictionary<UInt32, IConfiguration>();
            IConfiguration dataSetConfiguration = devicePM.GetElement("MDL#DeviceParameters|CFG#DataSets") as IConfiguration;
            if(dataSetConfiguration != null)
            {
                foreach (IConfiguration dataSetRecord in dataSetConfiguration.GetSubConfigurations())
                {
                    Int16Attribute attributeRecordId = dataSetRecord.GetAttribute("DataSetNumber") as Int16Attribute;
                    if (attributeRecordId != null)
                    {
                        Int16 recordId = attributeRecordId.Value;
                        // The Int16 id is widened for the comparison, so a negative record number
                        // never falls in range.
                        if(recordId >= startIndex && recordId <= endIndex)
                        {
                            IParameter dataTypeParam = dataSetRecord.GetParameter("ID_DATSET_DATATYPE");
                            if(dataTypeParam != null)
                            {
                                ConvertionResult resultTypeOfRecord = Converters.GetInt64ValueInvariant(dataTypeParam.GetAttribute(Servo4Modbus.m_VALUE_ATT).AsObject());
                                if(resultTypeOfRecord.Success && resultTypeOfRecord.Value != 0)
                                {
                                    // Only records with a readable, non-zero data type are
                                    // counted; a missing type parameter or a failed conversion
                                    // leaves the record out.
                                    results.Add((UInt32)recordId, dataSetRecord);  
                                }
                            }  
                        }
                    }          
                }
            }
            return results;             
        }

        /// <summary>
        /// mbAdress is parsed as a decimal UInt16. The value is sent as two 16-bit words: bits
        /// 16–31 first, then bits 0–15. Any higher bits of the Int64 are dropped.
        /// </summary>
        public bool DownloadOneParameter(IDeviceBrick deviceBrick, string connectionId, string mbAdress, Int64 value, string paramId)
        {
            bool ret = false;

            string addressConcat = mbAdress;
            // The address is parsed as decimal; text that is not a number, or is above 65535,
            // throws FormatException or OverflowException, which is not caught.
            UInt16 mbAdressHexToUint = UInt16.Parse(addressConcat);
            string idxsid;
            // The converted index/subindex text is only used in the log lines.
            ServoUtils.ModbusToIdxSid(mbAdressHexToUint, out idxsid);

            object[] connectionInfo;
            try
            {
                connectionInfo = deviceBrick.ProtocolsManager.GetUserConnectionInfoAsObjects();
            }
            catch (Exception e)
            {
                DebugOutput.WriteException(e);
                return false;
            }
            // Turns an id such as "ID_P4_01" into "P4.01" for the log lines.
            string paramIDString = paramId.Replace("ID_", string.Empty).Replace("_", ".");
            string callDescription = string.Format(CultureInfo.InvariantCulture, "Device={0}({1}/{2}), @=0x{3:X4}({4}) #=0x{5:X8}({6}), conId={7})", 
                connectionInfo[0], idxsid, paramIDString, mbAdressHexToUint, mbAdressHexToUint, value, value, connectionId);
            DebugOutput.WriteDebug("DownloadOneParameter start(" + callDescription + ")");

            // For value 0x00012345, highBits is 0x0001 and lowBits is 0x2345; for -1, both are
            // 0xFFFF.
            UInt16 highBits = (UInt16)((value & 0xFFFF0000) >> 16);
            UInt16 lowBits = (UInt16)(value & 0xFFFF);

            List<string> valueToWrite = new List<string>();
            valueToWrite.Add(highBits.ToString(CultureInfo.InvariantCulture));
            valueToWrite.Add(lowBits.ToString(CultureInfo.InvariantCulture));

            m_modbusErrorCode = 0;
            // While the protocols manager is in timeout, nothing is sent and the method returns
            // false.
            if (deviceBrick.ProtocolsManager.IsInTimeout())
            {
                DebugOutput.WriteDebug("DownloadOneParameter not executed as ProtocolsManager.IsInTimeout");
                return false;
            }
            
            // The address is passed as the original decimal string, while the list-based
            // WriteMultipleParameters passes the parsed UInt16.
            object[] ret_send = deviceBrick.ProtocolsManager.ExecuteCommunicationService("WRITE_MULTIPLE_PARAMETERS", new object[] { connectionId, addressConcat, valueToWrite, m_TIME_OUT });
            string debugLine = String.Format(CultureInfo.InvariantCulture, "write: #{0,-3} {1,5} = 0x{2:X8} ({3,10}) {4}", 
                connectionInfo[0].ToString(), idxsid, value, value.ToString(CultureInfo.InvariantCulture), paramIDString);
            // Any non-null reply counts as a successful write.
            if (ret_send != null)
            {
                ret = true;
                DebugOutput.WriteDebug(debugLine);
            }
            else
            {
                string debugViewInfo = debugLine + " failed: ";
                // A non-empty logWindowInfo makes IdentifyErrors also send the error text to the
                // log error service.
                string logWindowInfo = String.Format(CultureInfo.InvariantCulture, "[{0}] ", mbAdress);
                IdentifyErrors(deviceBrick, connectionId, debugViewInfo, logWindowInfo); 
            }
            
            return ret;
        }

        public bool DownloadOneParameter(IDeviceBrick deviceBrick, string connectionId, IParameter param)
        {
            // Without a Value attribute nothing is sent and false is returned.
            IExtendedAttribute attributeValue = param.GetAttribute(Servo4Modbus.m_VALUE_ATT);
             if (attributeValue == null)
            {
                 return false;            
            }
            return DownloadOneParameter(deviceBrick, connectionId, param, attributeValue.AsObject());
        }
        /// <summary>
        /// Returns false without sending when the value does not convert to Int64.
        /// </summary>
        public bool DownloadOneParameter(IDeviceBrick deviceBrick, string connectionId, IParameter param, Object valueToDownload)
        {
            // The mbAddress attribute is not null-checked; a parameter without it throws
            // NullReferenceException.
            IAttribute attributeMBAdress = param.GetAttribute("mbAddress");
            string mbAdress = attributeMBAdress.AsString();
            ConvertionResult value = Converters.GetInt64ValueInvariant(valueToDownload);
            // The && stops before any bus access when the value does not convert.
            return value.Success && DownloadOneParameter(deviceBrick, connectionId, mbAdress, value.Value, param.Id);

        }

        public UInt16 GetLastDiagnosticErrorCode() {
            return m_diagnosticErrorCode;
        }

        public byte GetLastModbusErrorCode()
        {
            return m_modbusErrorCode;
        }

        /// <summary>
        /// These accessors return the fields filled by the last successful UploadIdentification.
        /// Identifiers the drive did not report are null.
        /// </summary>
        public String GetMinorMajorVersion()
        {
            return m_identification.m_minorMajorVersion;
        }

        public String GetModelName()
        {
            return m_identification.m_modelName;            
        }

        public String GetModuleConfiguration()
        {
            return m_identification.m_moduleConfiguration;
        }

        public String GetMotorName()
        {
            return m_identification.m_motorName;
        }

        public String GetMotorNumber()
        {
            return m_identification.m_motorNumber;
        } 

        /// <summary>
        /// Looks up the value in the drive proxy first; a proxy hit returns { "proxy", value }
        /// without any bus access. Otherwise it reads one register and returns the protocol reply,
        /// or null on failure or timeout.
        /// </summary>
        public object[] GetOneParameter(IDeviceBrick deviceBrick, string connectionId, string mbAddress, string paramId)
        {
            object[] paramValue;
            // The address is parsed before the proxy lookup, so a non-numeric address throws even
            // when the proxy could have answered.
            UInt16 mbAdressHexToUint = UInt16.Parse(mbAddress);
            string idxsid;
            ServoUtils.ModbusToIdxSid(mbAdressHexToUint, out idxsid);

            string proxyValue = string.Empty;
               
            if (this.driveProxy != null) //try to get first the value from the proxy
            {
                // The proxy is keyed by the decimal address text exactly as given.
                if (this.driveProxy.GetConfigData(mbAddress, ref proxyValue))
                {
                    // A proxy hit puts the text "proxy" in slot 0 instead of a status. Callers
                    // such as UploadOneParameter only read slot 1, the hex value.
                    paramValue = new object[] { "proxy", proxyValue };
                    DebugOutput.WriteDebug(String.Format(CultureInfo.InvariantCulture, "read Proxy: {0} - 0x{1}", idxsid, proxyValue));
                    return paramValue;
                }
            }

            object[] connectionInfo;
            try
            {
                connectionInfo = deviceBrick.ProtocolsManager.GetUserConnectionInfoAsObjects();
            }
            catch (Exception e)
            {
                DebugOutput.WriteException(e);
                return null;
            }
            
            string callDescription = "Device=" + connectionInfo[0] + "(" + idxsid + "/" + paramId + "), @=0x" + mbAdressHexToUint.ToString("X4") + "(" + mbAdressHexToUint + "), conId=" + connectionId + ")";

            DebugOutput.WriteDebug("GetOneParameter Start(" + callDescription + ")");
            // Reset before the timeout check, so a skipped read also reports Modbus code 0.
            m_modbusErrorCode = 0;
            if (deviceBrick.ProtocolsManager.IsInTimeout())
            {
                DebugOutput.WriteDebug("GetOneParameter not executed as ProtocolsManager.IsInTimeout");
                return null;
            }
            
            // The request asks for m_ATOMIC_ELEMENT_SIZE registers at the parsed address and
            // returns the protocol manager's reply unchanged.
            paramValue = deviceBrick.ProtocolsManager.ExecuteCommunicationService("READ_PARAMETER", new object[] { connectionId, mbAdressHexToUint, m_ATOMIC_ELEMENT_SIZE, m_TIME_OUT });
            if (paramValue == null)
            {
                string logWindowInfo = String.Format(CultureInfo.InvariantCulture, "[{0}] ", mbAddress);
                // The failure text goes both to the debug output and, through the non-empty log
                // prefix, to the log error service.
                IdentifyErrors(deviceBrick, connectionId, callDescription, logWindowInfo); 
            }
            return paramValue;
        }

        public String GetProductCode()
        {
            return m_identification.m_productCode;
        }

        public String GetProductName()
        {
            return m_identification.m_productName;
        }

        public String GetSerialNumber()
        {
            return m_identification.m_serialNumber;
        }  

        public String GetSoftwareDate()
        {
            return m_identification.m_softwareDate;
        }

        public String GetTrComServices()
        {
            return m_identification.m_trComServices;
        }

        public String GetTrImplementationClass()
        {
            return m_identification.m_trImplementationClass;
        }

        public String GetUserApplicationName()
        {
            return m_identification.m_userApplicationName;
        }

        public String GetVendorName()
        {
            return m_identification.m_vendorName;
        }

        /// <summary>
        /// Builds the same text as IdentifyErrors, formatted invariantly, without logging it. A
        /// diagnostic E-code is used when the drive can report one; otherwise the Modbus code or
        /// the internal error text is used.
        /// </summary>
        public string GetLastErrorCodeDescription(IDeviceBrick deviceBrick, string connectionId, string logWindowInfo)
        {
            // Captured before CheckLastErrorCode and ReadDiagnostics, so the text shows the
            // original failure's code rather than anything the diagnostics request leaves behind.
            var modbusErrorCode = deviceBrick.ProtocolsManager.GetLastErrorCode();
            string Info = string.Empty;

            if (CheckLastErrorCode(deviceBrick.ProtocolsManager))
            {
                // ReadDiagnostics sends another request and resets m_modbusErrorCode to 0, so
                // after this call GetLastModbusErrorCode no longer returns the original code.
                if (ReadDiagnostics(deviceBrick, connectionId))
                {
                    Info = String.Format(CultureInfo.InvariantCulture, "E{0:X4} : {1}", m_diagnosticErrorCode, m_diagnosticErrorString);
                }
                else
                {
                    Info = String.Format(CultureInfo.InvariantCulture, "MBErr=0x{0}", modbusErrorCode);
                }
            }
            else
            {
                // Used when the error code does not parse as a byte, for example for transport or
                // timeout errors reported as text.
                Info = String.Format(CultureInfo.InvariantCulture, "InternalError=[{0}] [{1}]", modbusErrorCode, deviceBrick.ProtocolsManager.GetLastErrorDescription());
            }
            return Info;
        }

        /// <summary>
        /// ReadDiagnostics is tried only when the last error is a Modbus code. The log window
        /// service is called only when logWindowInfo is non-empty.
        /// </summary>
        public string IdentifyErrors(IDeviceBrick deviceBrick, string connectionId, string debugViewInfo, string logWindowInfo)
        {
            // Read before the diagnostics request so that the reported MBErr value belongs to the
            // failed call, not to the follow-up request.
            var modbusErrorCode = deviceBrick.ProtocolsManager.GetLastErrorCode();
            string Info = string.Empty;
            
            if (CheckLastErrorCode(deviceBrick.ProtocolsManager))
            {             
                if( ReadDiagnostics(deviceBrick, connectionId) )
                {
                    // Formatted with the UI culture, since this text may be shown to the user.
                    Info = String.Format(CultureInfo.CurrentUICulture, "E{0:X4} : {1}", m_diagnosticErrorCode, m_diagnosticErrorString);
                }
                else
                {
                    Info = String.Format(CultureInfo.CurrentUICulture, "MBErr=0x{0}", modbusErrorCode);
                }
            }
            else
            {
                Info = String.Format(CultureInfo.CurrentUICulture, "InternalError=[{0}] [{1}]", modbusErrorCode, deviceBrick.ProtocolsManager.GetLastErrorDescription());              
            }

            if( !string.IsNullOrEmpty(debugViewInfo) )
            {
                DebugOutput.WriteDebug(debugViewInfo + Info);
            }
            if (!string.IsNullOrEmpty(logWindowInfo))
            {
                // The log service is started through the cached system device, whichever brick the
                // failure came from.
                ServiceStarter.Start(m_systemDevice, "Servo4LogErrorService",
                    new object[] { logWindowInfo + Info });
            }
           
            return Info;
        }

        /// <summary>
        /// The system device is resolved once, from the brick itself or its parent, and then kept.
        /// The connection id is reloaded from the attribute on every call. Returns false when no
        /// system device or no connection attribute is found.
        /// </summary>
        public Boolean InitializeFromDevice(IDeviceBrick deviceBrick, Boolean forceInitialization)
        {
            // The brick is only used here for the log text when initialization fails.
            string callerName = (deviceBrick != null ? deviceBrick.FullId : "device instance is null");
            if (m_systemDevice == null && deviceBrick != null)
            {
                // Bricks that are neither a system device nor a child of one give null, and the
                // next call tries again with its own brick.
                m_systemDevice = deviceBrick as SystemDeviceBrick ?? deviceBrick.ParentDevice as SystemDeviceBrick;
            }

            if (m_systemDevice != null)
            {
                if (this.driveProxy == null)                                                                       //kein proxy?
                { 
                    if (m_systemDevice.Kernel.ServicesManager.SynchronousServiceRegistered("DriveProxy")) //ist der Dienst registriert
                {
                        object[] reply = m_systemDevice.Kernel.ServicesManager.ExecuteInternalService("DriveProxy", new object[] { "GetProxy" }); //Anfrage an den DriveProxy
                        // The first reply slot must be a bool; any other type throws
                        // InvalidCastException. The proxy is taken from slot 1 only when that flag
                        // is true.
                        if (reply != null && (bool)reply[0]) //antwort da und nicht leer
                        {
                            this.driveProxy = reply[1] as DriveProxy;        //schnapp die Instanz
                        }
                    }
                }

                // Reassigned on every call, but always from the same cached system device.
                m_parametersManager = m_systemDevice.ParametersManager;
                if (m_attConnectionId == null)
                {
                    m_attConnectionId = m_parametersManager.GetAttribute(ConnectionParameterPath);
                }
                if (m_attConnectionId != null)
                {
                    // Reloading on every call means a connection id changed through the attribute
                    // elsewhere is picked up by the next call of any public method.
                    m_connectionId = m_attConnectionId.AsString();
                    return true;
                }              
                DebugOutput.WriteDebug("Servo4Modbus : attribute MDL#ConnectionDatabase|CFG#Infos|PRM#ModbusConnection|ATB#ConnectionId is null");
            }
            DebugOutput.WriteDebug("Servo4Modbus not correctly initialized from " + callerName);
            return false;
        }

        public Boolean ReadDiagnostics(IDeviceBrick deviceBrick, string connectionId)
        {
            // The brick is only used in the log line. The request goes through m_systemDevice, so
            // calling this before initialization throws NullReferenceException.
            if (deviceBrick != null)
                DebugOutput.WriteDebug("Start ReadDiagnostics : deviceBrick=" + deviceBrick.DeviceId);
            else DebugOutput.WriteDebug("Start ReadDiagnostics : deviceBrick=null");

            Boolean ret = false;
            m_modbusErrorCode = 0;
            m_diagnosticErrorCode = 0;
            m_diagnosticErrorString = string.Empty;
            // Leaves the diagnostic code at 0 and its text empty when the drive is in timeout or
            // the request fails.
            if (m_systemDevice.ProtocolsManager.IsInTimeout())
            {
                DebugOutput.WriteDebug("ReadDiagnostics not executed as ProtocolsManager.IsInTimeout");
                return false;
            }
                      
            // The reply is expected to carry the diagnostic code as text in slot 2.
            object[] armDiagnostics = m_systemDevice.ProtocolsManager.ExecuteCommunicationService("DIAGNOSTICS", new object[] { connectionId, (ushort)2, "0000", m_TIME_OUT });            
            if (armDiagnostics != null)
            {
                // The third reply element holds the diagnostic code as a hex string.
                m_diagnosticErrorCode = UInt16.Parse((string)armDiagnostics[2], NumberStyles.HexNumber);      
                // For example, reply text "1A2" gives code 0x01A2, which getErrortext looks up as
                // ID_E01A2.
                m_diagnosticErrorString = getErrortext(m_diagnosticErrorCode);
                ret = true;
            }
            else
            {
                // On failure only the Modbus code is refreshed; the diagnostic code stays 0.
                CheckLastErrorCode(m_systemDevice.ProtocolsManager);
            }
            DebugOutput.WriteResultDebug("ReadDiagnostics()", armDiagnostics);
            return ret;
        }

        /// <summary>
        /// Returns { false } when the parameter has no Modbus address. On a timeout or exception it
        /// returns null.
        /// </summary>
        public object[] ReadMultipleParameters(IDeviceBrick deviceBrick, string connectionId, IParameter parameter, UInt32 registersToRead)
        {
            // The mbAddress attribute is not null-checked; only an empty address string gives the
            // { false } result.
            IAttribute attributeMBAdress = parameter.GetAttribute("mbAddress");
            string mbAdress = attributeMBAdress.AsString();
            if (String.IsNullOrEmpty(mbAdress))
            {
                // { false } tells a missing address apart from a failed request, which gives null.
                return new object[] { false };
            }
            return ReadMultipleParameters(deviceBrick, connectionId, mbAdress, registersToRead);
        }

        public object[] ReadMultipleParameters(IDeviceBrick deviceBrick, string connectionId, string mbAdress, UInt32 registersToRead)
        {
            object[] reply = null;
            string deviceName = (deviceBrick != null ? deviceBrick.DeviceId : "null");

            UInt16 mbAdressHexToUint = UInt16.Parse(mbAdress);
            string idxsid;
            ServoUtils.ModbusToIdxSid(mbAdressHexToUint, out idxsid);

            object[] connectionInfo;
            try
            {
                // Like the request below, this uses the cached system device and not the brick
                // that was passed in.
                connectionInfo = m_systemDevice.ProtocolsManager.GetUserConnectionInfoAsObjects();                
            }
            catch (Exception e)
            {
                DebugOutput.WriteException(e);
                return null;
            }

            string callDescription = "Device=" + connectionInfo[0] + "(" + idxsid + "), @=0x" + mbAdressHexToUint.ToString("X4") + "(" + mbAdressHexToUint + ")";
            string brickDescription = ", devBrick=" + deviceName + ", conId=" + connectionId + ")";
            DebugOutput.WriteDebug("ReadMultipleParameters(" + callDescription + brickDescription + ")");

            m_modbusErrorCode = 0;
            if (m_systemDevice.ProtocolsManager.IsInTimeout())
            {
                DebugOutput.WriteDebug("ReadMultipleParameters not executed as ProtocolsManager.IsInTimeout");
                return null;
            }
 
            // Asks for registersToRead registers starting at the parsed address; on success, reply
            // slot 1 holds the value as a hex string.
            reply = m_systemDevice.ProtocolsManager.ExecuteCommunicationService("READ_PARAMETER", new object[] { connectionId, mbAdressHexToUint, registersToRead, m_TIME_OUT });
            if (reply != null && reply.Length >= 2)
            {
                string paramValue = reply[1] as string;
                if (string.IsNullOrEmpty(paramValue))
                    paramValue = "null";
                string debugLine = String.Format(CultureInfo.InvariantCulture, "read : #{0,-3} {1,5} = 0x{3} ReadMultipleRegisters ({2,2}) ", connectionInfo[0], idxsid, registersToRead, paramValue);
               DebugOutput.WriteDebug(debugLine);
            }
            else
            {
                string debugLine = String.Format(CultureInfo.InvariantCulture, "read : #{0,-3} {1,5} ReadMultipleRegisters ({2,2}) failed: ",
                    connectionInfo[0].ToString(), idxsid, registersToRead);
                // The empty log prefix keeps read failures out of the log window; they go only to
                // the debug output.
                IdentifyErrors(deviceBrick, connectionId, debugLine, string.Empty); 
            }

            return reply;
        }

        /// <summary>
        /// Counts the records in the DataSets configuration, or returns 0 when the configuration or
        /// its list is missing.
        /// </summary>
        private static UInt32 GetTotalNumberOfDataSetsInConfig(IParametersManagerPort devicePM)
        {
            UInt32 countRecords = 0;
            IConfiguration dataSetConfiguration = devicePM.GetElement("MDL#DeviceParameters|CFG#DataSets") as IConfiguration;
            if(dataSetConfiguration != null)
            {
                IList<IConfiguration> records = dataSetConfiguration.GetSubConfigurations();
                if(records != null)
                {
                    countRecords = Convert.ToUInt32(records.Count);
                }                
            }
            return countRecords;
        }

        /// <summary>
        /// Reads the drive's identification objects into m_identification and returns true when at
        /// least one object came back.
        /// </summary>
        public bool UploadIdentification(IDeviceBrick deviceBrick, string connectionId, string activeProtocolId)
        {
            if (deviceBrick != null)
                DebugOutput.WriteDebug("Start UploadIdentification : deviceBrick=" + deviceBrick.DeviceId);
            else DebugOutput.WriteDebug("Start UploadIdentification : deviceBrick=null");

            Boolean bResult = false;
            m_identification.m_vendorName = string.Empty;
            m_identification.m_productCode = string.Empty;
            // Not wrapped in a try block here, so an exception from the connection info reaches
            // the caller, which is Connect.
            object [] connectionInfo  = m_systemDevice.ProtocolsManager.GetUserConnectionInfoAsObjects();                
            if (m_systemDevice.ProtocolsManager.IsInTimeout())
            {
                DebugOutput.WriteDebug("UploadIdentification not executed as ProtocolsManager.IsInTimeout");
                return false;
            }
                      
            // Identification items are matched by hex id in slot 6 of the reply. A reply with 6 or
            // fewer elements, or with an empty list, leaves the result false without logging an
            // error.
            object[] armIdentification = m_systemDevice.ProtocolsManager.ExecuteCommunicationService(
                "ZALLANEX_IDENTIFICATION", new object[] { connectionId, (byte)3, m_TIME_OUT });
            string debugLine = String.Format(CultureInfo.InvariantCulture, "read : #{0,-3} Zallanex-Identification ", connectionInfo[0]);
            m_modbusErrorCode = 0;
            if (armIdentification != null)
            {
                if (armIdentification.Length > 6)
                {
                // Slot 6 must hold a List<string[]>; any other type throws InvalidCastException.
                List<string[]> identificationObjects = (List<string[]>)armIdentification[6];
                if (identificationObjects != null && identificationObjects.Count > 0)
                {
                    bResult = true;
                    // Each identifier is looked up by its numeric id, so the order of objects in
                    // the reply does not matter, and ids the drive does not send give null.
                    m_identification.m_vendorName = GetIdentificationPart(identificationObjects, 0);                              //0x00   VendorName
                    m_identification.m_productCode = GetIdentificationPart(identificationObjects, 1);                             
                    m_identification.m_minorMajorVersion = GetIdentificationPart(identificationObjects, 2);                       
                    m_identification.m_productName = GetIdentificationPart(identificationObjects, 4);
                    m_identification.m_modelName = GetIdentificationPart(identificationObjects, 5);
                    m_identification.m_userApplicationName = GetIdentificationPart(identificationObjects, 6);
                    m_identification.m_trImplementationClass = GetIdentificationPart(identificationObjects, 7);
                    m_identification.m_trComServices = GetIdentificationPart(identificationObjects, 8);
                    m_identification.m_softwareDate = GetIdentificationPart(identificationObjects, 0x80);
                    m_identification.m_serialNumber = GetIdentificationPart(identificationObjects, 0x81);
                    m_identification.m_motorNumber = GetIdentificationPart(identificationObjects, 0x82);
                    m_identification.m_motorName = GetIdentificationPart(identificationObjects, 0x83);
                    m_identification.m_moduleConfiguration = GetIdentificationPart(identificationObjects, 0x84);

                    object[] identificationParts = new object[] {
                                     "VendorName: " + m_identification.m_vendorName,
                                     "ProductCode: " + m_identification.m_productCode,
                                     "MinorMajorVersion: " + m_identification.m_minorMajorVersion,
                                     "ProductName: " + m_identification.m_productName,
                                     "ModelName: " + m_identification.m_modelName,
                                     "UserApplicationName: " + m_identification.m_userApplicationName,
                                     "TRImplementationClass: " + m_identification.m_trImplementationClass,
                                     "TRComServices: " + m_identification.m_trComServices,
                                     "SWDate: " + m_identification.m_softwareDate,
                                     "SerialNumber: " + m_identification.m_serialNumber,
                                     "MotorNumber: " + m_identification.m_motorNumber,
                                     "MotorName: " + m_identification.m_motorName,
                                     "ModuleConfiguration: " + m_identification.m_moduleConfiguration };
                                     DebugOutput.WriteResultDebug(debugLine, identificationParts);
                    
                }
                }
            }
            else
            {
                string debugViewInfo = debugLine + " failed: ";
                IdentifyErrors(deviceBrick, connectionId, debugViewInfo, string.Empty);
            }

            return bResult;
        }

        /// <summary>
        /// Returns { success, hexString }, starting from { false, 0 }. The value is not read while
        /// the parameter's "editing" attribute or "Editing" property is set.
        /// </summary>
        public object[] UploadOneParameter(IDeviceBrick deviceBrick, string connectionId, IParameter param)
        {
            // The default second slot is the integer 0, not a string, so callers must check slot 0
            // before reading slot 1 as hex text.
            object[] result = new object[] { false, 0 };

            IAttribute attributeMBAdress = param.GetAttribute("mbAddress");
            string mbAdress = attributeMBAdress.AsString();
            // Two flags are checked: a lowercase "editing" attribute on the parameter and an
            // "Editing" property on its Value attribute. Either one being true blocks the read.
            IAttribute attributeEdition = param.GetAttribute("editing");
            bool isEditing = false;
            if (attributeEdition != null)
            {
                isEditing = attributeEdition.AsBoolean();
            }

            IExtendedAttribute attributeValue = param.GetAttribute(Servo4Modbus.m_VALUE_ATT);
            if(attributeValue == null)
            {
                DebugOutput.WriteDebug("UploadOneParameter failed (" + param.Id + " does not contain \"Value\" attribute)");
                return result;
            }
            IAttribute attributeEditing = attributeValue.GetProperty("Editing");
            if (attributeEditing != null)
            {
                isEditing |= attributeEditing.AsBoolean();
            }
       
            // The address is parsed after the Value check; a missing or non-numeric address
            // throws.
            UInt16 mbAdressHexToUint = UInt16.Parse(mbAdress);
            string idxsid;
            ServoUtils.ModbusToIdxSid(mbAdressHexToUint, out idxsid);

            object[] connectionInfo;
            try
            {
                connectionInfo = deviceBrick.ProtocolsManager.GetUserConnectionInfoAsObjects();
            }
            catch (Exception e)
            {
                DebugOutput.WriteException(e);
                return result;
            }
            string paramIDString = param.Id.Replace("ID_", string.Empty).Replace("_", ".");
            string callDescription = "Device=" + connectionInfo[0] + "(" + idxsid + "/" + paramIDString + "), @=0x" +
                             mbAdressHexToUint.ToString("X4") + "(" + mbAdress + "), conId=" + connectionId + ")";

            DebugOutput.WriteDebug("UploadOneParameter start(" + callDescription + ")");

            object[] reply = null;
            if (!isEditing)
            {
                // The reply may come from the drive proxy instead of the bus.
                reply = GetOneParameter(deviceBrick, connectionId, mbAdress, param.Id);
            }
            else
            {
                DebugOutput.WriteInfo(String.Format(CultureInfo.InvariantCulture, "UploadOneParameter : {0} not retrieved because editing attribute or property is true", paramIDString));
            }
            if (reply != null && reply.Length >= 2)
            {
                string paramValueHex = (string)reply[1];
                Boolean signed = attributeValue.IsAttributeSigned();
                int resultIntParsing = 0; 
                long resultConverting = 0; 
                bool resultBool;
                // A signed value is parsed as a 32-bit int, so "FFFFFFFF" becomes -1. An unsigned
                // value is parsed as UInt32, so the same string becomes 4294967295.
                if (signed)
                {
                    // More than 8 hex digits fail both parses. resultBool is then false and
                    // nothing is applied, but the hex text is still returned in slot 1.
                    resultBool = int.TryParse(paramValueHex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out resultIntParsing);
                    resultConverting = Convert.ToInt64(resultIntParsing);
                }
                else
                {
                    UInt32 resultUintParsing = 0;
                    resultBool = UInt32.TryParse(paramValueHex, NumberStyles.HexNumber, CultureInfo.InvariantCulture, out resultUintParsing);
                    resultConverting = Convert.ToInt64(resultUintParsing);
                }

               if (resultBool)
                {
                    // The editing state is read again after the bus read, so an edit that starts
                    // during the read is not overwritten.
                    if (attributeEdition != null)
                    { 
                        isEditing = attributeEdition.AsBoolean();
                    }


                    if (attributeEditing != null)
                    {
                        isEditing |= attributeEditing.AsBoolean();
                    }

                    if (isEditing)
                    {
                        string debugLine = String.Format(CultureInfo.InvariantCulture, "read : #{0,-3} {1,5} failed. Upload was succesful (0x{2}) but failed to apply value as Attribute \"editing\" is true. Current value({3}). {4}",
                           connectionInfo[0], idxsid, paramValueHex, attributeValue.AsString(), paramIDString);
                        DebugOutput.WriteDebug(debugLine);
                    }
                    else 
                    {
                        string debugLine = String.Format(CultureInfo.InvariantCulture, "read : #{0,-3} {1,5} = 0x{2} (%1) {3}", connectionInfo[0], idxsid, paramValueHex, paramIDString);
                        // The converted value and the log line go to AttributeChanger, which
                        // applies them to the Value attribute.
                        AttributeChanger changer = new AttributeChanger(attributeValue, resultConverting, debugLine);
                        changer.Execute(false);
                    }
                }
                // The hex string is returned even when it was not applied because of editing.
                result[1] = paramValueHex;
                result[0] = resultBool;
            }
            else if(isEditing)
            {
                    string debugLine = String.Format(CultureInfo.InvariantCulture, "read : #{0,-3} {1,5} failed. Upload was skipped because Parameter is currently in edition mode. Current value({3}). {4}",
                                connectionInfo[0], idxsid, string.Empty, attributeValue.AsString(), paramIDString);
                    DebugOutput.WriteDebug(debugLine);
            }
            else
            {
                // Taken before CheckLastErrorCode, so the logged MBErr or Error value belongs to
                // this failed read.
                var modbusErrorCode = deviceBrick.ProtocolsManager.GetLastErrorCode();

                if (CheckLastErrorCode(deviceBrick.ProtocolsManager))
                {
                    if (ReadDiagnostics(deviceBrick, connectionId))
                    {
                        string debugLine = String.Format(CultureInfo.InvariantCulture, "read : #{0,-3} {1,5} failed. E{2:X4} : {3} {4}",
                            connectionInfo[0], idxsid, m_diagnosticErrorCode, attributeValue.AsString(), paramIDString);
                        DebugOutput.WriteDebug(debugLine);

                        string LogMsg = string.Format(CultureInfo.InvariantCulture, "[{0}] E{1:X4} : {2}", param.Id, m_diagnosticErrorCode, m_diagnosticErrorString);
                        // Diagnostic failures for a single parameter are sent to the log error
                        // service with the parameter id in brackets.
                        m_systemDevice.ExecuteSynchronousDeviceService("Servo4LogErrorService", new object[] { LogMsg });
                    }
                    else
                    {
                        string debugLine = String.Format(CultureInfo.InvariantCulture, "read : #{0,-3} {1,5} failed. MBErr=0x{2} {3}",
                            connectionInfo[0], idxsid, modbusErrorCode, paramIDString);
                        DebugOutput.WriteDebug(debugLine);
                    }
                }
                else
                {
                    string debugLine = String.Format(CultureInfo.InvariantCulture, "read : #{0,-3} {1,5} failed. Error={2} {3}",
                        connectionInfo[0], idxsid, modbusErrorCode, paramIDString);
                    DebugOutput.WriteDebug(debugLine);
                }
            }
            return result;
        }

         /// <summary>
         /// Returns { false } for a missing address or a string that is not hex.
         /// </summary>
         public object[] WriteMultipleParameters(IDeviceBrick deviceBrick, string connectionId, IParameter parameter, string hexStringToWrite)
         {
            IAttribute attributeMBAdress = parameter.GetAttribute("mbAddress");
            string mbAdress = attributeMBAdress.AsString();
            if (String.IsNullOrEmpty(mbAdress))
            {
                return new object[] { false };
            }

            // Checked here, and again in the string overload, so a non-hex string is rejected
            // before the address is parsed.
            if (!hexStringToWrite.OnlyHexInString())
            {
                DebugOutput.WriteError(String.Format(CultureInfo.InvariantCulture,
                    "WriteMultipleParameters: String to write is not a Hex-String ({0})",hexStringToWrite));
                return new object[] { false };
            }
            return WriteMultipleParameters(deviceBrick, connectionId, mbAdress, hexStringToWrite);
        }

        /// <summary>
        /// write "hexStringToWrite" consecutively into the drive starting at adress "mbAddress" 
        /// if the string to write is longer than one word (4chars = 16bits) further consecutive words will be beeing written   
        /// </summary>
        public object[] WriteMultipleParameters(IDeviceBrick deviceBrick, string connectionId, string mbAdress, string hexStringToWrite)
        {
            if (!hexStringToWrite.OnlyHexInString())
            {
                DebugOutput.WriteError(String.Format(CultureInfo.InvariantCulture,
                    "WriteMultipleParameters: String to write is not a Hex-String ({0})", hexStringToWrite));
                return new object[] { false };
            }
            // The string is split into 4-character words. Only when there is more than one word is
            // the last one right-padded with '0'. So "12345" is written as 0x1234 and 0x5000, but
            // "5" is written as 0x0005.
            List<string> dividedHexString = SplitIntoChunks(hexStringToWrite, 4);
            if (dividedHexString.Count > 1)
            {
                dividedHexString[dividedHexString.Count - 1] = dividedHexString[dividedHexString.Count - 1].PadRight(4, '0');
            }
            List<string> dataToWriteList = new List<string>();
            foreach (string hexString16Bit in dividedHexString)
            {
                // Each 4-character word becomes a decimal string; for example "1234" gives "4660"
                // and "5000" gives "20480".
                dataToWriteList.Add(Convert.ToUInt16(hexString16Bit, 16).ToString());
            }
            return WriteMultipleParameters(deviceBrick, connectionId, mbAdress, dataToWriteList);
        }

        public object[] WriteMultipleParameters(IDeviceBrick deviceBrick, string connectionId, IParameter parameter, List<string> registersToWrite)
        {
            IAttribute attributeMBAdress = parameter.GetAttribute("mbAddress");
            string mbAdress = attributeMBAdress.AsString();
            // Only an empty address gives { false }; a missing mbAddress attribute throws.
            if (String.IsNullOrEmpty(mbAdress))
            {
                return new object[] { false };
            }
            return WriteMultipleParameters(deviceBrick, connectionId, mbAdress, registersToWrite);
        }

        /// <summary>
        /// Register values are given as decimal strings. Returns null on timeout or exception, and
        /// the raw reply otherwise.
        /// </summary>
        public object[] WriteMultipleParameters(IDeviceBrick deviceBrick, string connectionId, string mbAdress, List<string> registersToWrite)
        {
            object[] reply = null;
            string deviceName = (deviceBrick != null ? deviceBrick.DeviceId : "null");

            UInt16 mbAdressHexToUint = UInt16.Parse(mbAdress);
            string idxsid;
            ServoUtils.ModbusToIdxSid(mbAdressHexToUint, out idxsid);

            object[] connectionInfo;
            try
            {
                connectionInfo = m_systemDevice.ProtocolsManager.GetUserConnectionInfoAsObjects();
            }
            catch (Exception e)
            {
                DebugOutput.WriteException(e);
                return null;
            }

            string callDescription = "Device=" + connectionInfo[0] + "(" + idxsid + "), @=0x" + mbAdressHexToUint.ToString("X4") + "(" + mbAdressHexToUint + ")";
            string brickDescription = ", devBrick=" + deviceName + ", conId=" + connectionId + ")";
            DebugOutput.WriteDebug("WriteMultipleParameters(" + callDescription + brickDescription + ")");

            m_modbusErrorCode = 0;
            if (m_systemDevice.ProtocolsManager.IsInTimeout())
            {
                DebugOutput.WriteDebug("WriteMultipleParameters not executed as ProtocolsManager.IsInTimeout");
                return null;
            }
            // Unlike DownloadOneParameter, the address is passed as the parsed UInt16. The list
            // holds one decimal string per register.
            reply = m_systemDevice.ProtocolsManager.ExecuteCommunicationService("WRITE_MULTIPLE_PARAMETERS", new object[] { connectionId, mbAdressHexToUint, registersToWrite, m_TIME_OUT });

            // The log line shows only how many registers were written, not their values.
            string debugLine = String.Format(CultureInfo.InvariantCulture, "write: #{0,-3} {1,5} = {2} WriteMultipleRegisters ", connectionInfo[0], idxsid, registersToWrite.Count);
            if (reply != null)
            {
                DebugOutput.WriteDebug(debugLine);
            }
            else
            {
                string debugViewInfo = debugLine + " failed: ";
                IdentifyErrors(deviceBrick, connectionId, debugViewInfo, string.Empty); 
            }

            return reply;
        }

        public string getConnectionId(IDeviceBrick deviceBrick)
        {
            // The result of initialization is ignored, so a failed initialization still returns
            // whatever id the field held.
            InitializeFromDevice(deviceBrick, false);
            return m_connectionId;
        }

        /// <summary>
        /// The AdditionalInfo entry for the error selects how the value is shown. "1" shows it as
        /// an E-code with that code's text, "2" shows it as a Modbus address with the parameter
        /// labels, and anything else shows hex followed by decimal.
        /// </summary>
        public string getErrorAdditionalInfoText(UInt16 errorcode, IExtendedAttribute additionalInfoAttribute, ref string displayedValue, ref string LongLabel)
        {
            string AdditionalInfoText = string.Empty;
            
            // A null attribute returns an empty string and leaves both ref arguments untouched.
            if (additionalInfoAttribute == null)
                return AdditionalInfoText;
            
            string additionalInfoPath = String.Format(CultureInfo.CurrentUICulture, "MDL#Errorcodes|CFG#Errorcodes|PRM#ID_E{0:X4}|ATB#AdditionalInfo", errorcode);
  
            string stateTypeString = string.Empty;
            // Uses m_parametersManager, so initialization must have run first.
            IAttribute stateTypeAttribute = m_parametersManager.GetAttribute(additionalInfoPath);
            if (stateTypeAttribute != null)
            {
                stateTypeString = stateTypeAttribute.AsString();
            }
                switch (stateTypeString)
                {
                    case "1":                                                               //StatusWords
                        displayedValue = String.Format(CultureInfo.InvariantCulture, "E{0:X4}", additionalInfoAttribute.AsObject());
                        LongLabel = getErrortext(additionalInfoAttribute.AsObject());
                        break;
                    case "2":                                                               //Parameter
                        displayedValue = additionalInfoAttribute.AsDisplayedValue();
                        // The displayed value is used as the Modbus address key when searching the
                        // devices' parameters, so it must be in the same text form as those keys.
                        LongLabel = getParmeterInfobyModbusAddress(additionalInfoAttribute.AsDisplayedValue());
                        break;
                    default:                                                                //DecimalValues 
                        // For example, a value of 300 shows as "0x012C (300)" with an empty label,
                        // which leaves a trailing space in the result.
                        displayedValue = String.Format(CultureInfo.InvariantCulture, "0x{0:X4} ({0})", additionalInfoAttribute.AsObject());
                        LongLabel = string.Empty;
                        break;
                }

            AdditionalInfoText = displayedValue + " " + LongLabel;
            return AdditionalInfoText;
        }

        /// <summary>
        /// Uses the same ID_E key scheme as getErrortext, reading the ErrorCause attribute.
        /// </summary>
        public string getErrorCause(object errorcode)
        {
            string result = string.Empty;
            string errorMessageAttributePath = String.Format(CultureInfo.CurrentUICulture, "MDL#Errorcodes|CFG#Errorcodes|PRM#ID_E{0:X4}|ATB#ErrorCause", errorcode);
            IAttribute errorcauseAttribute = m_parametersManager.GetAttribute(errorMessageAttributePath);
            if (errorcauseAttribute != null)
            {
                result = errorcauseAttribute.AsString();
            }
            return result;
        }

        /// <summary>
        /// Uses the same key scheme, reading the ErrorCorrection attribute.
        /// </summary>
        public string getErrorCorrection(object errorcode)
        {
            string result = string.Empty;
            string errorMessageAttributePath = String.Format(CultureInfo.CurrentUICulture, "MDL#Errorcodes|CFG#Errorcodes|PRM#ID_E{0:X4}|ATB#ErrorCorrection", errorcode);
            IAttribute errorCorrectionAttribute = m_parametersManager.GetAttribute(errorMessageAttributePath);
            if (errorCorrectionAttribute != null)
            {
                result = errorCorrectionAttribute.AsString();
            }
            return result;
        }

        /// <summary>
        /// Uses the same key scheme, reading ErrNumber. UpdateHistoryFields shows this number and
        /// falls back to the E-code text when it is empty.
        /// </summary>
        public string getErrorNumber(object errorcode)
        {
            string result = string.Empty;
            string errorMessageAttributePath = String.Format(CultureInfo.CurrentUICulture, "MDL#Errorcodes|CFG#Errorcodes|PRM#ID_E{0:X4}|ATB#ErrNumber", errorcode);
            IAttribute errorNumberAttribute = m_parametersManager.GetAttribute(errorMessageAttributePath);
            if (errorNumberAttribute != null)
            {
                result = errorNumberAttribute.AsString();
            }
            return result;
        }

        /// <summary>
        /// Error lookups use the key ID_E plus 4 uppercase hex digits, so error 0x1A2 is looked up
        /// as ID_E01A2. A missing entry gives an empty string.
        /// </summary>
        public string getErrortext(object errorcode)
        {
            string result = string.Empty;
            string errorMessageAttributePath = String.Format(CultureInfo.CurrentUICulture, "MDL#Errorcodes|CFG#Errorcodes|PRM#ID_E{0:X4}|ATB#ErrText", errorcode);
            IAttribute errorTextAttribute = m_parametersManager.GetAttribute(errorMessageAttributePath);
            if (errorTextAttribute != null)
            {
                result = errorTextAttribute.AsString();
            }
            return result;
        }

        public IParametersManagerPort getParametersManager()
        {
            return m_parametersManager;
        }

        public object[] ShowTopologyMismatchInfo(TopologyInfo topologyInfo, string driveProductCode)
        {
            bool boolShowVersionPopupFlag = false;
            bool drivefound =false;
            // A struct made with new keeps its fields null unless the search below fills them.
            Servo4Modbus.drvCharacteristicsS drvCharacteristics = new drvCharacteristicsS();
            if (m_systemDevice != null)
            {                 
                topologyInfo.DriveTopologyInfo.DtmName = m_systemDevice.Kernel.DomainId;               
            }
            
            // The popup result is read only when it has two elements and its first element is
            // itself a two-element array. The drive lookup runs only when the user confirmed and a
            // version string came back.
            object[] retValuePopup = m_systemDevice.functionManager.DisplayComplexDialogBox("VersionSelectPopupPanel", new object[] { topologyInfo });

            if (retValuePopup != null && retValuePopup.Length == 2)
            {
                object[] ret = (object[])retValuePopup[0];
                if (ret != null && ret.Length == 2)
                {
                    // Slot 0 of the inner array must be a bool; any other type throws
                    // InvalidCastException.
                    boolShowVersionPopupFlag = (bool)ret[0];
                    if (boolShowVersionPopupFlag)
                    {
                        string[] argumentStr = ret[1] as string[];
                        if (argumentStr != null && argumentStr.Length > 0)
                        {
                            string versnum = argumentStr[0];
                            if (!string.IsNullOrEmpty(versnum))
                            {
                                drivefound = this.searchDrivAndPickCharacteristics(ref  drvCharacteristics, versnum, driveProductCode);
                            }
                        }
                    }
                }
            }
 
            // The result is { confirmed, dictionary }, where "Drive" maps to { found,
            // characteristics }. The struct is boxed, so the caller gets a copy.
            return new object[] { boolShowVersionPopupFlag ,new Dictionary<string, object[]> ()
                { { "Drive", new object[] {drivefound, drvCharacteristics  }  }  , }    }; 
        }

        /// <summary>
        /// Takes the first drive entry whose id contains both "ID_&lt;productCode&gt;_" and selVers
        /// as substrings. Returns true only when that entry has a DeviceModuleToLoad.
        /// </summary>
        public bool searchDrivAndPickCharacteristics(ref Servo4Modbus.drvCharacteristicsS o_properties, string selVers,string driveProductCode)
        {
            bool ret = false;
            

            IConfiguration driveDbConfiguration = (m_systemDevice).parametersManager.GetElement("MDL#Drivedatabase|CFG#Drives") as IConfiguration;
            if (driveDbConfiguration != null)
            {
                IParameter searchedDriveParameter = null;       //not found yet
                bool bStatusSearchedDriveFound = false;
                // The product code is trimmed, so " ABC " and "ABC" search for the same prefix.
                string driveParameterNamePrefix = "ID_" + driveProductCode.Trim() + "_";

                foreach (IParameter parameter in driveDbConfiguration.GetParameters())
                {

                    // Both checks are substring tests, so a short version text matches every id of
                    // that product that contains it, and the first one in database order wins.
                    if ( !string.IsNullOrEmpty(selVers) && parameter.Id.Contains(driveParameterNamePrefix) && parameter.Id.Contains(selVers))
                    {
                            bStatusSearchedDriveFound = true;
                            searchedDriveParameter = parameter;
                            break;                       
                    }
                }//of foreach (IParameter parameter ...

             
                if (searchedDriveParameter != null)                                // bestes Gerät schon gefunden ?
                {
                    if (bStatusSearchedDriveFound)
                    {
                        ParametersManager.Valorizations.Attributes.IExtendedAttribute attribute;
                        var driveAttributes = searchedDriveParameter.GetAttributes();

                        if (driveAttributes.TryGetValue("Drivename", out attribute))
                        {
                            o_properties.Drivename = attribute.AsString().Trim();
                        }

                        if (driveAttributes.TryGetValue("DeviceModuleToLoad", out attribute))
                        {
                            // This overload stores selVers exactly as given, while the
                            // version-number overload stores it with dots inserted.
                            o_properties.DriveID = driveParameterNamePrefix;
                            o_properties.version4Topo = selVers;
                            o_properties.DeviceModuleToLoad = attribute.AsString();
                            ret = true;
                        }

                        if (driveAttributes.TryGetValue("BitmapPath", out attribute))
                        {
                            o_properties.BitmapPath = attribute.AsString();
                        }

                        if (driveAttributes.TryGetValue("Characteristics", out attribute))
                        {
                            var characteristics = attribute.GetProperties();
                            foreach (IAttribute subAttribute in characteristics)
                            {
                                switch (subAttribute.Id)
                                {
                                    case "DISPLAY_PRODUCTCODE":
                                        o_properties.DISPLAY_PRODUCTCODE = subAttribute.AsString();
                                        break;
                                    case "DISPLAY_POWER":
                                        o_properties.DISPLAY_POWER = subAttribute.AsString();
                                        break;
                                    case "DISPLAY_U_MAINS":
                                        o_properties.DISPLAY_U_MAINS = subAttribute.AsString();
                                        break;
                                    case "DISPLAY_IMAX":
                                        o_properties.DISPLAY_IMAX = subAttribute.AsString();
                                        break;
                                    case "DISPLAY_INOM":
                                        o_properties.DISPLAY_INOM = subAttribute.AsString();
                                        break;
                                    case "DISPLAY_INTERFACE":
                                        o_properties.DISPLAY_INTERFACE = subAttribute.AsString();
                                        break;
                                    case "DISPLAY_PROGNR":
                                        o_properties.DISPLAY_PROGNR = subAttribute.AsString();
                                        break;
                                    case "DISPLAY_VERSION":
                                        o_properties.DISPLAY_VERSION = subAttribute.AsString();
                                        break;
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Passes a null topology info, so this overload only fills o_properties and writes no
        /// topology result.
        /// </summary>
        public bool searchDrivAndPickCharacteristics(IParametersManagerPort i_parametersManager, string i_prodC, string i_vers, ref Servo4Modbus.drvCharacteristicsS o_properties , bool i_showVersionPopup)
        {
            DriveInfo driveTopologyInfo = null;
            return searchDrivAndPickCharacteristics(i_parametersManager,  i_prodC,  i_vers, ref o_properties, i_showVersionPopup,  ref driveTopologyInfo);
        }
        
        /// <summary>
        /// Looks for the drive entry whose version, read from the text after "_P" in its id, equals
        /// i_vers. If there is no exact match, it collects the other versions so a fallback list
        /// can be offered.
        /// </summary>
        public bool searchDrivAndPickCharacteristics(IParametersManagerPort i_parametersManager,string i_prodC, string i_vers, ref Servo4Modbus.drvCharacteristicsS o_properties, bool i_showVersionPopup,ref DriveInfo  driveTopologyInfo)
        {
            bool ret = false;
            o_properties.Clear();
            // Throws when i_vers does not reduce to a decimal number, before any lookup is made.
            uint versnum = reduceVersion2Num(i_vers);
            if (driveTopologyInfo != null)
            {
                // Throws when i_vers is shorter than 12 characters, because of the fixed insert
                // positions.
                driveTopologyInfo.VersionInDevice = expandCompleteVersion2Formatted(i_vers);
                driveTopologyInfo.ProductCode = i_prodC.Trim();
            }
            IConfiguration driveDbConfiguration = i_parametersManager.GetElement("MDL#Drivedatabase|CFG#Drives") as IConfiguration;
            if (driveDbConfiguration != null)
            {                
                IParameter searchedDriveParameter = null;       //not found yet
                bool bStatusSearchedDriveFound = false ;
                string driveParameterNamePrefix = "ID_" + i_prodC.Trim() + "_";
                var upperversfound = new List<uint>();

                foreach (IParameter parameter in driveDbConfiguration.GetParameters())
                {         
                    if ( parameter.Id.Contains(driveParameterNamePrefix) )
                    {
                        // The version text starts at the "P" after "_P". For example,
                        // "ID_ABC_P0123.45V67.89" gives "P0123.45V67.89", which reduces to
                        // 123456789. An id without "_P" is taken whole and does not parse.
                        var versStr = parameter.Id.Substring(parameter.Id.IndexOf("_P") + 1);
                        var vnum = reduceVersion2Num(versStr);
                        if (vnum == versnum)
                        {
                            bStatusSearchedDriveFound = true;
                            searchedDriveParameter = parameter;
                            break;
                        }
                        else
                        {
                            // Sorted ascending so that the search below can find the highest
                            // version that is still below the requested one.
                            upperversfound.Add(vnum);
                            // The list is re-sorted after each addition, so it is ordered when the
                            // fallback search below reads it.
                            upperversfound.Sort();
                        }
                    }
                }//of foreach (IParameter parameter ...

                // pos ends at the highest version below versnum, or at the last entry if all are
                // below. If the lowest listed version is already higher, no entry is usable. An
                // empty list gives pos -1 and an empty version list.
                if (!bStatusSearchedDriveFound)
                {
                    var pos = 0;
                    var atleastoneusable = false;
                    // For sorted versions A < B < C: a request between B and C stops at C and
                    // steps back to B. A request above C runs off the end and takes C. A request
                    // below A stops at index 0 with nothing usable, but A is still listed.
                    for( pos = 0 ; pos < upperversfound.Count; pos++)
                    {
                        if (upperversfound[pos] > versnum)
                        {
                            if (pos <= 0)
                                break;
                            pos--;
                            atleastoneusable = true;
                            break;
                        }
                    }
                    if (!atleastoneusable && pos == upperversfound.Count)
                    {
                        atleastoneusable = true;
                        pos--;
                    }
                    var formattedvers = new List<string>();
                    for (var i = 0; i <= pos; i++)
                    {
                        var formattedVersion = expandVersion2Str(upperversfound[i]);
                        formattedvers.Add(formattedVersion);
                    }
                    // Because | binds tighter than &&, this reads as: info present and (popup
                    // requested or nothing usable).
                    if ((driveTopologyInfo != null) && i_showVersionPopup | !atleastoneusable)
                    {
                        driveTopologyInfo.TopologySupportedResult = SupportedResult.TopologyNotMatching;
                        driveTopologyInfo.SupportedVersionList = formattedvers;
                        // The best index is the position found above, that is, the last entry in
                        // the version list, or -1 when the list is empty.
                        driveTopologyInfo.BestSupportedIndex = pos ;
                    }
                }
            
                if (searchedDriveParameter != null)                                // bestes Gerät schon gefunden ?
                {
                    if (bStatusSearchedDriveFound)
                    {
                        if (driveTopologyInfo != null)
                        {
                            // An exact version match is reported as supported, even when the entry
                            // turns out to have no DeviceModuleToLoad.
                            driveTopologyInfo.TopologySupportedResult = SupportedResult.SupportedTopology ;
                        }

                        var driveAttributes = searchedDriveParameter.GetAttributes();

                        ParametersManager.Valorizations.Attributes.IExtendedAttribute attribute;
                        if (driveAttributes.TryGetValue("Drivename", out attribute))
                        {
                            o_properties.Drivename = attribute.AsString().Trim();
                        }
                        
                        if (driveAttributes.TryGetValue("DeviceModuleToLoad", out attribute))
                        {                            
                            // Drops the last two characters, then inserts '.' at 10 and at 5. This
                            // needs i_vers to be at least 12 characters long.
                            var vers4Topo = i_vers.Remove(i_vers.Length - 2 , 2);
                            vers4Topo = vers4Topo.Insert(10, ".");
                            vers4Topo = vers4Topo.Insert(5, ".");                           
                            o_properties.DriveID = driveParameterNamePrefix;
                            o_properties.version4Topo = vers4Topo;
                            o_properties.DeviceModuleToLoad = attribute.AsString();
                            ret = true;
                        }
                        
                        if (driveAttributes.TryGetValue("BitmapPath", out attribute))
                        {
                            o_properties.BitmapPath = attribute.AsString();
                        }
                        
                        if (driveAttributes.TryGetValue("Characteristics", out attribute))
                        {
                            var characteristics = attribute.GetProperties();
                            foreach (IAttribute subAttribute in characteristics)
                            {
                                switch (subAttribute.Id)
                                {
                                    case "DISPLAY_PRODUCTCODE" :
                                        o_properties.DISPLAY_PRODUCTCODE = subAttribute.AsString();
                                        break;
                                    case "DISPLAY_POWER":
                                        o_properties.DISPLAY_POWER = subAttribute.AsString();
                                        break;
                                    case "DISPLAY_U_MAINS":
                                        o_properties.DISPLAY_U_MAINS = subAttribute.AsString();
                                        break;
                                    case "DISPLAY_IMAX":
                                        o_properties.DISPLAY_IMAX = subAttribute.AsString();
                                        break;
                                    case "DISPLAY_INOM":
                                        o_properties.DISPLAY_INOM = subAttribute.AsString();
                                        break;
                                    case "DISPLAY_INTERFACE":
                                        o_properties.DISPLAY_INTERFACE = subAttribute.AsString();
                                        break;
                                    case "DISPLAY_PROGNR":
                                        o_properties.DISPLAY_PROGNR = subAttribute.AsString();
                                        break;
                                    case "DISPLAY_VERSION":
                                        o_properties.DISPLAY_VERSION = subAttribute.AsString();
                                        break;                                
                                    default:
                                        break;
                                }
                            }
                        }
                    }
                }
            }
            return ret ;
        }

        public bool searchMotorAndPickCharacteristics(IParametersManagerPort i_parametersManager, string i_prodC, ref Servo4Modbus.motorCharacteristicsS o_properties)
        {
            MotorInfo motorTopologyInfo = null;
            return searchMotorAndPickCharacteristics(i_parametersManager, i_prodC, ref o_properties,ref motorTopologyInfo);
        }

        /// <summary>
        /// The motor is looked up directly as "ID_&lt;productCode&gt;". A product code of
        /// "00000000" marks the motor as not connected. A missing entry marks it as not supported
        /// and uses the code as its name.
        /// </summary>
        public bool searchMotorAndPickCharacteristics(IParametersManagerPort i_parametersManager, string i_prodC, ref Servo4Modbus.motorCharacteristicsS o_properties, ref MotorInfo motorTopologyInfo)
        {
            bool ret = false;
            o_properties.Clear();

            // The product code is not trimmed here, unlike in the drive searches.
            string motorParameterName = "ID_" + i_prodC;
            IParameter searchedMotorParameter = i_parametersManager.GetElement(string.Format(CultureInfo.InvariantCulture, "MDL#Motordatabase|CFG#Motors|PRM#{0}", motorParameterName)) as IParameter ;

            if (searchedMotorParameter != null)
            {
                ParametersManager.Valorizations.Attributes.IExtendedAttribute attribute = searchedMotorParameter.GetAttribute("Motorname");

                if (attribute != null)
                {
                    o_properties.Motorname = attribute.AsString();
                }
                attribute = searchedMotorParameter.GetAttribute("DeviceModuleToLoad");
                if (attribute != null)
                {
                    // Only an entry with a DeviceModuleToLoad marks the motor as supported. An
                    // entry without it leaves motorTopologyInfo unchanged.
                    ret = true;
                    o_properties.motorID = motorParameterName;
                    o_properties.DeviceModuleToLoad = attribute.AsString();
                    if (motorTopologyInfo != null)
                    {
                        motorTopologyInfo.MotorSupportedStatus = ModuleSuportStatus.Supported;
                        motorTopologyInfo.MotorIsNotConnected = (i_prodC.Equals(0.ToString("D8")));
                        motorTopologyInfo.MotorName = o_properties.Motorname;
                    }
                }
                
                attribute = searchedMotorParameter.GetAttribute("BitmapPath");
                if (attribute != null)
                {
                    o_properties.BitmapPath = attribute.AsString();
                }
                
                attribute = searchedMotorParameter.GetAttribute("Characteristics");
                if (attribute != null)
                {
                    var characteristics = attribute.GetProperties();
                    foreach (IAttribute subAttribute in characteristics)
                    {
                        switch (subAttribute.Id)
                        {
                            case "MOTACS_MOTTYPE":
                                o_properties.MOTACS_MOTTYPE = subAttribute.AsString();
                                break;
                            case "MOTACS_NMAXMOTOR":
                                o_properties.MOTACS_NMAXMOTOR = subAttribute.AsString();
                                break;
                            case "MOTACS_NNOM":
                                o_properties.MOTACS_NNOM = subAttribute.AsString();
                                break;
                            case "MOTACS_IMAX":
                                o_properties.MOTACS_IMAX = subAttribute.AsString();
                                break;
                            case "MOTACS_INOM":
                                o_properties.MOTACS_INOM = subAttribute.AsString();
                                break;
                            case "MOTACS_I0":
                                o_properties.MOTACS_I0 = subAttribute.AsString();
                                break;
                            case "MOTACS_TQNOM":
                                o_properties.MOTACS_TQNOM = subAttribute.AsString();
                                break;
                            case "MOTACS_UNOM":
                                o_properties.MOTACS_UNOM = subAttribute.AsString();
                                break;
                            case "MOTACS_SENSTYPE":
                                o_properties.MOTACS_SENSTYPE = subAttribute.AsString();
                                break;
                            default:
                                break;
                        }
                    }
                }
            }
            else if (motorTopologyInfo != null)
            {
                motorTopologyInfo.MotorSupportedStatus = ModuleSuportStatus.NotSupported;
                motorTopologyInfo.MotorName = i_prodC;
            }

            return ret;
        }
        
        /// <summary>
        /// Returns null when the reference is empty or has no SupportedMotors attribute. Otherwise
        /// it returns the motor names that were found; unknown references are skipped.
        /// </summary>
        public List<string> GetSupportedMotorReferenceForADriveReference(string driveReference)
        {
            List<string> motorList = null;
            if (!string.IsNullOrEmpty(driveReference))
            {

                // The drive reference is used as a group id in the drive database.
                IAttribute attribute = m_systemDevice.parametersManager.GetElement(string.Format(CultureInfo.InvariantCulture, "MDL#Drivedatabase|GRP#{0}|ATB#SupportedMotors", driveReference)) as IAttribute;
                if (attribute != null)
                {
                    // The attribute value must be a List<string>; any other value gives null here,
                    // and the loop then throws NullReferenceException.
                    List<string> supportedMotors = attribute.AsObject() as List<string>;
                    motorList = new List<String>();
                    // A supported list whose entries are all unknown or have an empty name gives
                    // an empty list rather than null.
                    foreach (string motorReferenceInList in supportedMotors)
                    {
                        IAttribute motorReferenceAttribute = m_systemDevice.parametersManager.GetElement(string.Format(CultureInfo.InvariantCulture, "MDL#Motordatabase|CFG#Motors|PRM#{0}|ATB#Motorname", motorReferenceInList)) as IAttribute;
                        
                        if (motorReferenceAttribute != null)
                        {
                            string motorReference = motorReferenceAttribute.AsString();
                            if (!string.IsNullOrEmpty(motorReference))
                            {
                                motorList.Add(motorReference);
                            }
                        }
                    }
                }
            }
            return motorList;
        }

        /// <summary>
        /// The id field is updated even when initialization fails. Only the stored attribute
        /// depends on success.
        /// </summary>
        public Boolean setConnectionId(IDeviceBrick deviceBrick, string newConnectionId)
        {
            Boolean ret = InitializeFromDevice(deviceBrick, false);
            m_connectionId = newConnectionId;

            if (ret)
            {
                // The id is written with this instance as the change source, so it persists for
                // later InitializeFromDevice calls.
                m_attConnectionId.ChangeFromString(this, m_connectionId);
                DebugOutput.WriteDebug("SetConnectionId : New connectionId is " + newConnectionId);
                return true;
            }
            DebugOutput.WriteDebug("SetConnectionId : Could not set new connectionId to " + newConnectionId);
            return false;
        }

        public bool updateFaultHistory(IDeviceBrick deviceBrick, IProgressNotifier progressNotifier, bool silent)
        {
            const Int64 initialCount = 0;
            // The six history slots advance progress from 0 to 5 out of this fixed total of 100.
            const Int64 totalCount   = 100;     //undefined number of steps

            Int64 currentCount       = initialCount;
            Boolean ret              = updateFaultHistory(deviceBrick,
                                                          ref currentCount,
                                                          totalCount,
                                                          progressNotifier,
                                                          silent);

            return(ret);

        }

        /// <summary>
        /// Fills six history slots. Slot 0 comes from P0_01, which is read from the drive first.
        /// Slots 1–5 come from P4_00 to P4_04 using their values already in memory. Returns false
        /// as soon as going offline is requested.
        /// </summary>
        public bool updateFaultHistory(IDeviceBrick deviceBrick, ref Int64 currentCount, Int64 totalCount,
                                       IProgressNotifier progressNotifier, bool silent)
        {
            DateTime startZeit = System.DateTime.Now;
            // m_systemDevice is read before getConnectionId runs, so the instance must already be
            // initialized when this method is called.
            var asyncCancel = m_systemDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#GoingOfflineRequired");
            string connectionId = getConnectionId(deviceBrick);
            IParametersManagerPort parameterManager = deviceBrick.ParametersManager;

            for (int index = 0; index <= 5; index++)
            {
                const string pathFaultHistory = "MDL#DeviceParameters|CFG#Fault-";
                const string pathFaultHistoryOverview = "MDL#DeviceParameters|CFG#FaultHistoryOverviewConf|PRM#FaultHistoryOverView_";

                var pathFaultHistoryConfiguration = pathFaultHistory + index;
                var pathFaultHistoryOverviewParameter = pathFaultHistoryOverview + index;

                string parameterElementName;
                IAttribute faultSourceAttribute;
                if (index == 0)
                {
                    parameterElementName = @"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P0_01|ATB#Value";
                    faultSourceAttribute = parameterManager.GetAttribute(parameterElementName);
                    // Only slot 0 is refreshed from the drive; the upload result is not checked,
                    // so a failed read leaves the previous value in place.
                    UploadOneParameter(deviceBrick, connectionId, faultSourceAttribute.Parent as IParameter);
                }
                else
                {
                    // Index 1 maps to P4_00 and index 5 to P4_04, because the format adds two hex
                    // digits.
                    parameterElementName = String.Format(CultureInfo.InvariantCulture, @"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P4_{0:X2}|ATB#Value", index - 1);
                    faultSourceAttribute = parameterManager.GetAttribute(parameterElementName);
                }

                UpdateHistoryFields(parameterManager, connectionId, faultSourceAttribute,
                                              pathFaultHistoryConfiguration, pathFaultHistoryOverviewParameter);

                // Cancellation is checked after each slot has been written, so any slots already
                // filled keep their new values.
                if ((asyncCancel != null) && (asyncCancel.AsBoolean()))
                {
                    return false;
                }

                if (!silent)
                {
                    // Progress is reported before the increment, so the first notification shows
                    // the count the caller passed in.
                    progressNotifier.NotifyProgress("Uploading Faults", totalCount, currentCount);
                }
                currentCount = currentCount + 1;
            }

            DebugOutput.WriteDebug(Servo4Modbus.PERFORMANCE_MEASURE_PREFIX + " Upload FaultHistory : " + (DateTime.Now - startZeit).TotalSeconds);
            return true;
        }
        
        /// <summary>
        /// The low word of the fault value is shown as the main entry and the high word as the CO
        /// entry. A zero word shows as empty. Label, cause and correction come from the low word
        /// when it is non-zero, and from the high word otherwise.
        /// </summary>
        private void UpdateHistoryFields(IParametersManagerPort parametersManagerPort, string connectionid, IAttribute faultSourceAttribute, string configurationPath, string FaultHistoryOverviewParameterPath)
        {
            // The configuration is not null-checked; a missing "Fault-n" configuration throws on
            // the first GetChild call.
            IConfiguration configurationDoc = parametersManagerPort.GetElement(configurationPath) as IConfiguration;

            // The source value must be boxed as UInt32 or UInt16; any other type throws on the
            // cast.
            UInt32 receivedAttributeValue = faultSourceAttribute.AsObject() is UInt32 ? (UInt32)faultSourceAttribute.AsObject() : (UInt16)faultSourceAttribute.AsObject();
            // For example, 0x00230105 gives a low word 0x0105 and a high word 0x0023; labels then
            // come from 0x0105.
            UInt16 lowerWord = (UInt16)(receivedAttributeValue & 0xFFFF);
            UInt16 upperWord = (UInt16)(receivedAttributeValue >> 16);
            IAttribute displayErrorNumberAttribute = configurationDoc.GetChild("PRM#HistoryEntry|ATB#DisplayedValue") as IAttribute;
            IAttribute displayErrorNumberAttributeCO = configurationDoc.GetChild("PRM#HistoryEntry|ATB#DisplayedValueCO") as IAttribute;
            IAttribute longLabelAttribute = configurationDoc.GetChild("PRM#HistoryEntry|ATB#LongLabel") as IAttribute;
            IAttribute errorCauseAttribute = configurationDoc.GetChild("PRM#ErrorCause|ATB#LongLabel") as IAttribute;
            IAttribute errorCorrectionAttribute = configurationDoc.GetChild("PRM#ErrorCorrection|ATB#LongLabel") as IAttribute;

            if (displayErrorNumberAttribute != null)
            {
                string displayedValue = string.Empty;
                if (lowerWord != 0)
                {
                    displayedValue = getErrorNumber(lowerWord);
                    if (string.IsNullOrEmpty(displayedValue))
                        displayedValue = String.Format(CultureInfo.InvariantCulture, "E{0:X4}", lowerWord);
                }

                displayErrorNumberAttribute.ChangeFromString(this, displayedValue);
            }
            if (displayErrorNumberAttributeCO != null)
            {
                string displayedValue = string.Empty;
                if (upperWord != 0)
                {
                    displayedValue = getErrorNumber(upperWord);
                    if (string.IsNullOrEmpty(displayedValue))
                        displayedValue = String.Format(CultureInfo.InvariantCulture, "E{0:X4}", upperWord);
                }

                displayErrorNumberAttributeCO.ChangeFromString(this, displayedValue);
            }
            if (longLabelAttribute != null)
            {
                // When both words are zero, the lookup uses key ID_E0000 and shows whatever text
                // that entry has.
                string LongLabel = lowerWord > 0 ? getErrortext(lowerWord) : getErrortext(upperWord);
                longLabelAttribute.ChangeFromString(this, LongLabel);
            }
            if (errorCauseAttribute != null)
            {
                string ErrorMessage = lowerWord > 0 ? getErrorCause(lowerWord) : getErrorCause(upperWord);
                errorCauseAttribute.ChangeFromString(this, ErrorMessage);
            }
            if (errorCorrectionAttribute != null)
            {
                string ErrorMessage = lowerWord > 0 ? getErrorCorrection(lowerWord) : getErrorCorrection(upperWord);
                errorCorrectionAttribute.ChangeFromString(this, ErrorMessage);
            }

            IParameter parameterFaultyHistory = parametersManagerPort.GetElement(FaultHistoryOverviewParameterPath) as IParameter;
            if (parameterFaultyHistory != null)
            {
                IAttribute attribute_errorDescription = parameterFaultyHistory.GetAttribute("ErrorDesciption");
                //Überprüfe, ob es ein Eintrag gibt.
                if ((attribute_errorDescription != null) && (displayErrorNumberAttribute != null))
                {
                    // Copies the displayed number that was just written above into the overview
                    // parameter.
                    attribute_errorDescription.ChangeFromString(null, displayErrorNumberAttribute.AsString());
                }
                IAttribute attribute_errorAdditionalDescription = parameterFaultyHistory.GetAttribute("ErrorAdditionalDesciption");
                //Überprüfe, ob es ein Eintrag gibt.
                if ((attribute_errorAdditionalDescription != null) && (longLabelAttribute != null))
                {
                    attribute_errorAdditionalDescription.ChangeFromString(null, longLabelAttribute.AsString());
                }
            }
        }

        /// <summary>
        /// Returns the entry whose first field equals the id as 2-digit uppercase hex, for example
        /// 0x81 → "81". NUL-separated pieces are joined without separators and trimmed. Returns
        /// null when the id is not present.
        /// </summary>
        private static string GetIdentificationPart(IList<string[]> data, UInt16 index)
        {
            string result = null;
            // The loop stops at the first entry whose id matches, so later duplicates are ignored.
            for (UInt16 i = 0; (i < data.Count) && (result == null); i++)
            {
                string[] line = data[i];
                // Entries are matched on their id text exactly, so ids reported in lowercase hex,
                // such as "8a", would not match.
                string hexIndex = index.ToString("X2");
                if ((line != null) && (hexIndex == line[0]))
                {
                    result = string.Empty;
                    // Empty pieces are dropped, so "AB\0\0CD" gives "ABCD".
                    String[] nameParts = line[1].Split(new char[] { (char)0x00 });
                    for (int j = 0; j < nameParts.GetLength(0); j++)
                    {
                        if (!nameParts[j].Equals(string.Empty))
                        {
                            result += nameParts[j];
                        }
                    }
                }
            }
            if (result != null)
                result = result.Trim();
            return result;
        }

        /// <summary>
        /// Example: 123456789 → "P0123456789" → "P0123.45V67.89". reduceVersion2Num turns that text
        /// back into 123456789.
        /// </summary>
        private static string expandVersion2Str(UInt32 i_versNum)
        {
            // The insert positions assume a 9-digit number. Shorter numbers put the separators
            // elsewhere, and fewer than 7 digits throw ArgumentOutOfRangeException.
            string s_versNum = "P0" + i_versNum;
            s_versNum = s_versNum.Insert(9, ".");
            s_versNum = s_versNum.Insert(7, "V");
            s_versNum = s_versNum.Insert(5, ".");
            return s_versNum;
        }

        /// <summary>
        /// Inserts dots at 12, 10 and 5, working from right to left so that earlier positions stay
        /// valid. The input needs at least 12 characters.
        /// </summary>
        private static string expandCompleteVersion2Formatted(string s_versNum)
        {
            // For example, "P012345V678901" becomes "P012345V6789.01", then "P012345V67.89.01",
            // then "P0123.45V67.89.01".
            s_versNum = s_versNum.Insert(12, ".");
            s_versNum = s_versNum.Insert(10, ".");
            s_versNum = s_versNum.Insert(5, ".");
            return s_versNum;
        }

        /// <summary>
        /// Removes the dots, then keeps only the first 12 characters when the original text was
        /// longer than 12. It then strips 'V' and 'P' and parses the rest as decimal, throwing on
        /// anything else.
        /// </summary>
        private static uint reduceVersion2Num(string i_versStr)    
        {
            string s_versNum = i_versStr;
            s_versNum = s_versNum.Replace(".", string.Empty);
            // The length check uses the text with its dots, but the cut uses the text without
            // them. For example, "P0123.45V67.89.01" becomes "P012345V678901", is cut to
            // "P012345V6789", and gives 123456789.
            if (i_versStr.Length > 12)
            {
                s_versNum = s_versNum.Remove(s_versNum.Length - (s_versNum.Length - 12), s_versNum.Length - 12);
            }
            s_versNum = s_versNum.Replace("V", string.Empty);
            return Convert.ToUInt32(s_versNum.Replace("P", string.Empty));
        }

        /// <summary>
        /// Returns the first match across all devices that offer GetDeviceObjects, or null if there
        /// is none.
        /// </summary>
        private ParametersManager.Valorizations.Parameters.IParameter GetParameterByModbusAdddress(string modbusaddress)
        {

            // Every device brick known to the kernel is searched, in the order the elements
            // provider returns them.
            var foundDevicesAsOderedList = m_systemDevice.Kernel.ElementsProvider.GetElements<DeviceBrick>();

            // try to find parameter by ModbusAddress

            foreach (var device in foundDevicesAsOderedList)
            {
                if (device.SynchronousServiceExists("GetDeviceObjects"))
                {
                    object[] response = device.ExecuteSynchronousDeviceService("GetDeviceObjects", new object[] { "parametersByMbAddress" });  // get parameters by mbAddress

                    // Only slot 1 of the reply is checked; it must be a dictionary keyed by Modbus
                    // address text for the lookup to succeed.
                    if (response != null && response[1] is Dictionary<string, ParametersManager.Valorizations.Parameters.IParameter> &&
                        (response[1] as Dictionary<string, ParametersManager.Valorizations.Parameters.IParameter>).ContainsKey(modbusaddress))
                    {
                        return (response[1] as Dictionary<string, ParametersManager.Valorizations.Parameters.IParameter>)[modbusaddress];
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// For example, "12345" with size 4 gives "1234" and "5"; an empty text gives an empty
        /// list.
        /// </summary>
        private static List<string> SplitIntoChunks(string text, int chunkSize)
        {
            List<string> list = new List<string>();
            for (int i = 0; i < text.Length; i += chunkSize)
            {
                int length = Math.Min(chunkSize, text.Length - i);
                list.Add(text.Substring(i, length));
            }
            return list;
        }

        /// <summary>
        /// Returns "short: long" for the parameter at that address. A missing label leaves its side
        /// empty, and an unknown address gives an empty string.
        /// </summary>
        public string getParmeterInfobyModbusAddress(string modbusaddress)
        {
            ParametersManager.Valorizations.Parameters.IParameter parameter = GetParameterByModbusAdddress(modbusaddress);
            if (parameter == null)
            {
                return string.Empty;
            }

            string shortLabel = string.Empty;
            ParametersManager.Valorizations.Attributes.IExtendedAttribute attribute = parameter.GetAttribute("ShortLabel");
            if (attribute != null)
            {
                shortLabel = attribute.AsDisplayedValue();
            }

            string longLabel = string.Empty;
            ParametersManager.Valorizations.Attributes.IExtendedAttribute longLabelAttribute = parameter.GetAttribute("LongLabel");
            if (longLabelAttribute != null)
            {
                longLabel = longLabelAttribute.AsDisplayedValue();
            }

            return string.Format(CultureInfo.CurrentUICulture, "{0}: {1}", shortLabel, longLabel);
        }

        /// <summary>
        /// Returns the UnitLabel of the parameter at that address, or an empty string when the
        /// parameter or the label is missing.
        /// </summary>
        public string GetParameterUnitsByModbusAddress(string modbusAddress)
        {
            ParametersManager.Valorizations.Parameters.IParameter parameter = GetParameterByModbusAdddress(modbusAddress);
            if (parameter != null)
            {
                IExtendedAttribute parameterLabel = parameter.GetAttribute("UnitLabel");
                if (parameterLabel == null)
                {
                    return string.Empty;
                }
                return parameterLabel.AsString();
            }
            return string.Empty;
        }

        public delegate void FlashProgressNotifier(ushort progress);
    }
}
