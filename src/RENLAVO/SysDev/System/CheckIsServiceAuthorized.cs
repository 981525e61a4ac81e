using ArchitectureLayer.Architecture;
using ArchitectureLayer.Architecture.Attributes;
using ArchitectureLayer.Services;
using RENLAVO.FM;
using RENLAVO.SysDev.Architecture;
using RENLAVO.SysDev.Device;
using RENLAVO.SysDev.Properties;
using ParametersManager.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Attributes.Enum;
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using Tools.Xml;

namespace RENLAVO.SysDev.System
{
    /// <summary>
    /// Service answering whether another service may run. The result is always a two-element array:
    /// true, then a ServiceResult. Unknown or unregistered service ids are accepted by default.
    /// </summary>
    [DefaultService(true)]
    public class CheckIsServiceAuthorized : SynchronousService
    {
        #region const
        /// <summary>
        /// The service identifier
        /// </summary>
        private const string _ServiceID = "CheckIsServiceAuthorized";

        // ***************************PM_PATH******************************
        /// <summary>
        /// The current uc
        /// </summary>
        protected const string CURRENT_UC = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CurrentUC";

        /// <summary>
        /// The compare demo mode
        /// </summary>
        protected const string COMPARE_MODE = "MDL#Environment|CFG#States|CFG#ApplicativeStates|ATB#CompareMode";


        /// <summary>
        /// The active command panel
        /// </summary>
        protected const string COMMAN_ACTIVE_STATE = "MDL#Environment|CFG#CommandStates|PRM#Command.Connect|ATB#command.state";

        /// <summary>
        /// The is control panel active
        /// </summary>
        protected const string CONTROL_ACTIVE_STATE = "MDL#Environment|CFG#ATVCommandState|PRM#State_IsConnected|ATB#command.state";
        /// <summary>
        /// The scope state
        /// </summary>
        protected const string SCOPE_STATE = "MDL#ExtraDataPM|CFG#ScopeAcquisition|ATB#ScopeStateCurrent";
        /// <summary>
        /// The connexion status path
        /// </summary>
        protected const string CONNEXION_STATUS_PATH = "MDL#Environment|CFG#ApplicativeStates|PRM#ConnexionStatus|ATB#value";

        /// <summary>
        /// The drive states path
        /// </summary>
        protected const string DRIVE_STATES_PATH = "MDL#Environment|CFG#States|CFG#DeviceStates|PRM#";
        /// <summary>
        /// The ATB value
        /// </summary>
        protected const string ATB_VALUE = "|ATB#value";

        /// <summary>
        /// The memo in progress
        /// </summary>
        protected const string MEMO_IN_PROGRESS = DRIVE_STATES_PATH + "MemoInProgress" + ATB_VALUE;

        /// <summary>
        /// The high power supply
        /// </summary>
        protected const string HIGH_POWER_SUPPLY = DRIVE_STATES_PATH + "HighPowerSupply" + ATB_VALUE;

        /// <summary>
        /// The motor running
        /// </summary>
        protected const string MOTOR_RUNNING = DRIVE_STATES_PATH + "MotorRunning" + ATB_VALUE;

        /// <summary>
        /// The current injection
        /// </summary>
        protected const string CURRENT_INJECTION = DRIVE_STATES_PATH + "CurrentInjection" + ATB_VALUE;

        /// <summary>
        /// The running forward
        /// </summary>
        protected const string RUNNING_FORWARD = DRIVE_STATES_PATH + "RunningForward" + ATB_VALUE;

        /// <summary>
        /// The in fault
        /// </summary>
        protected const string IN_FAULT = DRIVE_STATES_PATH + "InFault" + ATB_VALUE;

        /// <summary>
        /// The fault details
        /// </summary>
        protected const string FAULT_DETAILS = DRIVE_STATES_PATH + "FaultDetails" + ATB_VALUE;

