/*
 * Imports a drive configuration file into the system device. The file is read line by line and
 * parsed by Blct1File, and its device family is checked against the current domain. Its drive and
 * motor identification is then written into the temporary topology configuration. When a drive or
 * motor module is unmatched or unsupported, a Servo4Modbus mismatch dialog returns the user's
 * choice, which updates the temporary topology again or stops the import. After the topology is
 * applied, the identification is stored, and parameter values, fault history and dataset data are
 * written into the drive by matching each record's mbAddress to a parameter. BeforeRun must supply
 * the ImportContext, because ExecuteFunction takes the file path and the progress and message
 * callbacks from it.
 */
using ArchitectureLayer.Services;
using ArchitectureLayer.Architecture;
using System;
using System.IO;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Model;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using System.Collections;
using RENLAVO.Servo4Modbus;
using System.Collections.Generic;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using Servo4utils;
using Servo4utils.Import;
using Servo4Import.Properties;
using Servo4Debug;
using Servo4CommonUtils;

namespace Servo4Import
{
    using Servo4Modbus = RENLAVO.Servo4Modbus.Servo4Modbus;
    using DriveInfo = RENLAVO.Servo4Modbus.DriveInfo;

    /// <summary>
    /// The fields carry the import context from BeforeRun into ExecuteFunction. The device and the
    /// Servo4Modbus helper are created on the first execution and reused on later runs.
    /// </summary>
    public class Servo4ImportFunction : FunctionService
    {
        /// <summary>
        /// Module names that are formatted into paths such as CFG#Drive_Temp and
        /// PRM#Motor_Identification, and used as keys of SubDevices and of the user's topology
        /// selection.
        /// </summary>
        const string DRIVE_MODULE_NAME = "Drive";
        const string MOTOR_MODULE_NAME = "Motor";
        /// <summary>
        /// Slot names used only by the slot identification helpers.
        /// </summary>
        const string Slot1_MODULE_NAME = "Slot1";
        const string Slot2_MODULE_NAME = "Slot2";
        const string Slot3_MODULE_NAME = "Slot3";

        /// <summary>
        /// Created and initialised from the system device on the first ExecuteFunction call, then
        /// kept for later runs.
        /// </summary>
        Servo4Modbus Servo4Modbus;
        /// <summary>
        /// Taken from the service owner by an as cast; it stays null when the owner is not a
        /// SystemDeviceBrick, and ExecuteFunction then returns false.
        /// </summary>
        SystemDeviceBrick systemDeviceBrick;
        /// <summary>
        /// Set only in BeforeRun. ExecuteFunction dereferences it directly, so the first BeforeRun
        /// argument must be an ImportContext.
        /// </summary>
        ImportContext importContext;
        
        /// <summary>
        /// The owner passed here is what ExecuteFunction later casts to the system device.
        /// </summary>
        public Servo4ImportFunction(IArchitectureElement serviceOwner)
            : base("Servo4ImportFunction", "Servo4ImportFunction", serviceOwner)
        {
        }

        /// <summary>
        /// A first argument of another type sets the field to null through the as cast. Null or
        /// empty arguments leave the previous context in place.
        /// </summary>
        public override bool BeforeRun(params object[] arguments)
        {
            if (arguments != null
                && arguments.Length > 0
                && arguments[0] != null)
            {
                importContext = arguments[0] as ImportContext;
            }
            
            return base.BeforeRun(arguments);
        }

        #region AfterRun Block

        /// <summary>
        /// Adds nothing to the base behaviour.
        /// </summary>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            return base.AfterRun(interupted, arguments);
        }

        #endregion

        /// <summary>
        /// True when the drive is either not supported at all or supported and matching, and the
        /// motor status is anything but NotSupported. Example: Supported true with Matches false
        /// gives false and opens the mismatch dialog, while Supported false passes the drive check
        /// whatever Matches holds.
        /// </summary>
        bool CheckAllDriveModulesSupported(TopologyInfo topologyInfo)
        {
            return (!topologyInfo.DriveTopologyInfo.TopologySupportedResult.Supported || topologyInfo.DriveTopologyInfo.TopologySupportedResult.Matches)
                    && topologyInfo.MotorTopologyInfo.MotorSupportedStatus != ModuleSuportStatus.NotSupported;
        }
         

        /// <summary>
        /// Writes a drive picked by the user in the mismatch dialog into the temporary drive
        /// topology: its reference, its version4Topo as firmware version and its module to load.
        /// </summary>
        void UpdateDriveTempTopology(Servo4Modbus.drvCharacteristicsS driveCharacteristics)
        {
            IConfiguration systemTempConfiguration = this.systemDeviceBrick.ParametersManager.GetElement("MDL#Topology|CFG#System_Temp") as IConfiguration;

            // The reference drops the first three characters of DriveID and is then cut at the
            // first underscore: 'ABCXY123_01' gives 'XY123_01' and then 'XY123'. An underscore at
            // position 0 of the remainder is not cut, because only index > 0 counts.
            string driveRef = driveCharacteristics.DriveID.Substring(3);
            int index = driveRef.IndexOf('_');
            if (index > 0)
            {
                driveRef = driveRef.Remove(index);
            }

            UpdateDeviceReference(systemTempConfiguration, DRIVE_MODULE_NAME, driveRef);
            UpdateDeviceFirmwareVersion(systemTempConfiguration, DRIVE_MODULE_NAME, driveCharacteristics.version4Topo);
            UpdateDeviceModuleToLoad(systemTempConfiguration, DRIVE_MODULE_NAME, driveCharacteristics.DeviceModuleToLoad);
        }

        /// <summary>
        /// Writes motor data into the temporary motor topology. The family is the first three
        /// characters of the motor name when a module to load is given, e.g. 'ABC1234' gives 'ABC',
        /// and empty otherwise. The reference is always the full motor name.
        /// </summary>
        void UpdateMotorTempTopology(Servo4Modbus.motorCharacteristicsS motorCharacteristics)
        {
            IConfiguration systemTempConfiguration = this.systemDeviceBrick.ParametersManager.GetElement("MDL#Topology|CFG#System_Temp") as IConfiguration;
            UpdateDeviceModuleToLoad(systemTempConfiguration, MOTOR_MODULE_NAME, motorCharacteristics.DeviceModuleToLoad);

            if (!string.IsNullOrEmpty(motorCharacteristics.DeviceModuleToLoad))
            {
                string motorFamilly = motorCharacteristics.Motorname.Remove(3);
                UpdateDeviceFamily(systemTempConfiguration, MOTOR_MODULE_NAME, motorFamilly);
            }
            else
            {
                UpdateDeviceFamily(systemTempConfiguration, MOTOR_MODULE_NAME, string.Empty);
            }
            UpdateDeviceReference(systemTempConfiguration, MOTOR_MODULE_NAME, motorCharacteristics.Motorname);
        }


