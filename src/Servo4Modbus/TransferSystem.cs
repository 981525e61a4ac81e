/*
 * Base flow shared by the system-level upload and download services. BeforeRun finds the drive and
 * initializes the per-device service named by subDeviceServiceId on every device in the tree.
 * OnRun connects, logs in with a config lock and counts parameters. It then runs that per-device
 * service depth first, passing a running count through each call, and finally logs out and
 * disconnects unless the project is synchronized. AfterRun reports a lost connection and returns
 * the transferSucceeded flag set by OnRun. LogInAsExpert, LogOut and SetConfigLock write login,
 * access-level and config-lock parameters to the drive one at a time.
 */
using System.Collections.Generic;

namespace Servo4Modbus
{
    using ArchitectureLayer.Services;
    using RENLAVO.FM;
    using RENLAVO.FM.Architecture;
    using RENLAVO.SysDev.Architecture;
    using ParametersManager.Architecture;
    using ParametersManager.Valorizations;
    using ParametersManager.Valorizations.Attributes;
    using ParametersManager.Valorizations.Parameters;
    using Servo4Debug;
    using Servo4utils;
    using Tools;

    public abstract class TransferSystem : AsynchronousService
    {
        /// <summary>
        /// The SystemDevice reference.
        /// </summary>
        protected readonly SystemDeviceBrick systemDevice;

        /// <summary>
        /// The Drive reference.
        /// </summary>
        protected DeviceBrick drive;

        /// <summary>
        /// A reference to the Servo4Modbus DLL.
        /// </summary>
        protected RENLAVO.Servo4Modbus.Servo4Modbus Servo4Modbus;

        /// <summary>
        /// The result of the Upload/download.
        /// </summary>
        protected bool transferSucceeded;

        /// <summary>
        /// The id of the service to search on the device.
        /// </summary>
        private readonly string subDeviceServiceId;

        /// <summary>
        /// Initializes a new instance of the TransferSystem class.
        /// </summary>
        /// <param name="serviceOwner">Service owner.</param>
        /// <param name="systemServiceId">Id of this service.</param>
        /// <param name="subDeviceServiceId">Id of the service to search on the device.</param>
        protected TransferSystem(IServiceOwner serviceOwner, string systemServiceId, string subDeviceServiceId)
            : base(systemServiceId, serviceOwner)
        {
            this.subDeviceServiceId = subDeviceServiceId;
            // The owner is expected to be a SystemDeviceBrick; otherwise the as cast leaves
            // systemDevice null.
            this.systemDevice = serviceOwner as SystemDeviceBrick;
            Servo4Modbus = new RENLAVO.Servo4Modbus.Servo4Modbus();
        }

        /// <summary>
        /// Overrides synchronous and asynchronous services to do stuff after service run.
        /// </summary>
        /// <param name="interupted">Service interupted</param>
        /// <param name="arguments">Arguments used during service run</param>
        /// <returns>Object returned by service</returns>
        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // The connection-lost box appears only for a failed transfer while the protocol is in
            // timeout, and never for the RefreshConfigurationDevice service.
            if (!transferSucceeded && systemDevice.protocolsManager.IsInTimeout() && !subDeviceServiceId.Equals("RefreshConfigurationDevice")) 
            {
                {
                    IFunctionsProvider functionProovider = systemDevice.functionManager;
                    MsgConf msgConfig = new MsgConf(MsgIco.Warning, MsgStyle.Modal, MsgBt.OK, global::Servo4Modbus.Properties.Resources.Connection_Lost_Title_Text);

                    List<string> detail = new List<string>();
                    detail.Add(global::Servo4Modbus.Properties.Resources.Connection_Lost_Message_Text);

                    functionProovider.DisplayMessageDialogBox(msgConfig, detail);
                }

            }

            // Callers receive a one-element array holding the success flag.
            return new object[] { transferSucceeded };
        }

        /// <summary>
        /// Overrides asynchronous service to do stuff before we run it.
        /// </summary>
        /// <param name="arguments">Arguments used during service run</param>
        /// <returns>Object returned by service</returns>
        public override bool BeforeRun(params object[] arguments)
        {
            // Runs before OnRun, so drive is set for the login and logout calls there. A false
            // result from device-service initialization is passed back as this method's result.
            drive = ServoUtils.GetDevice(kernel, "Drive");

            return InitializeTransfer(this.systemDevice);
        }

        /// <summary>
        /// Returns the number of parameters which will be transfered.
        /// To do correct computation, this method should be called before launching tranfer.
        /// </summary>
        /// <param name="device">The root device.</param>
        /// <returns>the number of parameters to trnasfer</returns>
        protected long GetNumberOfParametersToTransfer(IDeviceBrick device)
        {
            long totalNumberOfParameters = 0;

            // A stop request makes this branch and its sub-devices count zero.
            if (StopRequired())
            {
                return 0;
            }

            if (device.SynchronousServiceExists(this.subDeviceServiceId))
            {
                // Each device service is asked for its own count with the
                // "GetNumberOfParametersToTransfer" command, and the first result element is that
                // count. Example: a root reporting 10 plus two sub-devices reporting 5 each gives
                // 20.
                object[] result = device.ExecuteSynchronousDeviceService(this.subDeviceServiceId, new object[] { "GetNumberOfParametersToTransfer" });
                totalNumberOfParameters += result.CheckArgumentAs(0L, 0);
            }

            foreach (IDeviceBrick subDevice in device.SubDevices.Values)
            {
                totalNumberOfParameters += GetNumberOfParametersToTransfer(subDevice);
            }

            return totalNumberOfParameters;
        }

