using System;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;

using RENLAVO.SysDev.Architecture;

using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;

using Servo4CommandServices.Constants;

using Servo4utils.Services;

namespace Servo4CommandServices
{
    /// <summary>
    /// Exposes the drive's COMMAND state and Synchronized flag as typed events, and starts
    /// single-parameter downloads and uploads on the drive. Initialize must run before any other
    /// member, and Release undoes the event subscriptions it makes.
    /// </summary>
    public class CommandManager : ICommandManager, IAsynchronousServiceLauncher
    {
        #region IAsynchronousServiceLauncher Members

        /// <summary>
        /// Left empty on purpose: the asynchronous download with a callback passes its own
        /// DownloadParameterHandler as the launcher, so this instance gets no results to handle.
        /// </summary>
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
        }

        #endregion

        /// <summary>
        /// Absolute kernel instance.
        /// </summary>
        protected IKernel kernel;

        /// <summary>
        /// Current state attribute of drive : enum COMMAND_STATES
        /// </summary>
        private UInt16EnumAttribute currentStateAttribute;

        /// <summary>
        /// Drive DeviceBrick
        /// </summary>
        private DeviceBrick drive;

        /// <summary>
        /// Drive ParametersManager
        /// </summary>
        private IParametersManagerPort driveDevicePM;

        /// <summary>
        /// Domain Name for the current Drive : to display debug messages
        /// </summary>
        private string dtmName;
        /// <summary>
        /// state of synchro
        /// </summary>
        private BooleanAttribute synchronizedAttribute;
        /// <summary>
        /// SystemDevice DeviceBrick
        /// </summary>
        private SystemDeviceBrick systemDevice;
        /// <summary>
        /// System Extra Data ParametersManager
        /// </summary>
        private IParametersManagerPort systemExtraDataPM;

        /// <summary>
        /// CurrentState special enum have same attributes state that COMMAND in driveECOM.l / drive app
        /// </summary>
        public UInt16EnumAttribute CurrentStateAttribute
        {
            get { return currentStateAttribute; }
        }

        /// <summary>
        /// Drive DeviceBrick
        /// </summary>
        public DeviceBrick Drive
        {
            get { return drive; }
        }

        /// <summary>
        /// Drive ParametersManager
        /// </summary>
        public IParametersManagerPort DriveDevicePM
        {
            get { return driveDevicePM; }
        }

        /// <summary>
        /// Domain Name for the current Drive : to display debug messages
        /// </summary>
        public string DtmName
        {
            get { return dtmName; }
        }

        /// <summary>
        /// kernel
        /// </summary>
        public IKernel Kernel
        {
            get
            {
                return kernel;
            }
        }

        /// <summary>
        /// state of synchro
        /// </summary>
        public BooleanAttribute SynchronizedAttribute
        {
            get
            {
                return synchronizedAttribute;
            }
        }

        /// <summary>
        /// SystemDevice DeviceBrick
        /// </summary>
        public SystemDeviceBrick SystemDevice
        {
            get { return systemDevice; }
        }

        /// <summary>
        /// System Extra Data ParametersManager
        /// </summary>
        public IParametersManagerPort SystemExtraDataPM
        {
            get { return systemExtraDataPM; }
        }

        /// <summary>
        /// Any value outside COMMAND_STATES is reported as NotControllable, so an unknown or
        /// corrupt raw value never shows up as a controlled state.
        /// </summary>
        public static COMMAND_STATES getStateFrom(UInt16 value)
        {
            if (Enum.IsDefined(typeof(COMMAND_STATES), value))
            {
                return (COMMAND_STATES)value;
            }
            return COMMAND_STATES.NotControllable;
        }

        public COMMAND_STATES CurrentState
        {
            get 
            {
                // The cast unboxes, so the attribute must hold a UInt16 exactly; any other boxed
                // type throws InvalidCastException.
                UInt16 value = (UInt16)currentStateAttribute.AsObject();
                return CommandManager.getStateFrom(value);
            }
        }

        /// <summary>
        /// Change command state of drive's graphic by user.
        /// </summary>
        /// <param name="newState">new state</param>
        /// <returns>the state is changed or not</returns>
        public bool ChangeCommandState(string newState)
        {
            // change state
            return currentStateAttribute.ChangeFromString(this, newState);
        }