        /// <summary>
        /// Applies the user's choices from the mismatch dialog to the temporary topology. It
        /// returns false only when the user declined the proposed drive. A null selection changes
        /// nothing and returns true.
        /// </summary>
        bool UpdateTopologyTempValues(TopologyInfo topologyInfo, Dictionary<string, object[]> topologySelectedByUser)
        {
            if (topologySelectedByUser != null)
            {
                // The drive entry is used only when the drive is supported but does not match. It
                // must be a two-element array: an accept flag and the chosen drive
                // characteristics.
                if (topologySelectedByUser.ContainsKey(DRIVE_MODULE_NAME)
                    && topologyInfo.DriveTopologyInfo.TopologySupportedResult.Supported
                    && (!topologyInfo.DriveTopologyInfo.TopologySupportedResult.Matches))
                {
                    object[] driveState = topologySelectedByUser[DRIVE_MODULE_NAME];
                    if (driveState != null
                        && driveState.Length == 2)
                    {
                        // A false flag means the drive was declined, so the caller must not apply
                        // the topology. Returning here also skips the motor step below.
                        if(!(bool)driveState[0])
                        {
                            return false;
                        }
                        // If the second element is not a drvCharacteristicsS, a default instance
                        // is written instead.
                        UpdateDriveTempTopology(driveState[1] as Servo4Modbus.drvCharacteristicsS? ?? new Servo4Modbus.drvCharacteristicsS());
                    }
                }

                // An unsupported motor is written with an empty module to load, which also clears
                // its family, while its reference keeps the motor name from the topology info.
                if (topologyInfo.MotorTopologyInfo.MotorSupportedStatus == ModuleSuportStatus.NotSupported)
                {
                    Servo4Modbus.motorCharacteristicsS motorCharacteristics = new Servo4Modbus.motorCharacteristicsS();
                    motorCharacteristics.DeviceModuleToLoad = string.Empty;
                    motorCharacteristics.Motorname = topologyInfo.MotorTopologyInfo.MotorName;
                    UpdateMotorTempTopology(motorCharacteristics);
                }
            }
            return true;
        }
        
