/*
 * Checks whether the drive and motor reported by a connected servo drive are supported by the
 * current DTM and agree with the stored topology, then rebuilds the project topology from them.
 * UpdateTopology runs the flow: it prepares the system device, connects or uploads identification,
 * calls CheckTopology, then ApplyTopology, and finally writes the connection info. CheckTopology
 * chains CheckDtm, CheckDrive, CheckMotor and CheckDriveMotorBundle and folds each Matches flag
 * into one result. UpdateTopologyRequired may then show a mismatch dialog and write the user's
 * choice into the System_Temp configuration. Identification values are kept under the Environment
 * physical topology configuration so that the next check can compare against them.
 */
namespace RENLAVO.Servo4Modbus
{
    using System;
    using System.Collections.Generic;
    using System.Globalization;
    using ArchitectureLayer.Architecture;
    using ArchitectureLayer.Services;
    using RENLAVO.FM;
    using RENLAVO.FM.Architecture;

    using RENLAVO.SysDev.Architecture;
    using DefaultServicesModbus;
    using global::Servo4Debug;
    using ParametersManager.Architecture;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Configurations;
    using ParametersManager.Valorizations.Parameters;
    using Servo4utils;

    /// <summary>
    /// Until SetServo4ModbusReference is called, every device query goes to the Servo4Modbus
    /// instance created in the constructor.
    /// </summary>
    public class Servo4UpdateTopologyHelper
    {
        // constants for device module IDs
        private const string DRIVE_MODULE_ID = "Drive";
        private const string MOTOR_MODULE_ID = "Motor";

        // constants for path to attribute in physical topology configuration
        protected const string ATB_DRIVE_FIRMWARE_VERSION = "Drive_Firmware version";
        protected const string ATB_DRIVE_REFERENCE = "Drive_Reference";
        protected const string ATB_MOTOR_FAMILY = "Motor_Family";
        protected const string ATB_MOTOR_REFERENCE = "Motor_Reference";

        // Fields
        private IDeviceBrick deviceBrick;

        /// <summary>
        /// Holds the topology and parameter databases. It is the owner's parent when the owner has
        /// one, otherwise the owner itself, and it is null if that parent is not a
        /// SystemDeviceBrick.
        /// </summary>
        private readonly SystemDeviceBrick systemDevice;

        /// <summary>
        /// Communication and database facade used for every read from the device; it is replaced
        /// through SetServo4ModbusReference.
        /// </summary>
        private Servo4Modbus m_Servo4Modbus;

        /// <summary>
        /// Identifier of the service
        /// For internal use only
        /// </summary>
        protected readonly string serviceId;

        /// <summary>
        /// Connection identifier
        /// </summary>
        protected string m_connectionId;

        /// <summary>
        /// The owner must implement IDeviceBrick. Without a parent it must also be a
        /// SystemDeviceBrick, or the casts throw InvalidCastException.
        /// </summary>
        public Servo4UpdateTopologyHelper(string serviceId, IServiceOwner serviceOwner)
        {
            this.serviceId = serviceId;
            deviceBrick = (IDeviceBrick)serviceOwner;
            // A brick with a parent is a sub-device, so the topology is taken from the parent; the
            // as cast leaves systemDevice null when the parent is of another type.
            if (deviceBrick.ParentDevice != null)
            {
                systemDevice = deviceBrick.ParentDevice as SystemDeviceBrick;
            }
            else
            {
                systemDevice = (SystemDeviceBrick)deviceBrick;
            }

            m_Servo4Modbus = new Servo4Modbus();
        }


        public void SetServo4ModbusReference(Servo4Modbus Servo4Modbus)
        {
            m_Servo4Modbus = Servo4Modbus;
        }

        /// <summary>
        /// Pairs substrings of the DTM domain id with the model name read from the device. For
        /// example, a dtmName containing "28E" with a model containing "LXM28S" satisfies the last
        /// clause. A dtmName containing "28" but not "28E" is accepted only for an LXM28A model.
        /// Any other pairing is logged and returned as NotSupportedTopology.
        /// </summary>
        public SupportedResult CheckDtm(string dtmName)
        {
            string jobModelName = m_Servo4Modbus.GetModelName();

            // The !Contains("28E") guard is needed because every 28E name also contains "28" and
            // would otherwise be accepted for an LXM28A model.
            if ((dtmName.Contains("28") && !dtmName.Contains("28E") && jobModelName.Contains("LXM28A"))
                || (dtmName.Contains("28E") && jobModelName.Contains("LXM28E"))
                || (dtmName.Contains("26") && jobModelName.Contains("LXM26"))
                || (dtmName.Contains("28E-S") && jobModelName.Contains("LXM28S"))
                || (dtmName.Contains("28E") && jobModelName.Contains("LXM28S")))
            {
                return SupportedResult.SupportedTopology;
            }
            else
            {
                TraceError("Physical device (" + jobModelName + ") is not supported by current DTM (" + dtmName + ")");
                return SupportedResult.NotSupportedTopology;
            }
        }