        /// <summary>
        /// The fault reset allowed
        /// </summary>
        protected const string FAULT_RESET_ALLOWED = DRIVE_STATES_PATH + "FaultResetAllowed" + ATB_VALUE;

        /// <summary>
        /// The device controler by another ps3
        /// </summary>
        protected const string DEVICE_CONTROLED_BY_ANOTHER_PS3 = DRIVE_STATES_PATH + "DeviceControledByAnotherPS3" + ATB_VALUE;

        /// <summary>
        /// The device controled by ps3
        /// </summary>
        protected const string DEVICE_CONTROLED_BY_PS3 = DRIVE_STATES_PATH + "DeviceControledByPS3" + ATB_VALUE;

        /// <summary>
        /// The local mode forced
        /// </summary>
        protected const string LOCAL_MODE_FORCED = DRIVE_STATES_PATH + "LocalModeForced" + ATB_VALUE;

        /// <summary>
        /// The ready for gating request
        /// </summary>
        protected const string READY_FOR_GATING_REQUEST = DRIVE_STATES_PATH + "ReadyForGatingRequest" + ATB_VALUE;

        /// <summary>
        /// The disable volta
        /// </summary>
        protected const string DISABLE_VOLTA = DRIVE_STATES_PATH + "NotReadyForGatingRequest_DisableVolta" + ATB_VALUE;

        /// <summary>
        /// The dc stop
        /// </summary>
        protected const string DC_STOP = DRIVE_STATES_PATH + "NotReadyForGatingRequest_DCStop" + ATB_VALUE;

        /// <summary>
        /// The fast stop
        /// </summary>
        protected const string FAST_STOP = DRIVE_STATES_PATH + "NotReadyForGatingRequest_FastStop" + ATB_VALUE;

        /// <summary>
        /// The power removal
        /// </summary>
        protected const string POWER_REMOVAL = DRIVE_STATES_PATH + "NotReadyForGatingRequest_PowerRemoval" + ATB_VALUE;

        /// <summary>
        /// The velocity
        /// </summary>
        protected const string VELOCITY = DRIVE_STATES_PATH + "Velocity" + ATB_VALUE;

        /// <summary>
        /// The local stop
        /// </summary>
        protected const string LOCAL_STOP = DRIVE_STATES_PATH + "LocalStop" + ATB_VALUE;

        /// <summary>
        /// The forced local
        /// </summary>
        protected const string FORCED_LOCAL = DRIVE_STATES_PATH + "ForcedLocal" + ATB_VALUE;

        /// <summary>
        /// The force run
        /// </summary>
        protected const string FORCE_RUN = DRIVE_STATES_PATH + "ForceRun" + ATB_VALUE;

        /// <summary>
        /// The no power
        /// </summary>
        protected const string NO_POWER = DRIVE_STATES_PATH + "NoPower" + ATB_VALUE;

        /// <summary>
        /// The autotune running
        /// </summary>
        protected const string AUTOTUNE_RUNNING = "MDL#Environment|CFG#States|CFG#ApplicativeStates|CFG#AdditionnalStates|CFG#AutotuneStates|PRM#Running|ATB#value";
        #endregion

        #region fields
        /// <summary>
        /// Holds the connection status text; compared with "ONLINE" when a disconnect is requested.
        /// </summary>
        private IAttribute connectedAtt;


        //Command Panel State
        /// <summary>
        /// The is command panel active
        /// </summary>
        protected IAttribute isCommandPanelActive;

        /// <summary>
        /// The scope state
        /// </summary>
        protected Int32EnumAttribute scopeState;

        /// <summary>
        /// The control panel state
        /// </summary>
        protected IAttribute isControlPanelActive;

        #region Drive Status
        /// <summary>
        /// The memo in progress
        /// </summary>
        protected IAttribute memoInProgress;

        /// <summary>
        /// The high power supply
        /// </summary>
        protected IAttribute highPowerSupply;