        /// <summary>
        /// Runs the whole import and returns true only when the topology was applied. Each failure
        /// after the file has been read sends a 100 percent progress event with empty text, then a
        /// message, and returns false. Errors raised by File.ReadAllLines are not caught here.
        /// </summary>
        protected override bool ExecuteFunction()
        {
            #region Init local data

            // The device and Servo4Modbus are set up once and reused on later runs of the same
            // service.
            if (systemDeviceBrick == null)
            {
                systemDeviceBrick = this.owner as SystemDeviceBrick;
            }
            if (Servo4Modbus == null)
            {
                Servo4Modbus = new Servo4Modbus();
                Servo4Modbus.InitializeFromDevice(systemDeviceBrick, true);
            }
            
            // Stops before any progress event is sent when no system device is available.
            if (systemDeviceBrick == null
                || Servo4Modbus == null)
            {
                return false;
            }

            // The search calls below fill these info objects through ref parameters. They are
            // grouped in topologyInfo for the support check, the mismatch dialog and the stored
            // identification data.
            DriveInfo driveTopologyInfo = new DriveInfo();
            MotorInfo motorTopologyInfo = new MotorInfo();
            TopologyInfo topologyInfo = new TopologyInfo()
            {
                DriveTopologyInfo = driveTopologyInfo, 
                MotorTopologyInfo = motorTopologyInfo
            };

            #endregion

            #region Read Blct1 file

            // Progress handlers are called with BeginInvoke, so they run asynchronously and the
            // import does not wait for them. The percentages rise from 10 through 95 and end at
            // 100.
            if (importContext.ProgressEventHandler != null)
            {
                importContext.ProgressEventHandler.BeginInvoke(new ProgressEventArgs(Resources.READ_CONTENT_Text, 10), null, null);
            }
            
            string[] lines = File.ReadAllLines(importContext.FileToImport);

            #endregion

            #region Read file and check driver compatibility
            
            if (importContext.ProgressEventHandler != null)
            {
                importContext.ProgressEventHandler.BeginInvoke(new ProgressEventArgs(Resources.CHECK_DTM_TOPO_SUPPORT_Text, 20), null, null);
            }

            Blct1File blct1File = new Blct1File();
            // Module versions from the system environment are copied into the parser before
            // ReadFromContent runs, so they are already present while the content is parsed.
            FillModuleVersions(blct1File);
            // A false result ends the import with the file incompatibility message in the last
            // else branch.
            if (blct1File.ReadFromContent(lines))
            {
                #region Driver exists

                string dtmFamily = blct1File.DtmFamily;
                if (!string.IsNullOrEmpty(dtmFamily))
                {
                    // The file's device family must be the suffix of the current domain id; e.g.
                    // family 'X12' matches any domain id ending in 'X12'.
                    if (this.kernel.DomainId.EndsWith(dtmFamily))
                    {
                        // The argument is true only when no topology has been created yet for this
                        // device.
                        systemDeviceBrick.PrepareForEditTopology(!systemDeviceBrick.TopologyCreated);
                        
                        #region build lines for motor and drive tmp configurations
                        // Drive and motor identification are written into this temporary
                        // configuration before the topology is applied.
                        IConfiguration systemTempConfiguration = this.systemDeviceBrick.ParametersManager.GetElement("MDL#Topology|CFG#System_Temp") as IConfiguration;

                        if (importContext.ProgressEventHandler != null)
                        {
                            importContext.ProgressEventHandler.BeginInvoke(new ProgressEventArgs(Resources.APPLY_DEVICE_ID_Text, 30), null, null);
                        }
                        // Drive before motor. Each call also fills its info object through ref for
                        // the support check that follows.
                        ApplyDriveIdentificationData(systemTempConfiguration, blct1File, ref driveTopologyInfo);
                        
                        if (importContext.ProgressEventHandler != null)
                        {
                            importContext.ProgressEventHandler.BeginInvoke(new ProgressEventArgs(Resources.APPLY_MOTOR_ID_Text, 40), null, null);
                        }
                        // A motor type from the file with no database match leaves the temporary
                        // motor topology untouched.
                        ApplyMotorIdentificationData(systemTempConfiguration, blct1File, ref motorTopologyInfo);
                        #endregion

                        if (importContext.ProgressEventHandler != null)
                        {
                            importContext.ProgressEventHandler.BeginInvoke(new ProgressEventArgs(Resources.APPLY_TOPO_Text, 80), null, null);
                        }

                        // Nullable, but always assigned on every path here, so reading Value below
                        // cannot fail.
                        bool? applyTopology = true;

                        // Only an unmatched or unsupported module opens the mismatch dialog.
                        // Otherwise the temporary topology is applied as read from the file.
                        if (!CheckAllDriveModulesSupported(topologyInfo))
                        {
                            // Marks the file's topology as the source compared in the dialog.
                            topologyInfo.DriveTopologyInfo.SourceToCompare = SourceConfiguration.TopologyInFile;
                            // The dialog result is expected as two elements: whether the user
                            // accepted, and the per-module selection dictionary. Any other shape,
                            // or null, leaves applyTopology true.
                            object[] driveStateOutput = Servo4Modbus.ShowTopologyMismatchInfo(topologyInfo, blct1File.Reference);
                            
                            if (driveStateOutput != null
                            && driveStateOutput.Length == 2
                            )
                            {
                                // Only a real bool in the first element counts. A false value
                                // marks the topology as not to be applied.
                                if (driveStateOutput[0] is bool
                                && !(bool)driveStateOutput[0])
                                {
                                    applyTopology = false;
                                }
                                // Runs even after the user declined, so the temporary values are
                                // still updated before the failure branch returns false.
                                if (!UpdateTopologyTempValues(topologyInfo, driveStateOutput[1] as Dictionary<string, object[]>))
                                {
                                    applyTopology = false;
                                }
                            }
                        }
                        // Any refusal from the dialog or from the user's drive choice ends in the
                        // else branch with the fixed failure message.
                        if (applyTopology.Value)
                        {
                            // After applying, the identification is recorded and the grid toggle
                            // is flipped, in that order, before any drive data is loaded.
                            systemDeviceBrick.ApplyTopology(false);

                            StoreTopologyDataForNextComparison(topologyInfo);

                            ToggleTopologyGridColorUpdateRequired();
                            // Parameter, fault and dataset loading need a Drive sub-device that is
                            // a DeviceBrick. Without one, the import still ends with the success
                            // event and returns true.
                            if (this.systemDeviceBrick.SubDevices.ContainsKey(DRIVE_MODULE_NAME))
                            {
                                DeviceBrick drive = this.systemDeviceBrick.SubDevices[DRIVE_MODULE_NAME] as DeviceBrick;
                                if (drive != null)
                                {
                                    #region Load process parameters
                                    if (importContext.ProgressEventHandler != null)
                                    {
                                        importContext.ProgressEventHandler.BeginInvoke(new ProgressEventArgs(Resources.LOAD_PARAMETERS_Text, 85), null, null);
                                    }
                                    // Parameters first, then the fault history, then the dataset
                                    // data, which Blct1File writes into the drive itself.
                                    LoadParameters(drive, blct1File);
                                    #endregion
                                    #region Load faults
                                    if (importContext.ProgressEventHandler != null)
                                    {
                                        importContext.ProgressEventHandler.BeginInvoke(new ProgressEventArgs(Resources.LOAD_FAULTS_Text, 90), null, null);
                                    }
                                    LoadFaults(drive, blct1File);
                                    #endregion
                                    #region Load MSM
                                    if (importContext.ProgressEventHandler != null)
                                    {
                                        importContext.ProgressEventHandler.BeginInvoke(new ProgressEventArgs(Resources.LOAD_MSM_Text, 95), null, null);
                                    }
                                    if (blct1File != null)
                                    {
                                        blct1File.LoadMSMData(drive);
                                    }
                                    #endregion
                                }
                            }
                        }
                        else
                        {
                            // Closes the progress display with an empty text before the message,
                            // as every failure branch below also does.
                            if (importContext.ProgressEventHandler != null)
                            {
                                importContext.ProgressEventHandler.BeginInvoke(new ProgressEventArgs("", 100), null, null);
                            }
                            // Display message
                            if (importContext.MessageEventHandler != null)
                            {
                                // This message text is fixed, unlike the resource texts used by
                                // the other failures.
                                importContext.MessageEventHandler.BeginInvoke(this, new MessageEventArgs("Applying Topology Failed"), null, null);
                            } 
                            return false;
                        }
                    }
                    else
                    {
                        if (importContext.ProgressEventHandler != null)
                        {
                            importContext.ProgressEventHandler.BeginInvoke(new ProgressEventArgs("", 100), null, null);
                        }
                        // Display message
                        if (importContext.MessageEventHandler != null)
                        {
                            // Reached when the file's family is not the suffix of the current
                            // domain id.
                            importContext.MessageEventHandler.BeginInvoke(this, new MessageEventArgs(Resources.FILE_INCOMPATIBILITY_Text), null, null);
                        }
                        return false;
                    }
                }
                else
                {
                    if (importContext.ProgressEventHandler != null)
                    {
                        importContext.ProgressEventHandler.BeginInvoke(new ProgressEventArgs("", 100), null, null);
                    }
                    // Display message
                    if (importContext.MessageEventHandler != null)
                    {
                        // Reached when the parsed file carries no device family.
                        importContext.MessageEventHandler.BeginInvoke(this, new MessageEventArgs(Resources.IMPORT_FAILED_DEVICE_FAMILY_NOT_FOUND), null, null);
                    }
                    return false;
                }

                #endregion
            }
            else
            {
                if (importContext.ProgressEventHandler != null)
                {
                    importContext.ProgressEventHandler.BeginInvoke(new ProgressEventArgs("", 100), null, null);
                }
                // Display message
                if (importContext.MessageEventHandler != null)
                {
                    // Reached when ReadFromContent rejects the file content.
                    importContext.MessageEventHandler.BeginInvoke(this, new MessageEventArgs(Resources.FILE_INCOMPATIBILITY_Text), null, null);
                }
                return false;
            }

            if (importContext.ProgressEventHandler != null)
            {
                importContext.ProgressEventHandler.BeginInvoke(new ProgressEventArgs(Resources.IMPORT_SUCCESS_Text, 100), null, null);
            }

            #endregion

            return true;
        }