        /// <summary>
        /// The process of tranfer.
        /// To do correct computation, this method must be called after GetNumberOfParametersToTransfer.
        /// </summary>
        /// <param name="device">The root device.</param>
        /// <param name="totalNumberOfParameters">The total number of parameters to process.</param>
        /// <param name="currentCount">The current count.</param>
        /// <returns>True if transfer is ok.</returns>
        protected virtual bool LaunchTransfer(IDeviceBrick device, long totalNumberOfParameters, ref long currentCount)
        {
            bool result = true;

            if (StopRequired())
            {
                // A stop request counts as success for this branch and skips its sub-devices.
                return true;
            }

            if (device.SynchronousServiceExists(this.subDeviceServiceId))
            {
                // The running count goes in, and the updated count comes back as the second result
                // element. Progress therefore continues across devices in the same depth-first
                // order used for counting.
                object[] serviceResult = device.ExecuteSynchronousDeviceService(this.subDeviceServiceId, 
                    new object[] { "LaunchTransfer", totalNumberOfParameters, currentCount });
                result = serviceResult.CheckArgumentAs(false, 0);
                currentCount = serviceResult.CheckArgumentAs(0L, 1);
            }

            foreach (IDeviceBrick subDevice in device.SubDevices.Values)
            {
                // &= does not short-circuit, so later sub-devices are still transferred after a
                // failure, but any single failure makes the whole result false.
                result &= LaunchTransfer(subDevice, totalNumberOfParameters, ref currentCount);
            }

            return result;
        }

        /// <summary>
        /// Unlike DownloadSystem, this flow connects to the system device and logs in before
        /// counting. For the UploadSystem service, when the DriveProxy internal service is
        /// registered, it is filled before the transfer and cleared after it.
        /// </summary>
        protected override void OnRun(params object[] arguments)
        {
            this.transferSucceeded = false;

            Servo4Modbus.InitializeFromDevice(this.systemDevice, false);
            string connection = Servo4Modbus.Connect(this.systemDevice);

            if (string.IsNullOrEmpty(connection))
            {
                return;
            }

            LogInAsExpert(drive, ServoConstant.MAND_CONFIGLOCK.Constants.UPLOAD);

            long numberOfParameters = GetNumberOfParametersToTransfer(this.systemDevice);
            Servo4Debug.DebugOutput.WriteDebug("GetNumberOfParametersToTransfer for " + Id + " : " + numberOfParameters + " parameters");

            if (this.Id == "UploadSystem" && kernel.ServicesManager.SynchronousServiceRegistered("DriveProxy"))
            {
                kernel.ServicesManager.ExecuteInternalService("DriveProxy", "FillProxy");
            }

            long currentCount = 0;
            transferSucceeded = LaunchTransfer(this.systemDevice, numberOfParameters, ref currentCount);

            // Set progress bar percentage as zero at the end
            IAttribute progress = this.systemDevice.ExtraDataParametersManager.GetAttribute(
                "MDL#Environment|CFG#DTMStatusBar|PRM#ProgressAction_Area|ATB#progressBar.Value");
            // The progress bar is reset to zero once the transfer ends, whether or not it
            // succeeded.
            progress.ChangeFrom(this, 0);

            if (this.Id == "UploadSystem" && kernel.ServicesManager.SynchronousServiceRegistered("DriveProxy"))
            {
                kernel.ServicesManager.ExecuteInternalService("DriveProxy", "ClearProxy");
            }

            // Released with NOLOCK whatever the transfer result.
            LogOut(drive, ServoConstant.MAND_CONFIGLOCK.Constants.NOLOCK);
            IAttribute synchronizedAtt;
            synchronizedAtt = this.systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value");

            // Disconnection applies only to the UploadSystem and DownloadSystem ids, and only when
            // the synchronized flag exists and is not "YES".
            if (this.Id == "UploadSystem" || this.Id == "DownloadSystem")
            {
                if (synchronizedAtt != null && !synchronizedAtt.AsString().Equals("YES"))
                {
                    Servo4Modbus.Disconnect(this.systemDevice);
                }
            }
        }

        /// <summary>
        /// Initialize transfer process and compute needed data.
        /// </summary>
        /// <param name="device">The device to initialize.</param>
        /// <returns>true if ok.</returns>
        private bool InitializeTransfer(IDeviceBrick device)
        {
            // Initializes the per-device service on this device and every descendant. Any false
            // result makes the total false, but every device is still initialized.
            bool result = true;

            if (device.SynchronousServiceExists(this.subDeviceServiceId))
            {
                result = device.InitSynchronousDeviceService(this.subDeviceServiceId, new object[0]);
            }

            foreach (IDeviceBrick subDevice in device.SubDevices.Values)
            {
                result &= InitializeTransfer(subDevice);
            }

            return result;
        }