        /// <summary>
        /// The motor running
        /// </summary>
        protected IAttribute motorRunning;

        /// <summary>
        /// The current injection
        /// </summary>
        protected IAttribute currentInjection;

        /// <summary>
        /// The running forward
        /// </summary>
        protected IAttribute runningForward;

        /// <summary>
        /// The in fault
        /// </summary>
        protected IAttribute inFault;

        /// <summary>
        /// The fault details
        /// </summary>
        protected UInt16Attribute faultDetails;

        /// <summary>
        /// The fault reset allowed
        /// </summary>
        protected IAttribute faultResetAllowed;

        /// <summary>
        /// The device controled by another ps3
        /// </summary>
        protected IAttribute deviceControledByAnotherPS3;

        /// <summary>
        /// The device controled by PS3
        /// </summary>
        protected IAttribute deviceControledByPS3;

        /// <summary>
        /// The local mode forced
        /// </summary>
        protected IAttribute localModeForced;

        /// <summary>
        /// The ready for gating request
        /// </summary>
        protected IAttribute readyForGatingRequest;

        /// <summary>
        /// The not ready for gating request_ disable volta
        /// </summary>
        protected IAttribute notReadyForGatingRequest_DisableVolta;

        /// <summary>
        /// The not ready for gating request_ DC stop
        /// </summary>
        protected IAttribute notReadyForGatingRequest_DCStop;

        /// <summary>
        /// The not ready for gating request_ fast stop
        /// </summary>
        protected IAttribute notReadyForGatingRequest_FastStop;

        /// <summary>
        /// The not ready for gating request_ power removal
        /// </summary>
        protected IAttribute notReadyForGatingRequest_PowerRemoval;

        /// <summary>
        /// The velocity
        /// </summary>
        protected Int16Attribute velocity;

        /// <summary>
        /// The local stop
        /// </summary>
        protected IAttribute localStop;

        /// <summary>
        /// The forced local
        /// </summary>
        protected IAttribute forcedLocal;

        /// <summary>
        /// The force run
        /// </summary>
        protected IAttribute forceRun;

        /// <summary>
        /// The autotune running
        /// </summary>
        protected IAttribute autotuneRunning;

        /// <summary>
        /// The current uc
        /// </summary>
        protected IAttribute currentUC;
        #endregion
        #endregion

        #region properties
        /// <summary>
        /// The system device
        /// </summary>
        protected readonly SystemDeviceBrick systemDevice;

        /// <summary>
        /// The compare demo mode attribute
        /// </summary>
        private IAttribute compareModeAtt;
        #endregion

        #region fields
        /// <summary>
        /// Is it first time activation diag
        /// </summary>
        protected bool isFirstWarning = true;

        /// <summary>
        /// Customized service authorizations dictionary
        /// </summary>
        private Dictionary<string, AddCustomizedServiceAutorization> authorizationsServicesTable = new Dictionary<string, AddCustomizedServiceAutorization>();
        #endregion

        #region Constructor
        /// <summary>
        /// Initializes a new instance of the <see cref="CheckIsServiceAuthorized"/> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner</param>
        public CheckIsServiceAuthorized(IArchitectureElement serviceOwner)
            : base(_ServiceID, (IServiceOwner)serviceOwner)
        {
            // Null when the owner is not a SystemDeviceBrick, in which case every later access to
            // systemDevice throws.
            systemDevice = serviceOwner as SystemDeviceBrick;
        }
        #endregion