        /// <summary>
        /// Inverts the boolean attribute, so it changes on every call whatever value it held
        /// before. Without a device or the attribute, nothing happens.
        /// </summary>
        private void ToggleTopologyGridColorUpdateRequired()
        {
            if (this.systemDeviceBrick == null)
            {
                return;
            }

            IAttribute apStateAttribute = this.systemDeviceBrick.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#ApplicativeStates|ATB#TopologyGridColorUpdateRequiredToggle");
            if (apStateAttribute != null)
            {
                apStateAttribute.ChangeFrom(this, !apStateAttribute.AsBoolean());
            }
        }

        /// <summary>
        /// Writes one identification attribute of the physical topology in the system's extra data
        /// and always returns an empty string. Example: moduleId 'Drive' with pathAttId
        /// 'Drive_Reference' addresses PRM#Drive_Identification|ATB#Drive_Reference. Empty ids or a
        /// missing attribute leave everything unchanged.
        /// </summary>
        string SetValueToPhysicalTopologyConfiguration(string moduleId, string pathAttId, string value)
        {
            if (string.IsNullOrEmpty(pathAttId) || string.IsNullOrEmpty(moduleId))
            {
                return string.Empty;
            }

            if (this.systemDeviceBrick != null)
            {
                IAttribute pt_att = this.systemDeviceBrick.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#PhysicalTopology_Identification|PRM#" + moduleId + "_Identification|ATB#" + pathAttId);
                if (pt_att != null)
                {
                    pt_att.ChangeFromString(this, value);
                }
            }
            return string.Empty;
        }


        /// <summary>
        /// Records the drive reference, firmware version and support flag, and the motor name and
        /// support flag, in the physical topology configuration. Booleans are written with the
        /// invariant culture as 'True' or 'False'.
        /// </summary>
        void StoreTopologyDataForNextComparison(TopologyInfo topologyInfo)
        {
            if(topologyInfo == null)
            {
                return;
            }

            if (topologyInfo.DriveTopologyInfo != null)
            {
                SetValueToPhysicalTopologyConfiguration(DRIVE_MODULE_NAME, "Drive_Reference", topologyInfo.DriveTopologyInfo.ProductCode);
                SetValueToPhysicalTopologyConfiguration(DRIVE_MODULE_NAME, "Drive_Firmware version", topologyInfo.DriveTopologyInfo.VersionInDevice);
                SetValueToPhysicalTopologyConfiguration(DRIVE_MODULE_NAME, "ModuleSupported", topologyInfo.DriveTopologyInfo.TopologySupportedResult.Supported.ToString(System.Globalization.CultureInfo.InvariantCulture));
            }

            if(topologyInfo.MotorTopologyInfo != null)
            {
                SetValueToPhysicalTopologyConfiguration(MOTOR_MODULE_NAME, "Motor_Reference", topologyInfo.MotorTopologyInfo.MotorName);
                // The motor flag is true for any status other than NotSupported, so partially
                // supported states are stored as supported.
                SetValueToPhysicalTopologyConfiguration(MOTOR_MODULE_NAME, "ModuleSupported", (topologyInfo.MotorTopologyInfo.MotorSupportedStatus != ModuleSuportStatus.NotSupported).ToString(System.Globalization.CultureInfo.InvariantCulture));
            }
        }

        /// <summary>
        /// Maps fault mbAddresses to parameter ids using Fault-0 only. LoadFaults applies this one
        /// map to every Fault-N configuration, so all of them must use the same parameter ids.
        /// </summary>
        static Dictionary<ushort, string> BuildFaultMbAddressToParameterIdTable(IParametersManagerPort drivePM)
        {
            return BuildMbAddressToParameterIdTable(drivePM, "MDL#DeviceParameters|CFG#Fault-0");
        }
        /// <summary>
        /// The same mapping for dataset parameters, taken from DataSet00 and applied by LoadMSMData
        /// to every dataset.
        /// </summary>
        internal static Dictionary<ushort, string> BuildMSMMbAddressToParameterIdTable(IParametersManagerPort drivePM)
        {
            return BuildMbAddressToParameterIdTable(drivePM, "MDL#DeviceParameters|CFG#Main|CFG#DataSets|CFG#DataSet00");
        }

        /// <summary>
        /// Builds the map from the direct parameters of one configuration only; sub-configurations
        /// are not visited. Parameters with no UInt16 mbAddress, or with address 0, are logged and
        /// skipped. A missing configuration gives an empty map.
        /// </summary>
        static Dictionary<ushort, string> BuildMbAddressToParameterIdTable(IParametersManagerPort drivePM, string configurationPath)
        {
            Dictionary<ushort, string> mbAddressesToProcessParameterIds = new Dictionary<ushort, string>();

            IConfiguration configuration = drivePM.GetElement(configurationPath) as IConfiguration;
            if (configuration != null)
            {
                foreach (IParameter processParameter in configuration.GetParameters())
                {
                    UInt16Attribute mbAddressAttribute = processParameter.GetAttribute("mbAddress") as UInt16Attribute;
                    if (mbAddressAttribute != null)
                    {
                        ushort mbAddress = mbAddressAttribute.Value;
                        if (mbAddress != 0)
                        {
                            // Dictionary.Add throws ArgumentException when two parameters share
                            // the same non-zero address.
                            mbAddressesToProcessParameterIds.Add(mbAddress, processParameter.Id);
                        }
                        else
                        {
                            DebugOutput.WriteError("Servo4ImportFucntion : " + configuration.Id + " : mbAddress not set (0) in parameter " + processParameter.Id);
                        }
                    }
                    else
                    {
                        DebugOutput.WriteError("Servo4ImportFucntion : " + configuration.Id + " : missing mbAddress attribute in parameter " + processParameter.Id);
                    }
                }
            }

            return mbAddressesToProcessParameterIds;
        }