        /// <summary>
        /// Downloads only the value of a parameter, no notification is sent to the targetted device.
        /// </summary>
        /// <param name="attributeToDownload">Atribute of the parameter to download</param>
        /// <param name="valueToDownload">The value of the parameter to download</param>
        /// <returns>Success</returns>
        public bool DownloadOnlyValue(IAttribute attributeToDownload, object valueToDownload)
        {
            // Execute runs the service synchronously. The return value only tells whether the
            // service started, not whether the drive accepted the value.
            ExecutionResult result = ServiceStarter.Execute(drive, "DownloadParameter", attributeToDownload.Parent, valueToDownload);
            return result.Started;
        }

        /// <summary>
        /// use to download parameter to drive.
        /// </summary>
        /// <param name="attributeToDownload">attribute to download</param>
        /// <returns>downloads or not</returns>
        public bool DownloadParameterAsynchronously(IAttribute attributeToDownload)
        {
            // Fire-and-forget: no launcher is passed, so nobody is told when the download ends.
            ExecutionResult result = ServiceStarter.Start(drive, "DownloadParameter", attributeToDownload.Parent);
            return result.Started;
        }

        /// <summary>
        /// Use to download parameter to drive.
        /// </summary>
        /// <param name="attributeToDownload">attribute to download</param>
        /// <param name="launcher">launcher</param>
        /// <returns>downloads or not</returns>
        public bool DownloadParameterAsynchronously(IAttribute attributeToDownload, IDownloadFinishedHandler launcher)
        {
            // The handler carries the attribute so the callback can report which parameter
            // finished.
            DownloadParameterHandler handler = new DownloadParameterHandler(launcher, attributeToDownload);
            ExecutionResult result = ServiceStarter.Start(drive, "DownloadParameter", handler, attributeToDownload.Parent);
            return result.Started;
        }

        /// <summary>
        /// Use to download parameter to drive.
        /// </summary>
        /// <param name="attributeToDownload">attribute to download</param>
        /// <returns>downloads or not</returns>
        public bool DownloadParameterSynchronously(IAttribute attributeToDownload)
        {
            // Started only reports that the service was launched; the download result itself is
            // not checked.
            ExecutionResult result = ServiceStarter.Execute(drive, "DownloadParameter", attributeToDownload.Parent);
            
            return result.Started;
        }

        /// <summary>
        /// Changes the value of the attribute, then downloads its parameter
        /// </summary>
        /// <param name="attributeToDownload">The attribute of the parameter containing the value</param>
        /// <param name="valueToDownload">The value to download</param>
        /// <returns>changed and downloaded or not</returns>
        public bool DownloadValue(IAttribute attributeToDownload, long valueToDownload)
        {
            // The download is skipped when the local value did not change, so writing the current
            // value again sends nothing to the drive.
            bool changed = attributeToDownload.ChangeFrom(this, valueToDownload);
            if (changed)
            {
                changed = DownloadParameterSynchronously(attributeToDownload);
            }
            return changed;
        }

        /// <summary>
        /// Initializes required data
        /// </summary>
        /// <param name="device">the drive related to the command layer</param>
        public void Initialize(DeviceBrick device)
        {
            // drives
            drive = device;

            // system data
            systemDevice = drive.ParentDevice as SystemDeviceBrick;

            // get domain name of drive
            kernel = drive.Kernel;
            // Runs after kernel is set from drive; it assumes the drive has a kernel.
            dtmName = kernel.DomainId;

            // parameters managers
            systemExtraDataPM = systemDevice.ExtraDataParametersManager;
            // Both managers must be set before InitializeCommandParameters, which reads attributes
            // from driveDevicePM.
            driveDevicePM = drive.ParametersManager;

            // Subscribes to attribute events; a second Initialize without Release would subscribe
            // the handlers twice.
            InitializeCommandParameters();
        }

        /// <summary>
        /// Releases all acquired resources
        /// </summary>
        public void Release()
        {
            // Unsubscribe before nulling the fields; otherwise the attributes keep this instance
            // alive and keep raising events into it.
            synchronizedAttribute.ValueChanged -= synchronizedAttribute_ValueChanged;
            currentStateAttribute.ValueChanged -= currentStateAttribute_ValueChanged;

            currentStateAttribute = null;
            synchronizedAttribute = null;

            drive = null;
            systemDevice = null;
            driveDevicePM = null;
        }