        #region sevice override
        /// <summary>
        /// Befores the run.
        /// </summary>
        /// <returns>
        ///   <c>true</c> if the base preparation succeeded, <c>false</c> otherwise
        /// </returns>
        public override bool BeforeExecute()
        {
            // Attributes are resolved once and cached. currentUC is the guard, so if its path
            // resolves to null the whole lookup is repeated on every call.
            if (currentUC == null)
            {
                currentUC = systemDevice.extraDataParametersManager.GetAttribute(CURRENT_UC);
                connectedAtt = systemDevice.extraDataParametersManager.GetAttribute(CONNEXION_STATUS_PATH);
                compareModeAtt = systemDevice.extraDataParametersManager.GetAttribute(COMPARE_MODE);
                isCommandPanelActive = systemDevice.extraDataParametersManager.GetAttribute(COMMAN_ACTIVE_STATE);
                isControlPanelActive = systemDevice.extraDataParametersManager.GetAttribute(CONTROL_ACTIVE_STATE);
                // Direct casts throw InvalidCastException if the attribute at this path has
                // another type; a null result passes through.
                scopeState = (Int32EnumAttribute)systemDevice.extraDataParametersManager.GetAttribute(SCOPE_STATE);
                memoInProgress = systemDevice.extraDataParametersManager.GetAttribute(MEMO_IN_PROGRESS);
                highPowerSupply = systemDevice.extraDataParametersManager.GetAttribute(HIGH_POWER_SUPPLY);
                motorRunning = systemDevice.extraDataParametersManager.GetAttribute(MOTOR_RUNNING);
                currentInjection = systemDevice.extraDataParametersManager.GetAttribute(CURRENT_INJECTION);
                runningForward = systemDevice.extraDataParametersManager.GetAttribute(RUNNING_FORWARD);

                inFault = systemDevice.extraDataParametersManager.GetAttribute(IN_FAULT);
                faultDetails = (UInt16Attribute)systemDevice.extraDataParametersManager.GetAttribute(FAULT_DETAILS);
                faultResetAllowed = systemDevice.extraDataParametersManager.GetAttribute(FAULT_RESET_ALLOWED);
                deviceControledByAnotherPS3 = systemDevice.extraDataParametersManager.GetAttribute(DEVICE_CONTROLED_BY_ANOTHER_PS3);
                deviceControledByPS3 = systemDevice.extraDataParametersManager.GetAttribute(DEVICE_CONTROLED_BY_PS3);
                localModeForced = systemDevice.extraDataParametersManager.GetAttribute(LOCAL_MODE_FORCED);
                readyForGatingRequest = systemDevice.extraDataParametersManager.GetAttribute(READY_FOR_GATING_REQUEST);
                notReadyForGatingRequest_DisableVolta = systemDevice.extraDataParametersManager.GetAttribute(DISABLE_VOLTA);
                notReadyForGatingRequest_DCStop = systemDevice.extraDataParametersManager.GetAttribute(DC_STOP);
                notReadyForGatingRequest_FastStop = systemDevice.extraDataParametersManager.GetAttribute(FAST_STOP);
                notReadyForGatingRequest_PowerRemoval = systemDevice.extraDataParametersManager.GetAttribute(POWER_REMOVAL);
                velocity = (Int16Attribute)systemDevice.extraDataParametersManager.GetAttribute(VELOCITY);
                localStop = systemDevice.extraDataParametersManager.GetAttribute(LOCAL_STOP);
                forcedLocal = systemDevice.extraDataParametersManager.GetAttribute(FORCED_LOCAL);
                forceRun = systemDevice.extraDataParametersManager.GetAttribute(FORCE_RUN);
                autotuneRunning = systemDevice.extraDataParametersManager.GetAttribute(AUTOTUNE_RUNNING);
            }
            // Runs even when the attributes were already cached, so the base preparation happens
            // on every call.
            return base.BeforeExecute();
        }
        #endregion

        #region Service implementation

        /// <summary>
        /// Expects arguments[0] to be the service id and an optional arguments[1] to be that
        /// service's own argument array. Any other shape gives ServiceAccepted.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            ServiceResult result = ServiceResult.ServiceAccepted;

            // Called explicitly so the cached attributes exist before IsAuthorizedService reads
            // them.
            BeforeExecute();

