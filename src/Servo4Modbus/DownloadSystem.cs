/*
 * Runs the system-wide download of the local configuration to the drive, replacing the base
 * transfer flow with checks that run before any parameter is written. OnRun counts parameters,
 * connects to the drive and logs in with the download config lock. It then asks DownloadIsAllowed
 * to compare the live drive with the local project: power stage, reference, firmware version and
 * motor. LaunchTransfer runs only when every check passes or the user accepts each warning. The
 * result decides whether the drive is released with the save or no-save lock, and AfterRun reads
 * transferSucceeded and bDownloadIsAllowed to decide whether to report a failed transfer.
 */
namespace Servo4Modbus
{
    using ArchitectureLayer.Services;
    using RENLAVO.FM;
    using RENLAVO.FM.Architecture;
    using RENLAVO.Servo4Modbus;
    using RENLAVO.SysDev.Architecture;
    using ParametersManager.Architecture;
    using ParametersManager.Valorizations;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Parameters;
    using Servo4Debug;
    using Servo4utils;
    using Tools;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Pairs this system service with the per-device DownloadDevice service, which the base class
    /// initializes, counts and runs on every device in the tree that offers it.
    /// </summary>
    class DownloadSystem : TransferSystem
    {
        /// <summary>
        /// The service ID for the sub device service we are looking for.
        /// </summary>
        private const string DOWNLOADDEVICE_SERVICE_ID = "DownloadDevice";

        /// <summary>
        /// The service ID of this service.
        /// </summary>
        private const string DOWNLOADSYSTEM_SERVICE_ID = "DownloadSystem";

        /// <summary>
        /// Set by OnRun from DownloadIsAllowed and read by AfterRun. True means every pre-download
        /// check passed, so a later false transferSucceeded is a transfer failure rather than a
        /// refusal the user was already shown. It keeps its previous value when OnRun returns
        /// before the checks.
        /// </summary>
        bool bDownloadIsAllowed;

        /// <summary>
        /// Initializes a new instance of the <see cref="DownloadSystem"/> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public DownloadSystem(IServiceOwner serviceOwner)
            : base(serviceOwner, DOWNLOADSYSTEM_SERVICE_ID, DOWNLOADDEVICE_SERVICE_ID)
        {
        }

        /// <summary>
        /// Called when downloading.
        /// </summary>
        /// <param name="arguments">The arguments.</param>
        protected override void OnRun(params object[] arguments)
        {
            // Reset first so every early return below leaves the service reported as failed.
            this.transferSucceeded = false;

            // drive is looked up by the base BeforeRun; without it nothing is connected, checked
            // or written.
            if (drive == null)
            {
                return;
            }

            // The base class requires this count before LaunchTransfer, and the same total is
            // handed to every device service there.
            long numberOfDriveParameters = GetNumberOfParametersToTransfer(this.systemDevice);

            this.Servo4Modbus.InitializeFromDevice(this.systemDevice, false);

            IAttribute synchronizedAtt;
            synchronizedAtt = this.systemDevice.extraDataParametersManager.GetAttribute(
                "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");

            // Unlike the base OnRun, this connects to the drive device rather than to the system
            // device.
            string connection = Servo4Modbus.Connect(drive);

            // When the project is marked synchronized, the drive identification is uploaded over
            // the active protocol; otherwise only a log line is written.
            if (synchronizedAtt.AsString().Equals("YES"))
            {
                Servo4Modbus.UploadIdentification(drive, connection, systemDevice.protocolsManager.GetActiveProtocol());
            }
            else
            {
                DebugOutput.WriteInfo("DownloadSystem.cs::OnRun() : No Upload Identification (because synchronizedAtt is not YES)");
            }

            // An empty id means no connection, so the run ends with transferSucceeded still false.
            if (string.IsNullOrEmpty(connection))
            {
                return;
            }

            // Logs in as expert with the download config lock before any check or write; one of
            // the two LogOut calls below releases it.
            LogInAsExpert(drive, ServoConstant.MAND_CONFIGLOCK.Constants.DOWNLOAD);

            // Each failed check has already shown its own message box, so a false result needs no
            // further report here or in AfterRun.
            bDownloadIsAllowed = DownloadIsAllowed(connection, drive);
            transferSucceeded = bDownloadIsAllowed;

            if (transferSucceeded)
            {
                long currentCount = 0;
                // Walks the device tree depth first and runs DownloadDevice on each device that
                // offers it; currentCount accumulates the parameters done across devices.
                transferSucceeded = LaunchTransfer(this.systemDevice, numberOfDriveParameters, ref currentCount);
            }

            if (transferSucceeded)
            {
                // After a successful transfer, 0x01 is written to RAM parameter ID_P10_08 and sent
                // through the drive's DownloadParameter service, all before logging out with the
                // save lock.
                IAttribute attribute = drive.parametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_08|ATB#Value");
                if (attribute != null)
                {
                    attribute.ChangeFrom(this, 0x01);
                    drive.ExecuteSynchronousDeviceService("DownloadParameter",
                        // Parameter to download
                                  attribute.Parent);
                }

                LogOut(drive, ServoConstant.MAND_CONFIGLOCK.Constants.UNLOCK_SAVE);
            }
            else
            {
                Servo4Debug.DebugOutput.WriteDebug("DownloadDevice : SaveToEEPROM not called.");
                // A refused or failed download releases the drive with the no-save lock instead.
                LogOut(drive, ServoConstant.MAND_CONFIGLOCK.Constants.UNLOCK_NOSAVE);
            }

            // The connection stays open while the project is synchronized; otherwise the drive is
            // disconnected on every path that reaches this point.
            if (!synchronizedAtt.AsString().Equals("YES"))
            {
                Servo4Modbus.Disconnect(drive);
            }
        }