        public void UploadOneParameter(IParameter parameter)
        {
            drive.ExecuteSynchronousDeviceService("UploadParameter", parameter);
        }

        public event CurrentStateChangedEvent CurrentStateChanged;

        public event SynchronizedStateChangedEvent SynchronizedStateChanged;

        /// <summary>
        /// Outside a warm start, listeners always receive true whatever the state argument is; the
        /// real state only passes through during a warm start.
        /// </summary>
        public void InvokeSynchronizedStateChangedEvent(bool state)
        {
            if (this.SynchronizedStateChanged != null)
            {
                // warmstart is in progress
                if (IsWarmStartInProgress())
                {
                    SynchronizedStateChanged(state);
                }
                else
                {
                    SynchronizedStateChanged(true);
                }
            }
        }

        /// <summary>
        /// is warm start is in progress
        /// </summary>
        /// <returns>warm start in progress or not</returns>
        private bool IsWarmStartInProgress()
        {
            bool warmStartIsInProgress = false;

            // A missing attribute counts as "not in progress".
            IAttribute warmStartInProgressAttribute = systemDevice.extraDataParametersManager.GetAttribute("MDL#Environment|CFG#ApplicativeStates|ATB#WarmStartInProgress");
            if (warmStartInProgressAttribute != null)
            {
                warmStartIsInProgress = warmStartInProgressAttribute.AsBoolean();
            }

            return warmStartIsInProgress;
        }

        /// <summary>
        /// Initializes COMMAND parameters : attributes and (un)registration of events on attributes
        /// </summary>
        private void InitializeCommandParameters()
        {
            // get id attribute for new status for COMMAND
            currentStateAttribute = driveDevicePM.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#States|PRM#Command|ATB#Value") as UInt16EnumAttribute;
            // A null result from GetAttribute or from the cast fails here with
            // NullReferenceException, so the drive model must define these attributes with these
            // types.
            currentStateAttribute.ValueChanged += currentStateAttribute_ValueChanged;

            // get status of synchronization
            synchronizedAttribute = driveDevicePM.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#States|PRM#Synchronized|ATB#Value") as BooleanAttribute;
            synchronizedAttribute.ValueChanged += synchronizedAttribute_ValueChanged;
        }

        private void currentStateAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            if (CurrentStateChanged != null)
            {
                CurrentStateChanged(CommandManager.getStateFrom((UInt16)attribute.AsObject()));
            }
        }

        private void synchronizedAttribute_ValueChanged(object sender, IAttribute attribute)
        {
            if (this.SynchronizedStateChanged != null)
            {
                SynchronizedStateChanged(attribute.AsBoolean());
            }
        }


    }

    #region Download Parameter Handler
    /// <summary>
    /// Turns either completion callback from the download service into one NotifyDownloadFinished
    /// call for a single attribute.
    /// </summary>
    class DownloadParameterHandler : IAsynchronousServiceLauncher, IServiceLauncher
    {
        private readonly IDownloadFinishedHandler downloadFinishedHandler;

        private readonly IAttribute localAttribute;

        public DownloadParameterHandler(IDownloadFinishedHandler downloadFinishedHandler,
            IAttribute localAttribute)
        {
            this.downloadFinishedHandler = downloadFinishedHandler;
            this.localAttribute = localAttribute;
        }

        #region IAsynchronousServiceLauncher Members
        public void NotifyAsynchronousServiceExecutionFinished(string serviceId, IServiceOwner owner, object[] result)
        {
            bool success = false;

            // Anything other than exactly one result element counts as failure; a single element
            // must be a boxed bool, or the cast throws.
            if ((result != null) &&
                (result.Length == 1))
            {
                success = (bool)result[0];
            }

            downloadFinishedHandler.NotifyDownloadFinished(localAttribute, success);
        }

        public void NotifyServiceFinished(string serviceId, ExecutionResult executionResult)
        {
            downloadFinishedHandler.NotifyDownloadFinished(localAttribute, executionResult.Successfull);
        }

        #endregion
    }
    #endregion
}