        /// <summary>
        /// Collects the Value attribute of every parameter in the configuration and, recursively,
        /// in all its sub-configurations into the caller's dictionary. The first attribute found
        /// for an address is kept and later ones are only logged. Parameters lacking either
        /// attribute are skipped without a log entry.
        /// </summary>
        static void BuildMbAddressToValueAttributeTable(IConfiguration configuration, IDictionary<ushort, IAttribute> valueAttributes)
        {
            foreach (IParameter processParameter in configuration.GetParameters())
            {
                UInt16Attribute mbAddressAttribute = processParameter.GetAttribute("mbAddress") as UInt16Attribute;
                IExtendedAttribute valueAttribute = processParameter.GetAttribute("Value");
                if (mbAddressAttribute != null && valueAttribute != null)
                {
                    ushort mbAddress = mbAddressAttribute.Value;
                    if (mbAddress != 0)
                    {
                        if (!valueAttributes.ContainsKey(mbAddress))
                        {
                            valueAttributes.Add(mbAddress, valueAttribute);
                        }
                        else
                        {
                            DebugOutput.WriteError("Servo4ImportFucntion : GetValueAttributes : mbAddress already found (" + mbAddress + ")");
                        }
                    }
                    else
                    {
                        DebugOutput.WriteError("Servo4ImportFucntion : GetValueAttributes : mbAddress not set (0) in parameter " + processParameter.Id);
                    }
                }
            }

            // Parameters of this level are added before those of its sub-configurations, so they
            // win when an address repeats.
            foreach (IConfiguration subConfiguration in configuration.GetSubConfigurations())
            {
                BuildMbAddressToValueAttributeTable(subConfiguration, valueAttributes);
            }
        }


        #region Identification data

        /// <summary>
        /// Looks the file's motor type up through Servo4Modbus and, on a match, writes family,
        /// reference and module to load into the temporary motor topology. The type is formatted as
        /// eight zero-padded digits: 1234 becomes '00001234', and the parameter key becomes
        /// 'ID_00001234'.
        /// </summary>
        void ApplyMotorIdentificationData(IConfiguration systemTempConfiguration, Blct1File blct1File, ref MotorInfo motorTopologyInfo)
        {
            string motorFamilyName = string.Empty;
            string configurationName = string.Empty;

            UInt32 motorType = Convert.ToUInt32(blct1File.MotorType);

            Servo4Modbus.motorCharacteristicsS motorCharacteristics = new Servo4Modbus.motorCharacteristicsS();
            bool motorMatchFound = Servo4Modbus.searchMotorAndPickCharacteristics(systemDeviceBrick.ParametersManager, motorType.ToString("D8"), ref motorCharacteristics, ref motorTopologyInfo);

            // Without a match nothing is written, and the motor info holds only what the search
            // filled in.
            if (motorMatchFound)
            {
                IGroup mdb = this.systemDeviceBrick.ParametersManager.GetElement("MDL#Motordatabase|GRP#All") as IGroup;
                if (mdb != null)
                {
                    // The first subgroup that contains the key gives the family (its id) and the
                    // motor name. If none does, both stay empty, and the reference is then stored
                    // as 'empty'.
                    foreach (IGroup childGroup in mdb.GetSubgroups())
                    {
                        #region Get Motor characteristics
                        string motorKeyName = "ID_" + motorType.ToString("D8");
                        IParameter motorParam = childGroup.GetParameter(motorKeyName);
                        if (motorParam != null)
                        {
                            motorFamilyName = childGroup.Id;
                            configurationName = motorParam.GetAttribute("Motorname").AsString();
                            break;
                        }
                        #endregion
                    }
                }

                UpdateDeviceFamily(systemTempConfiguration, MOTOR_MODULE_NAME, motorFamilyName);

                UpdateDeviceReference(systemTempConfiguration, MOTOR_MODULE_NAME, configurationName);

                UpdateDeviceModuleToLoad(systemTempConfiguration, MOTOR_MODULE_NAME, motorCharacteristics.DeviceModuleToLoad);
            }
        }