        /// <summary>
        /// Compares the connected drive with the local project in a fixed order and returns false
        /// at the first hard mismatch. The hard stops are: status word not uploaded, power stage
        /// enabled, different drive reference, unreadable motor type, a factory-set drive with no
        /// local motor, and a different motor name. Softer mismatches ask the user first and abort
        /// only on Cancel: older drive firmware, or a drive or motor missing from the
        /// characteristics data.
        /// </summary>
        private bool DownloadIsAllowed(String connectionId, IDeviceBrick device)
        {
            // Test DCOM.STATUSWORD (for power stage enabled)
            IAttribute dcomStatusword = device.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P0_46|ATB#Value");
            // A false first element in the upload result means the status word could not be read,
            // and the download is aborted.
            object[] oResult = Servo4Modbus.UploadOneParameter(device, connectionId, (IParameter)dcomStatusword.Parent);
            if (oResult.CheckArgumentAs(false, 0) == false)
            {
                Servo4Debug.DebugOutput.WriteDebug("DownloadDevice aborted : DCOM.STATUSWORD could not be uploaded.");
                return false;
            }
            if (((IAttribute)dcomStatusword.GetChild("BIT#ID_P0_46_1")).AsBoolean() == true)
            {
                ShowErrorMessageBox(global::Servo4Modbus.Properties.Resources.DOWNLOAD_POWERSTAGE_ENABLED_Text);
                return false;
            }

            // Test Drive Version
            string drivePhysicalReference = Servo4Modbus.GetModelName();
            string drivePhysicalVersion = Servo4Modbus.GetMinorMajorVersion(); // Mxxxxxx-yy y.z.u.v
            string drivePhysicalProductCode = Servo4Modbus.GetProductCode(); // Istep[2BdP] xxx
            string driveLocalReference = GetAttributeValue(this.systemDevice, "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Reference");
            string driveLocalProgramNumber = GetAttributeValue(this.systemDevice, "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Firmware Number");
            string driveLocalVersion = GetAttributeValue(this.systemDevice, "MDL#Topology|CFG#Drive_Temp|PRM#Drive_Identification|ATB#Drive_Firmware version");
            Servo4Debug.DebugOutput.WriteDebug("Physical : Drive/Version = " + drivePhysicalReference + "/" + drivePhysicalVersion + ", local : Drive = " + driveLocalReference + ", ProgNr = [" + driveLocalProgramNumber + "], VersNr = [" + driveLocalVersion + "]");
            // A reference mismatch is a hard stop; the message shows the physical product code
            // next to the local reference.
            if (drivePhysicalReference != driveLocalReference)
            {
                ShowErrorMessageBox(string.Format(global::Servo4Modbus.Properties.Resources.DOWNLOAD_DRIVE_REFERENCE_ARE_DIFFERENT_Text, drivePhysicalProductCode, driveLocalReference));
                return false;
            }
            // The physical value is characters 8 to 11 of the version string read as one integer.
            // The local value joins characters 9-10 and 12-13. Example: local characters 9 to 13
            // "01.23" give "0123", so 123; a physical substring "0130" gives 130, which is not
            // below 123, so no prompt appears. Both strings must be long enough and the chosen
            // characters must be digits, or Substring or Convert throws.
            int drivePhysicalValueV = Convert.ToInt32(drivePhysicalVersion.Substring (8,4));
            int driveLocalValueV = Convert.ToInt32(driveLocalVersion.Substring (9,2) + driveLocalVersion.Substring (12,2));
            // S External Version   : y.z (bcd-coded)
            // S Internal Version   : a.x.vv (decimal)
            // E External Version   : a.xv.bb (decimal)
            // E Internal Version   : y.zu.v (bcd-coded)
            // P Internal Version   : y.zu.vv (bcd-coded)
            String drivePhysicalRelease = drivePhysicalVersion.Substring (0,5) + "."+drivePhysicalVersion.Substring (5,2)+" "+drivePhysicalVersion.Substring (7,3) + "."+drivePhysicalVersion.Substring (10,2);
            // P Program Number        : xxxxxxxx xxxxxx  (xxxxxxxx = 8-digits reference without an eventual L or F suffix)
            String driveLocalRelease = driveLocalProgramNumber.Substring(0,8) + " "+driveLocalProgramNumber.Substring(8,6);
            Servo4Debug.DebugOutput.WriteDebug("Physical : Version = " + drivePhysicalValueV + ", local : Version = " + driveLocalValueV);
            // Only older drive firmware triggers the prompt; equal or newer firmware passes
            // without one.
            if (drivePhysicalValueV < driveLocalValueV)
            {
                RENLAVO.FM.MsgBt result = ShowErrorMessageBoxWithOKCancel(string.Format(global::Servo4Modbus.Properties.Resources.DOWNLOAD_DRIVE_VERSION_NOT_COMPATIBLE_Text, drivePhysicalRelease, driveLocalRelease));
                if (result == RENLAVO.FM.MsgBt.Cancel)
                {
                    return false;
                }
            }
            RENLAVO.Servo4Modbus.Servo4Modbus.drvCharacteristicsS physDrive = new RENLAVO.Servo4Modbus.Servo4Modbus.drvCharacteristicsS();
            // Looks up the product code and version in the system parameters manager's drive data.
            // physDrive is filled, but only the returned flag is used here.
            bool bDrivDataAvail = Servo4Modbus.searchDrivAndPickCharacteristics(((IDeviceBrick)systemDevice).ParametersManager, drivePhysicalProductCode, drivePhysicalVersion, ref physDrive, false);
            if (bDrivDataAvail == false)
            {
                RENLAVO.FM.MsgBt result = ShowErrorMessageBoxWithOKCancel(string.Format(global::Servo4Modbus.Properties.Resources.DOWNLOAD_VERSION_NOT_FOUND_Text, "Drive", drivePhysicalVersion));
                if (result == RENLAVO.FM.MsgBt.Cancel)
                {
                    return false;
                }
            }

            // Test Motor for Download
            // ps 1 get MotorReference from Device parameters
            string oPhysMotorType = Servo4Modbus.GetMotorNumber();
            // An empty motor number means the read failed, which is a hard stop.
            if (oPhysMotorType == String.Empty)
            {
                ShowErrorMessageBox("Could not read DEVICE.MOTTYPE");
                return false;
            }
            String phys_ID_MOTACS_MOTTYPE = oPhysMotorType;
            Servo4Debug.DebugOutput.WriteDebug("ID_MOTACS_MOTTYPE: " + (phys_ID_MOTACS_MOTTYPE != String.Empty ? phys_ID_MOTACS_MOTTYPE : "-"));

            string driveLocalMotor = GetAttributeValue(this.systemDevice, "MDL#Topology|CFG#Motor_Temp|PRM#Motor_Identification|ATB#Motor_Reference");
            // The motor number is hex text. For example "0000001A" parses to 26, and X8 prints it
            // back as "0000001A" for the database lookup and messages. Non-hex text makes Convert
            // throw.
            UInt32 uiDeviceMotorType = Convert.ToUInt32(oPhysMotorType, 16);
            // Zero is accepted only when a local motor reference exists, and in that case no
            // database comparison is made.
            if (uiDeviceMotorType == 0)
            {
                // factory settings have been loaded, motor has been selected and not yet stored
                if (driveLocalMotor == String.Empty)
                {
                    ShowErrorMessageBox("The drive is in Factory Settings! Selection of a valid motor is necessary.");
                    return false;
                }
            }
            else
            {
                Servo4Debug.DebugOutput.WriteDebug("ID_DEVICE_MOTTYPE: " + uiDeviceMotorType.ToString("X8"));
                // check database        
                RENLAVO.Servo4Modbus.Servo4Modbus.motorCharacteristicsS physMotor = new RENLAVO.Servo4Modbus.Servo4Modbus.motorCharacteristicsS();
                bool bMotDataAvail = Servo4Modbus.searchMotorAndPickCharacteristics(((IDeviceBrick)systemDevice).ParametersManager, uiDeviceMotorType.ToString("X8"), ref physMotor);
                if (bMotDataAvail == false)
                {
                    RENLAVO.FM.MsgBt result = ShowErrorMessageBoxWithOKCancel(string.Format(global::Servo4Modbus.Properties.Resources.DOWNLOAD_VERSION_NOT_FOUND_Text, "Motor", uiDeviceMotorType.ToString("X8")));
                    if (result == RENLAVO.FM.MsgBt.Cancel)
                    {
                        return false;
                    }
                }
                // compare motor database entry with motor name from currently connected drive
                if (bMotDataAvail && driveLocalMotor != physMotor.Motorname)
                {
                    ShowErrorMessageBox(string.Format(global::Servo4Modbus.Properties.Resources.DOWNLOAD_MOTOR_ARE_DIFFERENT_Text, physMotor.Motorname, driveLocalMotor));
                    return false;
                }
            }
            // seems we had no breakpoint until now;-)
            return true;
        }