            if ((arguments != null) && (arguments.Length > 0) && (arguments[0] is string))
            {
                // looking for serviceid
                string serviceId = (string)arguments[0];
                object[] serviceArgs = null;
                if (arguments.Length > 1)
                { // and for service parameters
                    // Direct cast: a non-null second argument that is not object[] throws
                    // InvalidCastException.
                    serviceArgs = (object[])arguments[1];
                }
                // Only services registered as synchronous (globally or for this device) or as
                // asynchronous are checked; anything else is accepted unchecked.
                if (!string.IsNullOrEmpty(serviceId) && (kernel.ServicesManager.SynchronousServiceRegistered(serviceId)
                    || kernel.ServicesManager.SynchronousServiceRegistered(serviceId, systemDevice)
                    || kernel.ServicesManager.AsynchronousServiceRegistered(serviceId)))
                {
                    // A customized check registered for the id replaces the default rules
                    // entirely; it does not run in addition to them.
                    result = (authorizationsServicesTable.ContainsKey(serviceId)) ? authorizationsServicesTable[serviceId](serviceId, serviceArgs) : IsAuthorizedService(serviceId, serviceArgs);
                }

            }
            return new object[] { true, result };
        }

        /// <summary>
        /// Adds the customized service autorization.
        /// </summary>
        /// <param name="serviceId">The service identifier.</param>
        /// <param name="addCustomizedServiceAuthorization">The add customized service authorization.</param>
        protected void AddCustomizedServiceAutorization(string serviceId, AddCustomizedServiceAutorization addCustomizedServiceAuthorization)
        {
            // The first registration for an id wins; later ones are silently ignored.
            if (!authorizationsServicesTable.ContainsKey(serviceId))
                authorizationsServicesTable.Add(serviceId, addCustomizedServiceAuthorization);
        }

        /// <summary>
        /// Default rules: Disconnect is refused while a command or control panel is active or while
        /// a scope acquisition is armed; Connect, Upload and Download need the first-activation
        /// danger screen to be acknowledged.
        /// </summary>
        protected virtual ServiceResult IsAuthorizedService(string serviceId, object[] serviceArgs)
        {
            ServiceResult result = ServiceResult.ServiceAccepted;
            bool isDisplayFirstDangerScreen;

            switch (serviceId)
            {
                case "Disconnect":
                    // connectedAtt is dereferenced here without a null check, although the scope
                    // check below tests it for null.
                    if (connectedAtt.AsString() == "ONLINE")
                    {
                        // The safety popup is shown and the disconnect is refused while either
                        // panel could still be driving the motor.
                        if (isCommandPanelActive.AsBoolean() || isControlPanelActive.AsBoolean())
                        {
                            systemDevice.functionManager.DisplayComplexDialogBoxNoBorder("SafetyPopup.SafetyCommandActiveDanger");
                            result = ServiceResult.ServiceRejected;
                        }
                    }
                    // Only reached if the panel check passed, so at most one dialog is shown per
                    // request.
                    if ((result == ServiceResult.ServiceAccepted) && (connectedAtt != null) && connectedAtt.AsString() == "ONLINE" && scopeState != null && (scopeState.AsString() == "TRIGGERING" || scopeState.AsString() == "READY"))
                    {
                        systemDevice.functionManager.DisplayMessageDialogBox(new MsgConf(MsgIco.ERROR, MsgStyle.Detailed, MsgBt.OK, Resources.DISCONNECT_REFUSED_DURING_SCOPE_ACQUISITION_TITLE), new List<string>() { Resources.DISCONNECT_REFUSED_DURING_SCOPE_ACQUISITION_MESSAGE });
                        result = ServiceResult.ServiceRejected;
                    }
                    break;
                case "Connect":
                    // The danger screen is shown only until its first acknowledgement; after that
                    // the call returns true without a dialog.
                    isDisplayFirstDangerScreen = DisplayFirstActivationDangerScreen(serviceId);
                    result = isDisplayFirstDangerScreen ? ServiceResult.ServiceAccepted : ServiceResult.ServiceRejected;
                    break;
                case "Upload":
                case "Download":
                    isDisplayFirstDangerScreen = DisplayFirstActivationDangerScreen(serviceId);
                    if (!isDisplayFirstDangerScreen)
                    {
                        // The caller is told the transfer finished even though it never ran, so it
                        // does not wait for a completion that will not come.
                        NotifyUploadOrDownloadCancelled(serviceId, serviceArgs);
                        // In the PS3 FDT case the refusal is reported as Success, which matches
                        // the success="False" written in the notification.
                        result = systemDevice.IsPS3FDT() ? ServiceResult.Success : ServiceResult.ServiceRejected;
                    }
                    else
                        result = ServiceResult.ServiceAccepted;
                    break;
                default:
                    result = ServiceResult.ServiceAccepted;
                    break;
            }

            return result;
        }