        /// <summary>
        /// Searches the drive by the file's reference and firmware version. Only on a match are
        /// reference, firmware version and module to load written to the temporary drive topology;
        /// the drive info is filled through ref either way by the search.
        /// </summary>
        void ApplyDriveIdentificationData(IConfiguration systemTempConfiguration, Blct1File blct1File, ref DriveInfo driveTopologyInfo)
        {
            if (systemTempConfiguration == null)
            {
                return;
            }

            Servo4Modbus.drvCharacteristicsS driveCharacteristics = new Servo4Modbus.drvCharacteristicsS();
            bool deriveMatchFound = Servo4Modbus.searchDrivAndPickCharacteristics(systemDeviceBrick.ParametersManager, blct1File.Reference, blct1File.FirmwareVersion, ref driveCharacteristics, true, ref driveTopologyInfo);
            
            if (deriveMatchFound)
            {

                UpdateDeviceReference(systemTempConfiguration, DRIVE_MODULE_NAME, blct1File.Reference);
                UpdateDeviceFirmwareVersion(systemTempConfiguration, DRIVE_MODULE_NAME, blct1File.FirmwareVersion);
                UpdateDeviceModuleToLoad(systemTempConfiguration, DRIVE_MODULE_NAME, driveCharacteristics.DeviceModuleToLoad);

            }

        }
        #endregion
        #region Temp Topology
        /// <summary>
        /// Writes the reference attribute of a module's temporary topology; a null or empty
        /// reference is stored as the text 'empty'. For deviceId 'Motor', the path is
        /// CFG#Motor_Temp|PRM#Motor_Identification|ATB#Motor_Reference.
        /// </summary>
        void UpdateDeviceReference(IConfiguration systemTempConfiguration, string deviceId, string reference)
        {
            if (systemTempConfiguration == null)
            {
                return;
            }

            StringAttribute referenceAttr = systemTempConfiguration.GetChild(string.Format("CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_Reference", deviceId)) as StringAttribute;
            if (referenceAttr != null)
            {
                if (string.IsNullOrEmpty(reference))
                {
                    reference = "empty";
                }
                referenceAttr.ChangeFrom(this, reference);
            }
        }
        /// <summary>
        /// Writes the firmware version as given, including an empty value. A missing configuration
        /// or attribute leaves it unchanged.
        /// </summary>
        void UpdateDeviceFirmwareVersion(IConfiguration systemTempConfiguration, string deviceId, string firmwareVersion)
        {
            if (systemTempConfiguration == null)
            {
                return;
            }

            StringAttribute firmwareAttr = systemTempConfiguration.GetChild(string.Format("CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_Firmware version", deviceId)) as StringAttribute;
            if (firmwareAttr != null)
            {
                firmwareAttr.ChangeFrom(this, firmwareVersion);
            }
        }
        /// <summary>
        /// Replaces the module list with exactly one entry, which may be an empty string.
        /// </summary>
        void UpdateDeviceModuleToLoad(IConfiguration systemTempConfiguration, string deviceId, string deviceModuleToLoad)
        {
            ListOfStringsAttribute deviceModuleToLoadAttr = systemTempConfiguration.GetChild(string.Format("CFG#{0}_Temp|ATB#DeviceModuleToLoad", deviceId)) as ListOfStringsAttribute;
            if (deviceModuleToLoadAttr != null)
            {
                deviceModuleToLoadAttr.Clear();
                deviceModuleToLoadAttr.Add(deviceModuleToLoad);
            }
        }
        /// <summary>
        /// Sets the family attribute of the named module's temporary topology. Unlike the reference
        /// writer, it stores an empty value as it is.
        /// </summary>
        void UpdateDeviceFamily(IConfiguration systemTempConfiguration, string deviceId, string motorFamilly)
        {
            StringAttribute drvModuleFamilyAttr = systemTempConfiguration.GetChild(string.Format("CFG#{0}_Temp|PRM#{0}_Identification|ATB#{0}_Family", deviceId)) as StringAttribute;
            if (drvModuleFamilyAttr != null)
            {
                drvModuleFamilyAttr.ChangeFrom(this, motorFamilly);
            }
        }
        #endregion
        #region alt identification
        /// <summary>
        /// Writes reference and firmware version from the file unconditionally. The module list is
        /// then cleared and refilled only when the drive search finds a match, so without a match
        /// it stays empty.
        /// </summary>
        void ApplyDriveIdentificationData(IConfiguration systemTempConfiguration, Blct1File blct1File)
        {
            if (systemTempConfiguration == null)
            {
                return;
            }

            #region Drive
            StringAttribute drvRef = systemTempConfiguration.GetChild("CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference") as StringAttribute;
            if (drvRef != null)
            {
                drvRef.ChangeFrom(this, blct1File.Reference);
            }

            StringAttribute drvVersion = systemTempConfiguration.GetChild("CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Firmware version") as StringAttribute;
            if (drvVersion != null)
            {
                drvVersion.ChangeFrom(this, blct1File.FirmwareVersion);
            }            

            Servo4Modbus.drvCharacteristicsS driveCharacteristics = new Servo4Modbus.drvCharacteristicsS();
            // Unlike the other overload's search, this call passes no topology info.
            bool deriveMatchFound = Servo4Modbus.searchDrivAndPickCharacteristics(systemDeviceBrick.ParametersManager, blct1File.Reference, blct1File.FirmwareVersion, ref driveCharacteristics, true);
            
            ListOfStringsAttribute deviceModuleToLoad = systemTempConfiguration.GetChild("CFG#Drive_Temp|ATB#DeviceModuleToLoad") as ListOfStringsAttribute;
            if (deviceModuleToLoad != null)
            {
                deviceModuleToLoad.Clear();
                if(deriveMatchFound)
                {
                    deviceModuleToLoad.Add(driveCharacteristics.DeviceModuleToLoad);
                }
            }

            #endregion
        }

        /// <summary>
        /// Looks up the slot's version using the slot reference as key, in the same table
        /// FillModuleVersions fills, and passes an empty version when none is known. The other two
        /// slot methods differ only in slot name, reference and number.
        /// </summary>
        void ApplySlot1IdentificationData(IConfiguration systemTempConfiguration, Blct1File blct1File)
        {
            SlotVersionInformation v;
            string ModuleVersion=string.Empty;
            if (blct1File.SlotVersionInformation.TryGetValue(blct1File.Slot1Reference, out v))
            {
                ModuleVersion = v.SlotVersionValue;
            }
            ApplySlotIdentification(systemTempConfiguration, Slot1_MODULE_NAME, blct1File.Slot1Reference, 1, ModuleVersion);
        }
        void ApplySlot2IdentificationData(IConfiguration systemTempConfiguration, Blct1File blct1File)
        {
            SlotVersionInformation v;
            string ModuleVersion = string.Empty;
            if (blct1File.SlotVersionInformation.TryGetValue(blct1File.Slot2Reference, out v))
            {
                ModuleVersion = v.SlotVersionValue;
            }
            ApplySlotIdentification(systemTempConfiguration, Slot2_MODULE_NAME, blct1File.Slot2Reference, 2,ModuleVersion);
        }
        void ApplySlot3IdentificationData(IConfiguration systemTempConfiguration, Blct1File blct1File)
        {
            SlotVersionInformation v;
            string ModuleVersion = string.Empty;
            if (blct1File.SlotVersionInformation.TryGetValue(blct1File.Slot3Reference, out v))
            {
                ModuleVersion = v.SlotVersionValue;
            }
            ApplySlotIdentification(systemTempConfiguration, Slot3_MODULE_NAME, blct1File.Slot3Reference, 3, ModuleVersion);
        }
        /// <summary>
        /// Scans the module database for the first module whose reference equals the one searched.
        /// When a version is given, that module also needs a Characteristics attribute whose
        /// DISPLAY_VERSION property equals it, or the scan moves on. With an empty version, the
        /// first reference match is taken.
        /// </summary>
        void ApplySlotIdentification(IConfiguration systemTempConfiguration, string slotId, string moduleReferenceToSearch, int slotNumber, string slotVersion)
        {
            IConfiguration modules = this.systemDeviceBrick.ParametersManager.GetElement("MDL#Moduledatabase|CFG#Modules") as IConfiguration;
            if (modules != null)
            {
                foreach (IParameter module in modules.GetParameters())
                {
                    IExtendedAttribute moduleReferenceAttr = module.GetAttribute("Modulereference");
                    if (moduleReferenceAttr != null)
                    {
                        string currentModuleReference = moduleReferenceAttr.AsString();
                        if (currentModuleReference == moduleReferenceToSearch)
                        {
                            if (!string.IsNullOrEmpty(slotVersion))
                            {
                                IExtendedAttribute Characteristics = module.GetAttribute("Characteristics");
                                if (Characteristics == null)
                                {
                                    continue;
                                }

                                IAttribute DISPLAY_VERSION=Characteristics.GetProperty("DISPLAY_VERSION");
                                if (DISPLAY_VERSION == null || DISPLAY_VERSION.AsString() != slotVersion)
                                {
                                    continue;
                                }
                            }

                            IExtendedAttribute moduleNameAttr = module.GetAttribute("Modulename");
                            if (moduleNameAttr != null)
                            {
                                string moduleName = moduleNameAttr.AsString();
                            }
                            break;
                        }
                    }
                }
            }
        }
        #endregion