        /// <summary>
        /// Check topology information read from the product with the systemDevice database
        /// The initial flag "supported" can be overridden if the compatibility contract between
        /// drive and motor references is not fulfilled
        /// </summary>
        public SupportedResult CheckTopology(string connectionId, bool updateTopologyIsRequired)
        {
            // Start time for the performance trace; the early returns below skip the trace.
            DateTime initialCheckTopologyTime = DateTime.Now;

            // Supported is never changed below. Only Matches is narrowed, by AND with each
            // sub-check, so a single mismatch makes the whole result not matching.
            SupportedResult supported = new SupportedResult(true, true);
            TopologyInfo topologyInfo = new TopologyInfo();

            // check DTM
            string dtmName = deviceBrick.Kernel.DomainId;
            // An unsupported DTM ends the check before any device database lookup or temp
            // configuration write.
            SupportedResult dtmSupportResult = CheckDtm(dtmName);
            if (!dtmSupportResult.Supported)
            {
                return dtmSupportResult;
            }

            // check drive
            DriveInfo drive = topologyInfo.DriveTopologyInfo;
            // drive refers to the same DriveInfo object as topologyInfo.DriveTopologyInfo. The
            // bundle check and UpdateTopologyRequired read ProductCode, VersionInDevice and
            // TopologySupportedResult through topologyInfo, so they depend on the search filling
            // that object.
            dtmSupportResult = CheckDrive(updateTopologyIsRequired, ref drive);
            // A failed drive lookup does not return early: only its Matches flag is folded in, and
            // the motor and bundle checks still run.
            supported.Matches &= dtmSupportResult.Matches;

            // check motor
            MotorInfo motor = topologyInfo.MotorTopologyInfo;
            // When updateTopologyIsRequired is set, CheckMotor also writes the motor temp values,
            // just as CheckDrive does for the drive.
            dtmSupportResult = CheckMotor(updateTopologyIsRequired, ref motor);
            supported.Matches &= dtmSupportResult.Matches;

            // check drive and motor contract
            dtmSupportResult = CheckDriveMotorBundle(updateTopologyIsRequired, ref topologyInfo);
            supported.Matches &= dtmSupportResult.Matches;

            bool topologyInfoUpdated = true;
            // While a drive restart is running, only a mismatch leads to an update, and it is
            // forced with true whatever the caller passed. If a connection is also being
            // established, the mismatch is reported as supported without any dialog.
            if (systemDevice.Kernel.ServicesManager.IsRunning("RestartDriveService"))
            {
                if (supported.Supported && !supported.Matches)
                {
                    if (systemDevice.Kernel.ServicesManager.IsRunning("Connect"))
                    {
                        return SupportedResult.SupportedTopology;
                    }

                    topologyInfoUpdated = UpdateTopologyRequired(true, topologyInfo);
                    if (!topologyInfoUpdated)
                    {
                        return SupportedResult.NotSupportedTopology;
                    }
                    else
                    {
                        return SupportedResult.SupportedTopology;
                    }
                }
            }
            else
            {
                // Outside a restart the caller's flag decides. A false result means the user
                // cancelled the mismatch dialog or rejected a drive choice, and the topology is
                // then reported as not supported.
                topologyInfoUpdated = UpdateTopologyRequired(updateTopologyIsRequired, topologyInfo);
                if (!topologyInfoUpdated)
                {
                    return SupportedResult.NotSupportedTopology;
                }
            }

            TracePerformanceMeasure("CheckTopology", initialCheckTopologyTime);
            // Reached with Supported true; Matches tells the caller whether drive, motor and
            // bundle all agreed with the current topology.
            return supported;
        }