        /// <summary>
        /// Returns the first direct sub-device whose id is "DEV#Drive" or "Drive", or null; deeper
        /// levels are not searched.
        /// </summary>
        private DeviceBrick GetDrive()
        {
            foreach (DeviceBrick subDevice in this.systemDevice.SubDevices.Values)
            {
                if (subDevice.DeviceId == "DEV#Drive" || subDevice.DeviceId == "Drive")
                {
                    return subDevice;
                }
            }
            return null;
        }

        /// <summary>
        /// Modal warning with a single OK button, used for hard stops. The header and message form
        /// two detail lines, and both are also written to the debug log.
        /// </summary>
        private void ShowErrorMessageBox(string message)
        {
            String caption = global::Servo4Modbus.Properties.Resources.DOWNLOADABORTED_TITLE_Text;
            String header = global::Servo4Modbus.Properties.Resources.DOWNLOADABORTED_HEADER_Text;
            MsgConf msgConfig = new MsgConf(MsgIco.Warning, MsgStyle.Modal, MsgBt.OK, caption);  

            IFunctionsProvider functionProovider = systemDevice.FunctionManager;

            List<string> detail = new List<string>();
            detail.Add(header);
            detail.Add(message);

            functionProovider.DisplayMessageDialogBox(msgConfig, detail);
            Servo4Debug.DebugOutput.WriteDebug(header + message);
        }
        /// <summary>
        /// Non-modal OK/Cancel prompt for soft mismatches. Callers abort only on Cancel, so any
        /// other returned button lets the download continue.
        /// </summary>
        private RENLAVO.FM.MsgBt ShowErrorMessageBoxWithOKCancel(string message)
        {
            String caption = global::Servo4Modbus.Properties.Resources.ERROR_DOWNLOAD_Text;
            MsgConf msgConfig = new MsgConf(MsgIco.Information, MsgStyle.NonModal, MsgBt.OKCancel, caption);  

            IFunctionsProvider functionProovider = systemDevice.FunctionManager;

            List<string> detail = new List<string>();
            detail.Add(message);

            RENLAVO.FM.MsgBt result = functionProovider.DisplayMessageDialogBox(msgConfig, detail);
            Servo4Debug.DebugOutput.WriteDebug(message);
            return result;
        }

        /// <summary>
        /// The base AfterRun may first report a lost connection. After that, a transfer that failed
        /// after the checks passed gets its own message, while a refused download stays silent. The
        /// base's one-element result array is returned unchanged.
        /// </summary>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            object[] args = base.AfterRun(interupted, arguments);
            if (!transferSucceeded && bDownloadIsAllowed == true)
            {
                // send Message to User
                ShowErrorMessageBox(global::Servo4Modbus.Properties.Resources.DOWNLOAD_CONFIGURATION_WITH_ERRORS_Text);
            }

            return args;
        }
    }
}