        /// <summary>
        /// Returns the error text for a code from the error code database, or an empty string when
        /// none exists. The code is formatted as four upper-case hex digits, so 418 addresses
        /// PRM#ID_E01A2.
        /// </summary>
        string GetErrortext(object errorcode)
        {
            string Errortextpath = string.Format("MDL#Errorcodes|CFG#Errorcodes|PRM#ID_E{0:X4}|ATB#ErrText", errorcode);

            IAttribute Errortext;

            Errortext = this.systemDeviceBrick.ParametersManager.GetAttribute(Errortextpath);

            if (Errortext != null)
            {
                return Errortext.AsString();
            }
            return string.Empty;
        }

        /// <summary>
        /// Writes the fault history of the file into the drive's Fault-N configurations. Each
        /// record is matched by mbAddress to a fault parameter, or, for index 60 with subindex 1,
        /// taken as the error code shown for that entry. Anything else is logged.
        /// </summary>
        void LoadFaults(IDeviceBrick drive, Blct1File blct1File)
        {
            if (blct1File.Faults.Count == 0)
            {
                return;
            }

            IParametersManagerPort drivePM = drive.ParametersManager;
            // Without the DeviceParameters model, no fault is written and only an error is logged.
            IModel deviceParametersModel = drivePM.GetModel("DeviceParameters");

            if (deviceParametersModel == null)
            {
                DebugOutput.WriteError("Servo4ImportFunction : MDL#DeviceParameters model does not exist in drive PM");
                return;
            }

            Dictionary<ushort, string> mbAdressesToFaultParamIds = BuildFaultMbAddressToParameterIdTable(drivePM);

            foreach (KeyValuePair<int, List<ParameterRecord>> fault in blct1File.Faults)
            {
                // File keys start at 1 and configurations at 0, so key 3 gives id 2. A key of 0 or
                // below gives a negative id, which is logged and skipped.
                int faultId = fault.Key - 1;

                if (faultId > -1)
                {
                    List<ParameterRecord> fltParams = fault.Value;

                    // Only the last digit of the id is kept: id 2 becomes '02' and then '2',
                    // giving Fault-2.
                    string strFaultId = "0" + faultId.ToString();
                    strFaultId = strFaultId.Substring(strFaultId.Length - 1, 1);
                    IConfiguration faultConfiguration = deviceParametersModel.GetConfiguration("Fault-" + strFaultId);

                    foreach (ParameterRecord fltParam in fltParams)
                    {
                        #region write standard fault data
                        ushort mbAdress = fltParam.MbAddress;
                        if (mbAdressesToFaultParamIds.ContainsKey(mbAdress))
                        {
                            #region Fault value
                            // Values that do not parse as Int64 are skipped without a log entry.
                            ConvertionResult toInt64 = Converters.GetInt64ValueInvariant(fltParam.Value);
                            if (toInt64.Success)
                            {
                                string faultParamPath = "PRM#" + mbAdressesToFaultParamIds[mbAdress] + "|ATB#Value";
                                IAttribute faultParamValue = faultConfiguration.GetChild(faultParamPath) as IAttribute;
                                if (faultParamValue != null)
                                {
                                    faultParamValue.ChangeFrom(this, toInt64.Value);
                                }
                                else
                                {
                                    DebugOutput.WriteError("Servo4ImportFunction : Fault-" + strFaultId + " does not contain the attribute \"" + faultParamPath + "\"");
                                }
                            }
                            #endregion
                        }
                        #endregion

                        #region write fault display data
                        else if (fltParam.Index == "60"
                            && fltParam.SubIndex == "1")
                        {
                            ConvertionResult toInt64 = Converters.GetInt64ValueInvariant(fltParam.Value);
                            if (toInt64.Success)
                            {
                                ushort errorCode = (ushort)toInt64.Value;
                                // Error code 0 is shown as 'none', otherwise as 'E' plus four hex
                                // digits, e.g. 418 gives 'E01A2'. The long label is fetched with
                                // the same code and is empty when the database has no text.
                                string displayedFaultId = errorCode == 0 ? "none" : "E" + errorCode.ToString("X4");

                                IAttribute faultIdAttr = faultConfiguration.GetChild("PRM#HistoryEntry|ATB#DisplayedValue") as IAttribute;
                                if (faultIdAttr != null)
                                {
                                    faultIdAttr.ChangeFromString(this, displayedFaultId);
                                }
                                IAttribute faultText = faultConfiguration.GetChild("PRM#HistoryEntry|ATB#LongLabel") as IAttribute;
                                if(faultText != null)
                                {
                                    string errorText = GetErrortext(errorCode);
                                    faultText.ChangeFromString(this, errorText);
                                }
                            }
                        }
                        #endregion

                        else
                        {
                            DebugOutput.WriteError("Servo4ImportFunction : Fault-" + strFaultId + " : unknown imported parameter : I.SI=" + fltParam.Index + "." + fltParam.SubIndex + " ,mb=" + fltParam.MbAddress);
                        }
                    }
                }
                else
                {
                    DebugOutput.WriteError("Servo4ImportFunction : negative faultId not supported : " + faultId);
                }
            }
        }
        