        /// <summary>
        /// Returns false only when the user cancels the mismatch dialog or rejects the drive
        /// choice; otherwise it returns true. With updateTopologyIsRequired false, nothing is
        /// stored or toggled. With it true, the identification is stored and the grid is toggled
        /// after any dialog, even when there was no mismatch.
        /// </summary>
        private bool UpdateTopologyRequired(bool updateTopologyIsRequired, TopologyInfo topologyInfo)
        {
            if (updateTopologyIsRequired)
            {
                // The dialog is considered only when the drive is supported but not matching, the
                // motor is NotSupported, or the motor is outside the drive's bundle.
                if (!CheckAllDriveModulesSupported(topologyInfo) || !topologyInfo.BundleMatch)
                {
                    topologyInfo.DriveTopologyInfo.SourceToCompare = SourceConfiguration.drive;
                    topologyInfo.DriveTopologyInfo.DtmName = systemDevice.Kernel.DomainId;
                    // The called method returns true when a topology exists and the stored drive
                    // reference, firmware version and motor name all equal the current ones, so
                    // the dialog is skipped for a device already seen. The dialog appears when no
                    // topology exists yet or when any of the three values differs.
                    if (!PhysicalTopologyChangedFromPreviousPhysicalTopology(topologyInfo))
                    {
                        // The result is read as [accepted flag, per-module choices dictionary]. A
                        // null array, or one of any other length, is treated as acceptance with
                        // nothing to apply.
                        object[] topologySelected = m_Servo4Modbus.ShowTopologyMismatchInfo(topologyInfo, m_Servo4Modbus.GetProductCode());

                        if (topologySelected != null && topologySelected.Length == 2)
                        {
                            // Only an explicit false cancels; any other first element goes on to
                            // apply the choices.
                            if (topologySelected[0] is bool && ((bool)topologySelected[0]) == false)
                            {
                                return false;
                            }
                            else
                            {
                                if (!UpdateTopologyTempValues(topologyInfo, topologySelected[1] as Dictionary<string, object[]>))
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }

                // Stored after the dialog so that the next check compares against this device and
                // does not prompt again for it.
                StoreTopologyDataForNextComparison(topologyInfo);
                ToggleTopologyGridColorUpdateRequired();
            }

            return true;
        }

        /// <summary>
        /// Flipping the value instead of setting it makes every call a change, even when the
        /// previous refresh left it true. Nothing happens without a system device or the attribute.
        /// </summary>
        private void ToggleTopologyGridColorUpdateRequired()
        {
            if (systemDevice == null)
            {
                return;
            }

            var toggleAtt = systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#ApplicativeStates|ATB#TopologyGridColorUpdateRequiredToggle");

            // toggle the attribute value so that the physical topology grid is refreshed (to display green or red topology name)
            if (toggleAtt != null)
            {
                toggleAtt.ChangeFrom(this, !toggleAtt.AsBoolean());
            }
        }

        /// <summary>
        /// Writes value into the module's Environment physical topology identification parameter.
        /// For example, ("Drive", "Drive_Reference", v) targets
        /// MDL#Environment|CFG#PhysicalTopology_Identification|PRM#Drive_Identification|ATB#Drive_Reference.
        /// Empty ids, a missing system device or a missing attribute make the call do nothing; the
        /// return value is always empty, and callers ignore it.
        /// </summary>
        private string SetValueToPhysicalTopologyConfiguration(string moduleId, string pathAttId, string value)
        {
            if (string.IsNullOrEmpty(pathAttId) || string.IsNullOrEmpty(moduleId))
            {
                return string.Empty;
            }

            if (systemDevice != null)
            {
                string modulePath = "MDL#Environment|CFG#PhysicalTopology_Identification|PRM#" + moduleId + "_Identification|ATB#" + pathAttId;
                var att = systemDevice.extraDataParametersManager.GetAttribute(modulePath);

                if (att != null)
                {
                    att.ChangeFromString(this, value);
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Reads back, through the same path, what SetValueToPhysicalTopologyConfiguration wrote.
        /// It returns an empty string, not null, for empty ids, a missing system device or a
        /// missing attribute. A value never stored therefore compares equal to an empty current
        /// value but not to a null one.
        /// </summary>
        private string GetValueFromPhysicalTopologyConfiguration(string moduleId, string pathAttId)
        {
            if (string.IsNullOrEmpty(pathAttId) || string.IsNullOrEmpty(moduleId))
            {
                return string.Empty;
            }

            if (systemDevice != null)
            {
                string modulePath = "MDL#Environment|CFG#PhysicalTopology_Identification|PRM#" + moduleId + "_Identification|ATB#" + pathAttId;
                var att = systemDevice.extraDataParametersManager.GetAttribute(modulePath);

                if (att != null)
                {
                    return att.AsString();
                }
            }

            return string.Empty;
        }

        /// <summary>
        /// Saves the drive reference, firmware version and supported flag, and the motor reference
        /// and supported flag. PhysicalTopologyChangedFromPreviousPhysicalTopology and
        /// CopyDefaultValueToDriveParameters read them later. Flags are written as "True" or
        /// "False" with the invariant culture, and the motor counts as supported for any status
        /// other than NotSupported.
        /// </summary>
        private void StoreTopologyDataForNextComparison(TopologyInfo topologyInfo)
        {
            if (topologyInfo == null)
            {
                return;
            }

            if (topologyInfo.DriveTopologyInfo != null)
            {
                // store drive information
                SetValueToPhysicalTopologyConfiguration(DRIVE_MODULE_ID, ATB_DRIVE_REFERENCE, topologyInfo.DriveTopologyInfo.ProductCode);
                SetValueToPhysicalTopologyConfiguration(DRIVE_MODULE_ID, ATB_DRIVE_FIRMWARE_VERSION, topologyInfo.DriveTopologyInfo.VersionInDevice);
                SetValueToPhysicalTopologyConfiguration(DRIVE_MODULE_ID, "ModuleSupported", topologyInfo.DriveTopologyInfo.TopologySupportedResult.Supported.ToString(CultureInfo.InvariantCulture));
            }

            if (topologyInfo.MotorTopologyInfo != null)
            {
                // store motor information
                SetValueToPhysicalTopologyConfiguration(MOTOR_MODULE_ID, ATB_MOTOR_REFERENCE, topologyInfo.MotorTopologyInfo.MotorName);
                SetValueToPhysicalTopologyConfiguration(MOTOR_MODULE_ID, "ModuleSupported", (topologyInfo.MotorTopologyInfo.MotorSupportedStatus != ModuleSuportStatus.NotSupported).ToString(CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Without a created topology it returns false, so a first-time mismatch always reaches the
        /// dialog. The &amp;&amp; chain stops at the first differing value, so the motor name is
        /// compared only after both drive values are equal.
        /// </summary>
        private bool PhysicalTopologyChangedFromPreviousPhysicalTopology(TopologyInfo topologyInfo)
        {
            if (systemDevice.TopologyCreated)
            {
                if (CompareCurrentAndPreviousPhysicalTopology(DRIVE_MODULE_ID, ATB_DRIVE_REFERENCE, topologyInfo.DriveTopologyInfo.ProductCode)
                    && CompareCurrentAndPreviousPhysicalTopology(DRIVE_MODULE_ID, ATB_DRIVE_FIRMWARE_VERSION, topologyInfo.DriveTopologyInfo.VersionInDevice)
                    && CompareCurrentAndPreviousPhysicalTopology(MOTOR_MODULE_ID, ATB_MOTOR_REFERENCE, topologyInfo.MotorTopologyInfo.MotorName))
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// Ordinal, case-sensitive comparison of the stored string with the current one;
        /// string.Equals("", null) is false.
        /// </summary>
        private bool CompareCurrentAndPreviousPhysicalTopology(string moduleId, string compareAttributeId, string valueToCompare)
        {
            string existingValue = GetValueFromPhysicalTopologyConfiguration(moduleId, compareAttributeId);

            // return true only if the stored value equals the current value
            return string.Equals(existingValue, valueToCompare);
        }

        /// <summary>
        /// Returns true when the drive is not in the supported-but-not-matching state and the motor
        /// status is anything but NotSupported. For example, a drive with Supported false gives
        /// driveTopologyMatches true, so an unsupported drive alone does not fail this test.
        /// </summary>
        private static bool CheckAllDriveModulesSupported(TopologyInfo topologyInfo)
        {
            // no mismatch between drive and motor; return true

            // mismatch if(supported & !matches)
            bool driveTopologyMatches = !topologyInfo.DriveTopologyInfo.TopologySupportedResult.Supported || topologyInfo.DriveTopologyInfo.TopologySupportedResult.Matches;

            bool motorIsSupported = ModuleSuportStatus.NotSupported != topologyInfo.MotorTopologyInfo.MotorSupportedStatus;

            return driveTopologyMatches && motorIsSupported;
        }

        /// <summary>
        /// Applies the dialog's per-module choices to the temp configuration. A null dictionary
        /// changes nothing and returns true. It returns false only when the Drive entry's first
        /// element is false while the drive is supported but not matching.
        /// </summary>
        private bool UpdateTopologyTempValues(TopologyInfo topologyInfo, Dictionary<string, object[]> topologySelectedByUser)
        {
            if (topologySelectedByUser != null)
            {
                // With a Drive entry, temp values are rewritten only for a
                // supported-but-not-matching drive, using the chosen drvCharacteristicsS and the
                // firmware version read from the device. An entry that is null, is not two
                // elements long or holds no drvCharacteristicsS leaves the temp drive values
                // unchanged.
                if (topologySelectedByUser.ContainsKey(DRIVE_MODULE_ID))
                {
                    if (topologyInfo.DriveTopologyInfo.TopologySupportedResult.Supported && !topologyInfo.DriveTopologyInfo.TopologySupportedResult.Matches)
                    {
                        object[] driveCompatibilityInfo = topologySelectedByUser[DRIVE_MODULE_ID];
                        if (driveCompatibilityInfo != null && driveCompatibilityInfo.Length == 2)
                        {
                            if (!((bool)driveCompatibilityInfo[0]))
                            {
                                return false;
                            }
                            else
                            {
                                if (driveCompatibilityInfo[1] is Servo4Modbus.drvCharacteristicsS)
                                {
                                    UpdateDriveTempTopology((Servo4Modbus.drvCharacteristicsS)driveCompatibilityInfo[1], topologyInfo.DriveTopologyInfo.VersionInDevice);
                                }
                            }
                        }
                    }
                }
                else // either not supported or supported and doesn't matches
                {
                    // Without a Drive entry, the device's own firmware version and product code
                    // are written; this covers both an unsupported drive and a supported drive
                    // that does not match.
                    if (topologyInfo.DriveTopologyInfo.TopologySupportedResult.Supported && !topologyInfo.DriveTopologyInfo.TopologySupportedResult.Matches
                        || !topologyInfo.DriveTopologyInfo.TopologySupportedResult.Supported)
                    {
                        ChangeValueInTempConfiguration(DRIVE_MODULE_ID, ATB_DRIVE_FIRMWARE_VERSION, topologyInfo.DriveTopologyInfo.VersionInDevice);
                        ChangeValueInTempConfiguration(DRIVE_MODULE_ID, ATB_DRIVE_REFERENCE, m_Servo4Modbus.GetProductCode());
                    }
                }

                // if motor is not supported insert that information in the temp
                if (topologyInfo.MotorTopologyInfo.MotorSupportedStatus == ModuleSuportStatus.NotSupported)
                {
                    // The empty DeviceModuleToLoad clears the motor's module list to a single
                    // empty entry and makes UpdateMotorTempTopology skip the family, so only the
                    // motor reference is written.
                    Servo4Modbus.motorCharacteristicsS motorCharacteristics = new Servo4Modbus.motorCharacteristicsS { DeviceModuleToLoad = string.Empty, Motorname = topologyInfo.MotorTopologyInfo.MotorName };


                    UpdateMotorTempTopology(motorCharacteristics);
                }
            }

            return true;
        }

        /// <summary>
        /// Compares a slot's System_Current entry with newly found values. It checks the first item
        /// of the DeviceModuleToLoad list first and the slot's Reference attribute second. For
        /// example, slotId "Drive" reads CFG#Drive_Current|ATB#DeviceModuleToLoad and then
        /// PRM#Drive_Identification|ATB#Drive_Reference. A missing attribute returns false, which
        /// callers treat as not matching, and an empty list compares as an empty string.
        /// </summary>
        protected virtual bool ModulesToLoadAreMatching(string slotId, string newModuleToLoad, string newReferenceToLoad)
        {
            string pathToModuleToLoad = "MDL#Topology|CFG#System_Current|CFG#" + slotId + "_Current|ATB#DeviceModuleToLoad";
            ListOfStringsAttribute listOfModulesToLoadAttribute = systemDevice.ParametersManager.GetAttribute(pathToModuleToLoad) as ListOfStringsAttribute;

            // Drive_Configuration
            // ListOfStrings;2;DRV#LXM28.D90N4_3.01.19.13.30;DRV#LXM26D10M2D10M3_3.02.17.12.30
            if (listOfModulesToLoadAttribute == null)
            {
                TraceError("Could not find attribute " + pathToModuleToLoad);
                return false;
            }

            string oldModuleToLoad = string.Empty;
            if (listOfModulesToLoadAttribute.Count != 0)
            {
                oldModuleToLoad = listOfModulesToLoadAttribute.GetItem(0);
            }

            // Ordinal equality; the reference is compared only when the modules to load agree.
            bool moduleReferenceMatching = oldModuleToLoad == newModuleToLoad;

            if (!moduleReferenceMatching)
            {
                TraceInfo("Topology update is required for " + slotId + " (old/new = " + oldModuleToLoad + "/" + newModuleToLoad + ")");
                return moduleReferenceMatching;
            }

            string pathToReferenceIdentification = "MDL#Topology|CFG#System_Current|CFG#" + slotId + "_Current|PRM#" + slotId + "_Identification|ATB#" + slotId + "_Reference";
            var referenceIdentificationAttribute = systemDevice.ParametersManager.GetAttribute(pathToReferenceIdentification);

            // Drive Identification Reference 
            // String;3;LXM28.D90N4 
            if (referenceIdentificationAttribute == null)
            {
                TraceError("Could not find attribute " + pathToReferenceIdentification);
                return false;
            }

            string oldReferenceToLoad = string.Empty;
            if (listOfModulesToLoadAttribute.Count != 0)
            {
                oldReferenceToLoad = referenceIdentificationAttribute.AsString();
            }

            moduleReferenceMatching = oldReferenceToLoad == newReferenceToLoad;

            if (!moduleReferenceMatching)
            {
                TraceInfo("Topology update is required for " + slotId + " (old/new = " + oldModuleToLoad + "/" + newModuleToLoad + ")");
            }

            return moduleReferenceMatching;
        }

        /// <summary>
        /// Both trace helpers prefix the service id, so messages can be attributed to their service
        /// in the debug output.
        /// </summary>
        protected void TraceError(string message)
        {
            DebugOutput.WriteError(serviceId + " : " + message);
        }

        protected void TraceInfo(string message)
        {
            DebugOutput.WriteDebug(serviceId + " : " + message);
        }

        /// <summary>
        /// Update the local topology checking which module can be supported in the current companion device
        /// </summary>
        public bool UpdateTopology(UpdateTopologyContext context)
        {
            // prepare the topology BEFORE connecting
            PrepareBeforeUpdateTopology();

            // Returns true only if a connection id is obtained, CheckTopology reports Supported,
            // and ApplyTopology finds a sub-device afterwards. When neither the existing
            // connection nor Connect yields an id, nothing is checked or applied and false is
            // returned.
            bool isUploadSuccessful = false;

            // Looks up the connection of the current deviceBrick. An empty id makes Connect open
            // one below; otherwise UploadIdentification runs over the existing connection with the
            // active protocol before the check.
            SetActiveConnection();

            if (string.IsNullOrEmpty(m_connectionId))
            {
                // if the communication is not established, connect
                m_connectionId = m_Servo4Modbus.Connect(deviceBrick);
            }
            else
            {
                m_Servo4Modbus.UploadIdentification(this.deviceBrick, this.m_connectionId, this.systemDevice.protocolsManager.GetActiveProtocol());
            }

            if (!string.IsNullOrEmpty(m_connectionId))
            {
                // true lets CheckTopology write temp values and reach the mismatch dialog.
                SupportedResult supported = CheckTopology(m_connectionId, true);
                isUploadSuccessful = supported.Supported;

                // Only a SynchronousCall disconnects. A grid refresher call keeps the connection
                // open, and any other context value leaves it open as well.
                if (context == UpdateTopologyContext.TriggeredByPhysicalTopologyGridRefresher)
                {
                    // do not disconnect
                }
                else if (context == UpdateTopologyContext.SynchronousCall)
                {
                    m_Servo4Modbus.Disconnect(deviceBrick);
                }
            }

            // The && skips ApplyTopology when the check did not report Supported, so the system
            // device does not apply the temp topology for an unsupported device.
            bool updatedTopologySuccessful = isUploadSuccessful && ApplyTopology();

            // On success the drive identification is written to the connection info. deviceBrick
            // is then switched to the Drive sub-device, so later SetActiveConnection calls look up
            // that device's connection.
            if (updatedTopologySuccessful)
            {
                // store the new drive infos in the parametersManager
                if (deviceBrick != null && deviceBrick.ParametersManager != null)
                {
                    IParametersManagerPort parameterManagerPort = deviceBrick.ParametersManager;

                    // Each value is written only if its attribute exists and BeautifyString
                    // returns true for it.
                    ChangeConnectionInfo(parameterManagerPort, "SID_DriveSerNo", m_Servo4Modbus.GetSerialNumber());
                    ChangeConnectionInfo(parameterManagerPort, "SID_ProductCode", m_Servo4Modbus.GetProductCode());
                    ChangeConnectionInfo(parameterManagerPort, "SID_Version", m_Servo4Modbus.GetMinorMajorVersion());
                    ChangeConnectionInfo(parameterManagerPort, "SID_Vendor", m_Servo4Modbus.GetVendorName());
                }

                // After updating the topology, the device brick becomes the drive device
                deviceBrick = ServoUtils.GetDevice(systemDevice.Kernel, DRIVE_MODULE_ID);
            }

            return updatedTopologySuccessful;
        }

        /// <summary>
        /// Applies the temp topology to the system device, then fills drive parameters in this
        /// order: drive characteristics, motor characteristics, default values. An empty SubDevices
        /// list after applying counts as failure and skips all three copies.
        /// </summary>
        private bool ApplyTopology()
        {
            DateTime initialApplyTopologyTime = DateTime.Now;

            bool success = true;


            systemDevice.ApplyTopology(true);

            // Check if the Drive module is added
            if (systemDevice.SubDevices.Count == 0)
            {
                success = false;
            }
            else
            {
                // copy drive characteristics to drive parameters
                CopyDriveCharacteristicsToDriveParameters();

                // copy motor characteristics to drive parameters
                CopyMotorCharacteristicsToDriveParameters();

                // Copy default value to drive parameters
                CopyDefaultValueToDriveParameters(true);
            }

            TracePerformanceMeasure("ApplyTopology", initialApplyTopologyTime);

            return success;
        }

        /// <summary>
        /// Passes the drive reference stored by StoreTopologyDataForNextComparison (empty if none
        /// was stored) to the synchronous service that copies default values; modifyValueAttribute
        /// is forwarded unchanged.
        /// </summary>
        private void CopyDefaultValueToDriveParameters(bool modifyValueAttribute)
        {
            Servo4Debug.DebugOutput.WriteInfo("Servo4UpdateTopologyHelper::CopyDefaultValueToDriveParameters(modifyValueAttribute = " + modifyValueAttribute + ")");

            string productCodeWithReference = GetValueFromPhysicalTopologyConfiguration(DRIVE_MODULE_ID, ATB_DRIVE_REFERENCE);

            this.systemDevice.ExecuteSynchronousDeviceService("CopyDefaultValueAccordingDriveReferenceService", productCodeWithReference, modifyValueAttribute);
        }

        /// <summary>
        /// Reads the motor reference from the System_Current topology and finds the entry with that
        /// Motorname in the motor database. It then copies its characteristics into drive
        /// parameters with the MOTACS_ and MOTACS prefixes. Nothing is copied when the reference
        /// attribute is missing.
        /// </summary>
        private void CopyMotorCharacteristicsToDriveParameters()
        {
            IAttribute motorReferenceAttibute = systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Motor_Current|PRM#Motor_Identification|ATB#Motor_Reference");
            if (motorReferenceAttibute != null)
            {
                string motorReference = motorReferenceAttibute.AsString();
                IParameter motorParameter = getMotorParameterOfMotorDatabase(motorReference);
                ServoUtils.CopyDeviceModuleCharacteristicsToDriveParameters(systemDevice.Kernel, motorParameter, "MOTACS_", "MOTACS", "ShortLabel");
            }
        }

        /// <summary>
        /// Same flow as the motor copy, keyed by Drivename in the drive database and using the PA_
        /// and PA prefixes.
        /// </summary>
        private void CopyDriveCharacteristicsToDriveParameters()
        {
            IAttribute driveReferenceAttibute = systemDevice.ParametersManager.GetAttribute("MDL#Topology|CFG#System_Current|CFG#Drive_Current|PRM#Drive_Identification|ATB#Drive_Reference");
            if (driveReferenceAttibute != null)
            {
                string driveReference = driveReferenceAttibute.AsString();
                Servo4utils.ServoUtils.CopyDeviceModuleCharacteristicsToDriveParameters(systemDevice.Kernel, getDriveParameterOfDriveDatabase(driveReference), "PA_", "PA", "ShortLabel");
            }
        }

        /// <summary>
        /// Linear search of the parameters under configurationPath for the first one whose
        /// attributeName attribute equals moduleName. It returns null if the configuration is
        /// missing or nothing matches, and on duplicate names the earliest parameter wins.
        /// </summary>
        private IParameter getModuleParameterOfModuleDatabase(string moduleName, string configurationPath, string attributeName)
        {
            IParameter result = null;
            IConfiguration modulesConfiguration = systemDevice.ParametersManager.GetElement(configurationPath) as IConfiguration;
            if (modulesConfiguration != null)
            {
                foreach (IParameter moduleParameter in modulesConfiguration.GetParameters())
                {
                    IAttribute nameAttribute = moduleParameter.GetAttribute(attributeName);
                    if (nameAttribute.AsString() == moduleName)
                    {
                        result = moduleParameter;
                        break;
                    }
                }
            }

            return result;
        }

        private IParameter getMotorParameterOfMotorDatabase(string motorName)
        {
            return getModuleParameterOfModuleDatabase(motorName, "MDL#Motordatabase|CFG#Motors", "Motorname");
        }

        /// <summary>
        /// Looks up a drive by its Drivename.
        /// </summary>
        private IParameter getDriveParameterOfDriveDatabase(string driveName)
        {
            return getModuleParameterOfModuleDatabase(driveName, "MDL#Drivedatabase|CFG#Drives", "Drivename");
        }

        /// <summary>
        /// Writes one Modbus_Connection attribute under DeviceParameters. BeautifyString takes the
        /// value by ref and gates the write: the possibly changed value is stored only when
        /// BeautifyString returns true and the attribute exists.
        /// </summary>
        private void ChangeConnectionInfo(IParametersManagerPort pm, string connectionInfo, string newValue)
        {
            var connectionInfoAttribute = pm.GetAttribute("MDL#DeviceParameters|CFG#ConnectionInfo|PRM#Modbus_Connection|ATB#" + connectionInfo);

            if (connectionInfoAttribute != null && Servo4Modbus.BeautifyString(ref newValue))
            {
                connectionInfoAttribute.ChangeFromString(this, newValue);
            }
        }

        /// <summary>
        /// Replaces the module's DeviceModuleToLoad list in System_Temp with a single entry; null
        /// becomes an empty string, so the list still holds exactly one item. An empty module id or
        /// a missing attribute is logged and changes nothing.
        /// </summary>
        private void ChangeModuleToLoadInTempConfiguration(string module, string newValue)
        {
            if (string.IsNullOrEmpty(module))
            {
                TraceError("ChangeModuleToLoadInTempConfiguration : The provided module is null");
                return;
            }

            if (newValue == null)
            {
                newValue = string.Empty;
            }

            string pathToModuleToLoad = "MDL#Topology|CFG#System_Temp|CFG#" + module + "_Temp|ATB#DeviceModuleToLoad";
            ListOfStringsAttribute listOfModulesToLoadAttribute = systemDevice.ParametersManager.GetAttribute(pathToModuleToLoad) as ListOfStringsAttribute;

            // Drive_Configuration
            // ListOfStrings;2;DRV#LXM28.D90N4_3.01.19.13.30;DRV#LXM26D10M2D10M3_3.02.17.12.30
            if (listOfModulesToLoadAttribute == null)
            {
                TraceError("ChangeModuleToLoadInTempConfiguration : The attribute \"" + pathToModuleToLoad + "\" does not exist");
                return;
            }

            listOfModulesToLoadAttribute.Clear();
            listOfModulesToLoadAttribute.Add(newValue);
        }

        /// <summary>
        /// Writes one identification value of the module's temp configuration, for example
        /// MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference. Empty values
        /// are ignored, so an empty device value never overwrites an earlier temp value. A missing
        /// attribute is skipped without a trace.
        /// </summary>
        private void ChangeValueInTempConfiguration(string module, string pathToValue, string newValue)
        {
            if (string.IsNullOrEmpty(newValue) || string.IsNullOrEmpty(pathToValue) || string.IsNullOrEmpty(module))
            {
                return;
            }

            IParametersManagerPort pm = systemDevice.ParametersManager;

            IAttribute valueAttribute = pm.GetAttribute("MDL#Topology|CFG#" + module + "_Temp|PRM#" + module + "_Identification|ATB#" + pathToValue);
            if (valueAttribute == null)
            {
                return;
            }

            valueAttribute.ChangeFrom(null, newValue);
        }

        /// <summary>
        /// Sets the motor's temp module to load, then its family and reference. The family is the
        /// first three characters of Motorname and is written only when a module to load is given;
        /// Motorname must then be at least three characters long, or Remove(3) throws.
        /// </summary>
        private void UpdateMotorTempTopology(Servo4Modbus.motorCharacteristicsS motorCharacteristics)
        {
            ChangeModuleToLoadInTempConfiguration(MOTOR_MODULE_ID, motorCharacteristics.DeviceModuleToLoad);

            if (!string.IsNullOrEmpty(motorCharacteristics.DeviceModuleToLoad))
            {
                ChangeValueInTempConfiguration(MOTOR_MODULE_ID, ATB_MOTOR_FAMILY, motorCharacteristics.Motorname.Remove(3));
            }

            ChangeValueInTempConfiguration(MOTOR_MODULE_ID, ATB_MOTOR_REFERENCE, motorCharacteristics.Motorname);
        }

        /// <summary>
        /// Updates the topology infos with drive characteristics
        /// </summary>
        private void UpdateDriveTempTopology(Servo4Modbus.drvCharacteristicsS driveCharacteristics, string driveVersion)
        {
            // LXM28.D60N4_3.01.15.12.30 => return LXM28.D60N4 ; LXMF.D10M2_3.02.19.10.30 => return LXMF.D10M2 ; LXMH.P15M2_90125500.00 => return LXMH.P15M2
            string justReference = driveCharacteristics.DriveID.Substring(3);
            // The reference is cut at the first underscore. With no underscore, or one at index 0,
            // pos is not positive, so Remove(0) yields an empty string, which
            // ChangeValueInTempConfiguration then ignores.
            int pos = justReference.IndexOf('_');
            justReference = justReference.Remove(pos > 0 ? pos : 0);

            // An empty DeviceModuleToLoad still leaves one empty entry in the list, whereas an
            // empty version or reference is skipped.
            ChangeModuleToLoadInTempConfiguration(DRIVE_MODULE_ID, driveCharacteristics.DeviceModuleToLoad);
            ChangeValueInTempConfiguration(DRIVE_MODULE_ID, ATB_DRIVE_FIRMWARE_VERSION, driveVersion);
            ChangeValueInTempConfiguration(DRIVE_MODULE_ID, ATB_DRIVE_REFERENCE, justReference);

            // change the device version to be loaded in topology(if there exists more than 1 version for a drive reference)
            SetValueToPhysicalTopologyConfiguration(DRIVE_MODULE_ID, "UserSelectedVersion", driveCharacteristics.version4Topo);
        }

        /// <summary>
        /// Checks if the drive reference contains the minor.major pair with which the data is saved is supported
        /// </summary>
        private SupportedResult CheckDrive(bool updateTopologyIsRequired, ref DriveInfo driveTopologyInfo)
        {
            // The product code and minor.major version read from the device select the database
            // entry. driveCharacteristics and the caller's DriveInfo are both passed by ref to the
            // search.
            string productCode = m_Servo4Modbus.GetProductCode();
            string minorMajor = m_Servo4Modbus.GetMinorMajorVersion();
            Servo4Modbus.drvCharacteristicsS driveCharacteristics = new Servo4Modbus.drvCharacteristicsS();
            if (!m_Servo4Modbus.searchDrivAndPickCharacteristics(systemDevice.ParametersManager, productCode, minorMajor, ref driveCharacteristics, true, ref driveTopologyInfo))
            {
                TraceError("Database does not contain definition for Drive " + productCode + "/" + minorMajor);
                return SupportedResult.NotSupportedTopology;
            }

            // The temp configuration is written before the comparison, which reads System_Current
            // instead.
            if (updateTopologyIsRequired)
            {
                UpdateDriveTempTopology(driveCharacteristics, driveTopologyInfo.VersionInDevice);
            }

            // Matching requires both the module to load and DISPLAY_PRODUCTCODE to equal the
            // current topology; otherwise the result is TopologyNotMatching.
            if (ModulesToLoadAreMatching(DRIVE_MODULE_ID, driveCharacteristics.DeviceModuleToLoad, driveCharacteristics.DISPLAY_PRODUCTCODE))
            {
                return SupportedResult.SupportedTopology;
            }

            return SupportedResult.TopologyNotMatching;
        }

        /// <summary>
        /// Checks if the motor reference contains the minor.major pair with which the data is saved is supported
        /// </summary>
        private SupportedResult CheckMotor(bool updateTopologyIsRequired, ref MotorInfo motorTopologyInfo)
        {
            // If GetMotorNumber cannot be parsed as a base-10 unsigned integer, the exception is
            // logged and motorNumber stays 0, so the lookup key becomes "00000000".
            uint motorNumber = 0;
            try
            {
                motorNumber = Convert.ToUInt32(m_Servo4Modbus.GetMotorNumber(), 10);
            }
            catch (Exception e)
            {
                Servo4Debug.DebugOutput.WriteException(e);
            }

            TraceInfo(string.Format("Servo4UpdateTopologyHelper.CheckMotor : using motorNumber = {0:D8}", motorNumber));

            Servo4Modbus.motorCharacteristicsS motorCharacteristics = new Servo4Modbus.motorCharacteristicsS();

            // The key is zero-padded to eight digits; for example, motor number 1234 is searched
            // as "00001234".
            if (!m_Servo4Modbus.searchMotorAndPickCharacteristics(systemDevice.ParametersManager, motorNumber.ToString("D8"), ref motorCharacteristics, ref motorTopologyInfo))
            {
                TraceError("Database does not contain definition for Motor " + motorNumber.ToString("D8"));
                return SupportedResult.NotSupportedTopology;
            }

            if (updateTopologyIsRequired)
            {
                UpdateMotorTempTopology(motorCharacteristics);
            }

            if (ModulesToLoadAreMatching(MOTOR_MODULE_ID, motorCharacteristics.DeviceModuleToLoad, motorCharacteristics.Motorname))
            {
                return SupportedResult.SupportedTopology;
            }

            return SupportedResult.TopologyNotMatching;
        }

        /// <summary>
        /// Sets topologyInfo.BundleMatch, which UpdateTopologyRequired reads. A null
        /// supported-motor list, or a motor name not in it, gives BundleMatch false and
        /// TopologyNotMatching. List.Contains needs an exact, case-sensitive name.
        /// </summary>
        private SupportedResult CheckDriveMotorBundle(bool updateTopologyIsRequired, ref TopologyInfo topologyInfo)
        {
            List<string> supportedMotorsList = m_Servo4Modbus.GetSupportedMotorReferenceForADriveReference(topologyInfo.DriveTopologyInfo.ProductCode);

            // check the tempTopology
            if (supportedMotorsList != null && supportedMotorsList.Contains(topologyInfo.MotorTopologyInfo.MotorName))
            {
                topologyInfo.BundleMatch = true;
                return SupportedResult.SupportedTopology;
            }

            topologyInfo.BundleMatch = false;
            return SupportedResult.TopologyNotMatching;
        }

        /// <summary>
        /// UpdateTopology calls this before connecting. PrepareForEditTopology receives true only
        /// while no topology has been created.
        /// </summary>
        private void PrepareBeforeUpdateTopology()
        {
            DateTime initialPrepareBeforeUpdateTopologyTime = DateTime.Now;

            if (!systemDevice.TopologyCreated)
            {
                systemDevice.PrepareForEditTopology(true); // a dialog will be shown from standard code that will prompt to ask if topology has to be changed or not
            }
            else
            {
                systemDevice.PrepareForEditTopology(false); // the dialog will not be shown. from the upload dtm button
            }

            TracePerformanceMeasure("PrepareBeforeUpdateTopology", initialPrepareBeforeUpdateTopologyTime);
        }

        /// <summary>
        /// Shows a stop-icon dialog with one OK button, the resource title, and the header text
        /// followed by message. It then writes the same header and message to the debug output.
        /// </summary>
        private void ShowErrorMessageBox(string message)
        {
            MsgConf messageBoxConfiguration = new MsgConf(MsgIco.STOP, MsgStyle.SPROPERTIES, MsgBt.OKBT, global::Servo4Modbus.Properties.Resources.UpdateTopologyFromPhysical_ShowErrorMessageBox_Title_Text);
            this.systemDevice.FunctionManager.DisplayMessageDialogBox(messageBoxConfiguration, new List<string> { global::Servo4Modbus.Properties.Resources.UpdateTopologyFromPhysical_ShowErrorMessageBox_TextHeader_Text, message });

            Servo4Debug.DebugOutput.WriteDebug(global::Servo4Modbus.Properties.Resources.UpdateTopologyFromPhysical_ShowErrorMessageBox_TextHeader_Text + message);
        }

        /// <summary>
        /// Logs the wall-clock seconds elapsed since initialTime, tagged with the method name and
        /// the service id.
        /// </summary>
        private void TracePerformanceMeasure(string methodName, DateTime initialTime)
        {
            Servo4Debug.DebugOutput.WriteDebug("MEASURING_PERFORMANCE:" + methodName + " in service " + serviceId + " : " + ((DateTime.Now - initialTime).TotalSeconds));
        }

        /// <summary>
        /// Refreshes m_connectionId from the connection registered for the current deviceBrick; an
        /// empty result makes UpdateTopology open a new connection.
        /// </summary>
        public void SetActiveConnection()
        {
            m_connectionId = m_Servo4Modbus.getConnectionId(deviceBrick);
        }
    }
}