        /// <summary>
        /// Displays the first activation danger screen only at first Download or connection.
        /// </summary>
        /// <param name="serviceId">The service identifier.</param>
        /// <returns></returns>
        protected bool DisplayFirstActivationDangerScreen(string serviceId)
        {
            bool success = false;
            if (isFirstWarning)
            {
                switch (serviceId)
                {
                    case "Upload":
                    case "Download":
                    case "Connect":
                        // In DOWNLOAD_COMPARE mode the screen is skipped and isFirstWarning stays
                        // true, so it can still appear on the next normal action.
                        if (compareModeAtt != null && "DOWNLOAD_COMPARE".Equals(compareModeAtt.AsString()))
                            success = true;
                        else
                        {
                            // A null answer or any first value other than 1 counts as refusal, and
                            // the screen will be shown again next time.
                            object[] answer = systemDevice.functionManager.DisplayComplexDialogBoxNoBorder("SafetyPopup.FirstActivationDangerScreen");
                            if (answer != null)
                            {
                                // Unboxing cast: answer[0] must be a boxed int, otherwise
                                // InvalidCastException is thrown.
                                if ((int)answer[0] == 0x01)
                                {
                                    success = true;
                                    isFirstWarning = false;
                                }
                            }
                        }
                        break;
                    // Other service ids return false while the first warning is pending.
                    default:
                        break;
                }
            }
            else
                success = true;
            return success;
        }

        /// <summary>
        /// Notify that Upload or download finished cause cancelled
        /// </summary>
        /// <param name="serviceId">The cancelled service identifier.</param>
        /// <param name="serviceArgs">The service arguments, holding the invoke id.</param>
        protected void NotifyUploadOrDownloadCancelled(string serviceId, object[] serviceArgs)
        {
            // Requires serviceArgs to have at least one element and its first element to be a
            // string invoke id; a null array throws.
            string invokeId = (string)serviceArgs[0];
            string eventName;
            string serviceName;

            StringBuilder sb = new StringBuilder();
            XmlWriter writer = Writing.CreateXmlWriter(true, true, sb);

            if (serviceId == "Upload")
            {
                eventName = "UploadFinished";
                serviceName = "OnUploadFinished";
            }
            else if (serviceId == "Download")
            {
                eventName = "DownloadFinished";
                serviceName = "OnDownloadFinished";
            }
            else
                throw new Exception("CheckIsServiceAuthorized notification unknown");

            Writing.StartBuffer(writer, eventName, null);
            writer.WriteAttributeString("invokeId", invokeId);
            // The reported success value is the opposite of IsPS3FDT().
            writer.WriteAttributeString("success", (systemDevice.IsPS3FDT()) ? false.ToString() : true.ToString());
            Writing.CloseBuffer(writer);

            systemDevice.Kernel.ServicesManager.NotifyEvent(serviceName, sb.ToString());
        }
        #endregion
    }
}