        /// <summary>
        /// Writes dataset records from the file into the DataSetNN configurations under the drive's
        /// DataSets configuration, matching each record's mbAddress with the map built from
        /// DataSet00.
        /// </summary>
        void LoadMSMData(IDeviceBrick drive, Blct1File blct1File)
        {
            if (blct1File.MsmData.Count == 0)
            {
                return;
            }

            IParametersManagerPort drivePM = drive.ParametersManager;
            // Without this configuration no dataset is written and only an error is logged.
            IConfiguration deviceParametersDataSetsConfiguration = drivePM.GetElement("MDL#DeviceParameters|CFG#Main|CFG#DataSets") as IConfiguration;

            if (deviceParametersDataSetsConfiguration == null)
            {
                DebugOutput.WriteError("Servo4ImportFunction : MDL#DeviceParameters|CFG#Main|CFG#DataSets configuration does not exist in drive PM");
                return;
            }

            Dictionary<ushort, string> mbAdressesToMSMProcessParamIds = BuildMSMMbAddressToParameterIdTable(drivePM);


            foreach (KeyValuePair<int, List<ParameterRecord>> msmData in blct1File.MsmData)
            {
                // Keys are 1-based: key 4 gives dataset 3, padded to '03', so DataSet03. Two-digit
                // ids are used as they are.
                int dataSetId = msmData.Key - 1;

                if (dataSetId > -1)
                {
                    List<ParameterRecord> msmParams = msmData.Value;

                    string strDataSetId = dataSetId.ToString();
                    if (strDataSetId.Length == 1)
                    {
                        strDataSetId = strDataSetId.PadLeft(2,'0');
                    }
                    IConfiguration dataSetConfiguration = deviceParametersDataSetsConfiguration.GetSubConfiguration("DataSet" + strDataSetId);
                    if (dataSetConfiguration != null)
                    {
                        foreach (ParameterRecord msmParam in msmParams)
                        {
                            #region write back down
                            ushort mbAdress = msmParam.MbAddress;
                            if (mbAdressesToMSMProcessParamIds.ContainsKey(mbAdress))
                            {
                                #region Value
                                string msmDataParamPath = "PRM#" + mbAdressesToMSMProcessParamIds[mbAdress] + "|ATB#Value";
                                IAttribute dataSetValue = dataSetConfiguration.GetChild(msmDataParamPath) as IAttribute;
                                if (dataSetValue != null)
                                {
                                    // Values that fail to parse are skipped silently, while
                                    // unknown addresses and missing attributes are logged.
                                    ConvertionResult toInt64 = Converters.GetInt64ValueInvariant(msmParam.Value);
                                    if (toInt64.Success)
                                    {
                                        dataSetValue.ChangeFrom(this, toInt64.Value);
                                    }
                                }
                                else
                                {
                                    DebugOutput.WriteError("Servo4ImportFunction : DataSet" + strDataSetId + " does not contain the attribute \"PRM#" + mbAdressesToMSMProcessParamIds[mbAdress] + "|ATB#Value\"");
                                }
                                #endregion
                            }
                            #endregion
                            else
                            {
                                DebugOutput.WriteError("Servo4ImportFunction : DataSet" + strDataSetId + " : unknown imported parameter : I.SI=" + msmParam.Index + "." + msmParam.SubIndex + " ,mb=" + msmParam.MbAddress);
                            }
                        }
                    }
                    else
                    {
                        DebugOutput.WriteError("Servo4ImportFunction : DataSet" + strDataSetId + " configuration does not exist");
                    }
                }
                else
                {
                    DebugOutput.WriteError("Servo4ImportFunction : negative dataSetId not supported : " + dataSetId);
                }
            }
            
        }


        /// <summary>
        /// Writes the file's parameter values into the Main parameters of every sub-device of the
        /// drive's parent, found by mbAddress. The map spans all sub-devices, so an address defined
        /// in more than one keeps the first met while enumerating SubDevices.
        /// </summary>
        void LoadParameters(IDeviceBrick drive, Blct1File blct1File)
        {
            IConfiguration driveConfiguration = null; 
            Dictionary<ushort, IAttribute> mbAddressesToValueAttributes = new Dictionary<ushort, IAttribute>();

            if (drive == null)
            {
                return;
            }
            
            #region build mbAdress to value attribute table
            // Iterates all sub-devices of the drive's parent, not only the drive itself.
            foreach (KeyValuePair<string, IDeviceBrick> keyValuePair in drive.ParentDevice.SubDevices)
            {
                // Sub-devices without a Main configuration add nothing to the map.
                driveConfiguration = keyValuePair.Value.ParametersManager.GetElement("MDL#DeviceParameters|CFG#Main") as IConfiguration;
                if (driveConfiguration != null)
                {
                    BuildMbAddressToValueAttributeTable(driveConfiguration, mbAddressesToValueAttributes);
                }
            }
            #endregion

            #region Set value for current module and process data
           
                foreach (ParameterRecord Param in blct1File.Parameters)
                {
                    if (mbAddressesToValueAttributes.ContainsKey(Param.MbAddress))
                    {
                        
                        // A value that does not parse as Int64 is skipped without a log entry; an
                        // unknown address is logged below.
                        ConvertionResult toInt64 = Converters.GetInt64ValueInvariant(Param.Value);
                        
                        if (toInt64.Success)
                        {
                            mbAddressesToValueAttributes[Param.MbAddress].ChangeFrom(this, toInt64.Value);
                        }
                    }
                    else
                    {
                        DebugOutput.WriteError("Servo4ImportFucntion : LoadParameters : Parameter does not exist in current DTM : I.SI=" + Param.Index + "." + Param.SubIndex + " ,mb=" + Param.MbAddress);
                    }
                }
            #endregion

        }
        #region ModuleVersion

        /// <summary>
        /// Copies the module versions from the System device's environment into the parser, keyed
        /// by four characters cut from each attribute name. Each name must have at least ten
        /// characters: the first six are dropped and the next four kept, e.g. 'Prefix0A1Bxyz' gives
        /// '0A1B'.
        /// </summary>
        void FillModuleVersions(Blct1File blct1File)
        {
            if(blct1File == null)
            {
                return;
            }

            // Reads from the System device looked up through the kernel, not from
            // systemDeviceBrick.
            IModel Environment = ServoUtils.GetDevice(this.kernel, "System").extraDataParametersManager.GetModel("Environment");
            if (Environment != null)
            {
                IConfiguration ModuleVersions = Environment.GetConfiguration("ModuleVersions");
                if (ModuleVersions != null)
                {

                    IDictionary<string, IExtendedAttribute> VersionAttributes = ModuleVersions.GetAttributes();
                    foreach (KeyValuePair<string, IExtendedAttribute> VersionAttribute in VersionAttributes)
                    {
                        string KeyName = VersionAttribute.Key;
                        string slotHex = KeyName.Remove(0, 6).Substring(0, 4);

                        // An existing entry with the same four-character key keeps its first
                        // version.
                        if (!blct1File.SlotVersionInformation.ContainsKey(slotHex))
                        {
                            blct1File.SlotVersionInformation.Add(slotHex, new SlotVersionInformation(VersionAttribute.Value.AsString(), string.Empty));
                        }
                        // The containment check uses the four-character key, while the list
                        // receives the attribute's value.
                        if (!blct1File.SlotVersionAddresses.Contains(slotHex))
                        {
                            blct1File.SlotVersionAddresses.Add(VersionAttribute.Value.AsString());
                        }

                    }
                }
            }
        }

        #endregion


    }

}