        /// <summary>
        /// The order is login as commissioning tool (ID_P10_00), then expert access level
        /// (ID_P10_30), then the given config lock (ID_P10_06). Each value is set locally and then
        /// sent on its own, and missing attributes are skipped. The first write passes the
        /// attribute itself, which DownloadParameter resolves to its parent parameter when it is an
        /// IExtendedAttribute.
        /// </summary>
        protected void LogInAsExpert(DeviceBrick drive, ServoConstant.MAND_CONFIGLOCK.Constants configLock)
        {
            IParametersManagerPort driveParametersManager = drive.ParametersManager;

            IAttribute attribute = driveParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_00|ATB#Value");
            if (attribute != null)
            {
                attribute.ChangeFrom(this, (uint)ServoConstant.MAND_LOGIN.Constants.COMMISSIONING_TOOL);
                DownloadParameter(drive, attribute);
            }

            attribute = driveParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_30|ATB#Value");
            if (attribute != null)
            {
                attribute.ChangeFrom(this, (uint)ServoConstant.MAND_ACCESSLEVEL.Constants.EXPERT);
                DownloadParameter(drive, attribute.Parent);
            }

            attribute = driveParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_06|ATB#Value");
            if (attribute != null)
            {
                attribute.ChangeFrom(this, (uint)configLock);
                DownloadParameter(drive, attribute.Parent);
            }
        }
        /// <summary>
        /// Reverses the login: the config lock is set first, then login is set to logout, and the
        /// access level goes back to standard.
        /// </summary>
        protected void LogOut(DeviceBrick drive, ServoConstant.MAND_CONFIGLOCK.Constants configLock)
        {
            IParametersManagerPort driveParametersManager = drive.ParametersManager;

            SetConfigLock(drive, configLock);

            IAttribute attribute = driveParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_00|ATB#Value");
            if (attribute != null)
            {
                attribute.ChangeFrom(this, (uint)ServoConstant.MAND_LOGIN.Constants.LOGOUT);
                DownloadParameter(drive, attribute.Parent);
            }

            attribute = driveParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_30|ATB#Value");
            if (attribute != null)
            {
                attribute.ChangeFrom(this, (uint)ServoConstant.MAND_ACCESSLEVEL.Constants.STANDARD);
                DownloadParameter(drive, attribute.Parent);
            }
        }

        /// <summary>
        /// Writes only the config lock parameter; LogOut calls this as its first step.
        /// </summary>
        protected void SetConfigLock(DeviceBrick drive, ServoConstant.MAND_CONFIGLOCK.Constants configLock)
        {
            IParametersManagerPort driveParametersManager = drive.ParametersManager;

            IAttribute attribute = driveParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_06|ATB#Value");
            if (attribute != null)
            {
                attribute.ChangeFrom(this, (uint)configLock);
                DownloadParameter(drive, attribute.Parent);
            }
        }

        /// <summary>
        /// Sends a parameter, or the parent parameter of an extended attribute, through the
        /// device's DownloadParameter service and returns that service's result. Any other element,
        /// or an attribute without a parameter parent, gives null.
        /// </summary>
        protected static object[] DownloadParameter(DeviceBrick device, IElement elementToDownload)
        {
            if (elementToDownload as IParameter != null)
            {
                return device.ExecuteSynchronousDeviceService("DownloadParameter",
                    // Parameter to download
                                                              elementToDownload);
            }

            if (elementToDownload as IExtendedAttribute != null)
            {
                IParameter parentParam = elementToDownload.Parent as IParameter;
                if (parentParam != null)
                {
                    return device.ExecuteSynchronousDeviceService("DownloadParameter",
                        // Parameter to download
                                                                  parentParam);
                }
            }

            return null;
        }

        /// <summary>
        /// Resolves the element the same way as DownloadParameter but calls the UploadParameter
        /// service and returns nothing.
        /// </summary>
        protected static void UploadParameter(DeviceBrick device, IElement elementToUpload)
        {
            if (elementToUpload as IParameter != null)
            {
                device.ExecuteSynchronousDeviceService(
                    "UploadParameter"
                    ,
                    // Parameter to upload
                                    elementToUpload);
            }

            if (elementToUpload as IExtendedAttribute != null)
            {
                IParameter parentParam = elementToUpload.Parent as IParameter;
                if (parentParam != null)
                {
                    device.ExecuteSynchronousDeviceService(
                        "UploadParameter"
                        ,
                        // Parameter to upload
                                        parentParam);
                }
            }
        }

        /// <summary>
        /// Returns the attribute's text, or null when the path does not resolve; callers such as
        /// the version and motor checks in DownloadSystem then receive that null.
        /// </summary>
        protected static string GetAttributeValue(IDeviceBrick device, string wantedPath)
        {
            IAttribute attrib = device.ParametersManager.GetAttribute(wantedPath);

            if (attrib != null)
            {
                return attrib.AsString();
            }

            return null;
        }

    }
}
