using System;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ArchitectureLayer.Services;
using RENLAVO.FM.Architecture;
using ParametersManager.Architecture;
using Servo4CommandServices.Constants;
using Servo4utils.Services;
using Servo4utils;
using ParametersManager.Valorizations.Attributes.Enum;
using Servo4CommonUtils;
namespace Servo4CommandServices
{
    // service dealing with exclusive access control
    public class Servo4ControlService : AsynchronousServiceLoop
    {
        #region constants
        /// <summary>
        /// This id is passed to the base service, so renaming the value changes how the service is
        /// registered, whatever the constant is called.
        /// </summary>
        public const string SERVO3_EXCLUSIVE_ACCESS_SERVICE_ID = "Servo4ExclusiveAccess";
        #endregion

        #region attributes

        IAttribute DCOM_STATUSWORD_Attribute;   // attribute for DCMCOM_STATUSWORD to deal with - V HIGH V
        IAttribute DCOM_STATUSWORD_ZSPD_Attribute;   // attribute for bit of DCMCOM_STATUSWORD to deal with - V HIGH V

        IConfiguration GrabControlConf;         // configure to validate exclusive access    - V HIGH V
        
        IAttribute MAND_ACCESSEXCL_Attribute;   // attribute for IXX_MAND_ACCESSEXCL to deal with
        IAttribute MAND_ACCESSINFO_Attribute;   // attribute for IXX_MAND_ACCESSINFO to deal with

        IConfiguration ReleaseControlConf;      // configure to confirm release    - V HIGH V

        IAttribute SER_NODEGUARD_Attribute;     // attribute for IXX_SER_NODEGUARD to deal with       - V HIGH V

        IAttribute commandState_Attribute;      // attribute for commandState

        UInt16EnumAttribute currentControlledStateAttribute;    // enumAttribute to get current state of commanded state
        BooleanAttribute exclusiveBoolean_Attribute;            // attribute for exclusiveBoolean

        /// <summary>
        /// Null when the owner is not a DeviceBrick; BeforeRun dereferences it without a check.
        /// </summary>
        readonly DeviceBrick drive;             // device on which this service operates, defined by serviceOwner

        IFunctionsProvider functionsManager;    // permit to use functions

        /// <summary>
        /// Guards DoOneStep against re-entry while a modal dialog or download is still running
        /// inside the previous step.
        /// </summary>
        volatile bool isExecuting;                // boolean to know if "command thread" is currently executing one iteration

        string subService;

        /// <summary>
        /// Set only after a grab request or release confirmation succeeded; while true the loop
        /// keeps running and status word changes are acted on.
        /// </summary>
        volatile bool waitForEndOfMovement;        // if true, ask to check end of movement when DCOM_STATUSWORD_Attribute changed
        #endregion

        #region builders
        public Servo4ControlService(IServiceOwner serviceOwner)
            : base(SERVO3_EXCLUSIVE_ACCESS_SERVICE_ID, serviceOwner)
        {
            // The owner is still kept by the base class; the upload and download helpers reach it
            // there through owner.
            drive = serviceOwner as DeviceBrick;  
        }
        #endregion

        #region methods
        // callback method called when DCOM_STATUSWORD_Attribute changed, we check end of movement now
        private void DCOM_STATUSWORD_Attribute_ValueChanged(object sender, IAttribute attribute)
        {
            CheckEndOfMovement();
        }

        public override object[] AfterRun(bool interupted, params object[] arguments)
        {
            // Unhooking here pairs with the subscription in BeforeRun, which only happens while
            // the field is null, so each run subscribes exactly once.
            if (DCOM_STATUSWORD_Attribute != null)
                DCOM_STATUSWORD_Attribute.ValueChanged -= new ParametersManager.Valorizations.Attributes.IAttributeValueChangedHandler(DCOM_STATUSWORD_Attribute_ValueChanged);

            functionsManager = null;
            MAND_ACCESSEXCL_Attribute = null;
            MAND_ACCESSINFO_Attribute = null;

            // The zero-speed bit, node guard and state attributes stay cached across runs; only
            // these fields are looked up again by the next BeforeRun.
            DCOM_STATUSWORD_Attribute = null;

            GrabControlConf = null;
            ReleaseControlConf = null;

            return new object[] { true };
        }

        // it's in this method that we have to initialize variable to optimize performance
        public override bool BeforeRun(params object[] arguments)
        {
            // The first argument selects the action: GrabControl, ReleaseControl or
            // ForceReleaseControl. Any other non-empty value does nothing and the loop stops on
            // its first step.
            subService = ServoUtils.CheckArgumentAs<string>(arguments, string.Empty, 0);
            if (string.IsNullOrEmpty(subService))
            {
                Servo4Debug.DebugOutput.WriteError("Servo4ControlService : subService  null");
                return false;
            }

            functionsManager = this.drive.FunctionManager;            

            if (MAND_ACCESSEXCL_Attribute == null)
                MAND_ACCESSEXCL_Attribute = this.drive.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_32|ATB#Value");

            if (MAND_ACCESSINFO_Attribute == null)
                MAND_ACCESSINFO_Attribute = this.drive.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_31|ATB#Value");

            if (DCOM_STATUSWORD_Attribute == null)
            {
                DCOM_STATUSWORD_Attribute = this.drive.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P0_46|ATB#Value");
                // Subscribing makes zero-speed confirmation react to status word changes between
                // loop steps, not only at the first step.
                DCOM_STATUSWORD_Attribute.ValueChanged += new IAttributeValueChangedHandler(DCOM_STATUSWORD_Attribute_ValueChanged);
            }

            if (DCOM_STATUSWORD_ZSPD_Attribute == null)
                DCOM_STATUSWORD_ZSPD_Attribute = this.drive.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P0_46|ATB#Value|BIT#ID_P0_46_2");

            if (SER_NODEGUARD_Attribute == null)
                SER_NODEGUARD_Attribute = drive.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_03|ATB#Value");

            
            if (commandState_Attribute == null)
                commandState_Attribute = this.drive.ParentDevice.ExtraDataParametersManager.GetAttribute("MDL#Environment|CFG#CommandStates|PRM#Command.Connect|ATB#command.state");

            
            if (currentControlledStateAttribute == null)
                currentControlledStateAttribute = drive.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#States|PRM#Command|ATB#Value") as UInt16EnumAttribute;
            if (exclusiveBoolean_Attribute == null)
                exclusiveBoolean_Attribute = drive.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#States|PRM#AccessByChannel|ATB#Exclusive") as BooleanAttribute;

            // Reset so a flag left from an interrupted run cannot complete a grab or release by
            // itself.
            waitForEndOfMovement = false;

            if (GrabControlConf == null)
                GrabControlConf = drive.ParametersManager.GetElement("MDL#DeviceParameters|CFG#Main|CFG#CommandPanel|CFG#Additional panels|CFG#GrabControl") as IConfiguration ;
            if (ReleaseControlConf == null)
                ReleaseControlConf = drive.ParametersManager.GetElement("MDL#DeviceParameters|CFG#Main|CFG#CommandPanel|CFG#Additional panels|CFG#ReleaseControl") as IConfiguration;

            return true;
        }

        // method called when we want to perform one step of the do loop
        protected override void DoOneStep()
        {
            // Checked before the re-entry guard, so a stop request ends the step even while
            // another step is executing.
            if (StopRequired())
            {
                return;
            }

            if (isExecuting)
            {
                return;
            }

            isExecuting = true;

            if (subService == "GrabControl")
            {
                if (!waitForEndOfMovement)
                    StartGrabbingControl();
                // Checked at once because the motor may already be at zero speed, in which case
                // the grab completes in this same step.
                CheckEndOfMovement();
            }
            else if (subService == "ReleaseControl")
            {
                if (!waitForEndOfMovement)
                    StartReleasingControl();
                CheckEndOfMovement();
            }
            else if (subService == "ForceReleaseControl")
            {
                ForceReleaseControl();
            }

            // let's stop this "thread" if no start seems needed
            if (!this.waitForEndOfMovement)
            {
                this.Stop();
            }

            // Cleared only on normal return; an exception in the step would leave it set and block
            // every later step.
            isExecuting = false;
        }

        protected bool GetCurrentCommandStates(out COMMAND_STATES currentState)
        {
            if (this.currentControlledStateAttribute != null)
            {
                ConvertionResult c = Converters.GetInt64ValueInvariant(this.currentControlledStateAttribute.AsObject());
                if (!c.Success)
                    Servo4Debug.DebugOutput.WriteError("GetCurrentCommandStates : could not convert " + this.currentControlledStateAttribute.AsString() + " to UInt16");
                else
                {
                    // The cast keeps only the low 16 bits, so for example 65539 is tested as 3 and
                    // read as Controlled.
                    if (Enum.IsDefined(typeof(COMMAND_STATES), (ushort)c.Value))
                    {
                        currentState = (COMMAND_STATES)c.Value;
                        return true;
                    }
                }
            }
                                    
           // Undefined or unreadable values report NotControllable and false so callers skip the
           // state-dependent action.
           currentState = COMMAND_STATES.NotControllable;                    
           return false;
        }
        

        // method allowting to cancel an exclusive access request, when the other device does'nt answer
        // even if the the case seems impossible, this can ocures, notably if the drive is swithced off, and never started in an exclusive state
        // this can also ocure if the device is unplug after the drive has accept exclusive access
        protected virtual void ForceReleaseControl()
        {
            COMMAND_STATES currentState = COMMAND_STATES.NotControllable;
            if (!GetCurrentCommandStates(out  currentState))
                return;

            // True only for Controlled and SWEnabled, the states where this connection still holds
            // the drive and must give it back.
            if ( ((ushort)currentState > (ushort)COMMAND_STATES.NotControllable)       
                && currentState != COMMAND_STATES.NotControlled )
            {
                DownloadValue(SER_NODEGUARD_Attribute, 0);
                DownloadMandAcessexclParameter(Constants.Servo4Constants.Mand_AccessExcl.exclusiveAccess.RELEASE);
            }

            // The connection is marked released even when no release was sent to the drive, so the
            // tool can recover from a drive that stopped answering.
            commandState_Attribute.ChangeFrom(this, false);

            waitForEndOfMovement = false;
        }
       
        // method called when we think we can stop the motor
        private void CheckEndOfMovement()
        {            
            if (DCOM_STATUSWORD_ZSPD_Attribute == null   )
                return;

            // Bit 2 of the status word; true means the motor is at zero speed.
            bool ZSPD_bit_true = DCOM_STATUSWORD_ZSPD_Attribute.AsBoolean();

            if (subService == "GrabControl")
            {
                if (waitForEndOfMovement)   // if we're currently waiting for movement (and not been grabbed yet)
                {
                    if (ZSPD_bit_true)
                    {
                        commandState_Attribute.ChangeFrom(this, true);                        
                        waitForEndOfMovement = false;
                    }
                }
            }
            else if (subService == "ReleaseControl")
            {
                if (waitForEndOfMovement)   // if we're currently waiting for movement
                {
                    if (ZSPD_bit_true)
                    {
                        // Exclusive access is given back only once the motor is at zero speed, and
                        // the connection is marked free after the release was requested.
                        DownloadMandAcessexclParameter(Constants.Servo4Constants.Mand_AccessExcl.exclusiveAccess.RELEASE);
                        commandState_Attribute.ChangeFrom(this, false);                                              
                        waitForEndOfMovement = false;
                    }
                }
            }
        }

        // download exclusive access request - specific method to unify code
        private bool DownloadMandAcessexclParameter(Constants.Servo4Constants.Mand_AccessExcl.exclusiveAccess newValue)
        {
            return this.DownloadOnlyValue(this.MAND_ACCESSEXCL_Attribute, newValue) ;
        }

        public bool UploadOneValue(IAttribute attributeToUpload)
        {
            // Returns true as soon as the upload starts; the value is not yet read back when this
            // returns.
            ExecutionResult result = ServiceStarter.Execute(this.owner as IDeviceBrick, "UploadParameter", attributeToUpload.Parent);
            return result.Started;
        }

        private bool DownloadOnlyValue(ParametersManager.Valorizations.Attributes.IAttribute attributeToDownload, object valueToDownload)
        {
            ExecutionResult result = ServiceStarter.Execute(this.owner as IDeviceBrick, "DownloadParameter", attributeToDownload.Parent, valueToDownload);
            return result.Started;
        }

        private bool DownloadValue(IAttribute attributeToDownload, Int64 valueToDownload)
        {
            // The drive is sent the value only if the local attribute accepted it; true requires
            // the download both to start and to succeed.
            if (attributeToDownload.ChangeFrom(this, valueToDownload))
            {
                ExecutionResult result = ServiceStarter.Execute(drive, "DownloadParameter", attributeToDownload.Parent);
                return (result.Started && result.Successfull);
            }
            return false;
        }

        // check if exclusive access is already granted to current device
        private bool IsExclusiveAccessAlreadyGranted()
        {
            if (exclusiveBoolean_Attribute == null)
                return false;

            return exclusiveBoolean_Attribute.AsBoolean();
        }

        // method called when we want to grab exclusive access
        private void StartGrabbingControl()
        {
            // we will upload IXX_MAND_ACCESSINFO, so as to know which device has exclusive access
            UploadOneValue(MAND_ACCESSINFO_Attribute);
            if (!IsExclusiveAccessAlreadyGranted())
            {
                Int64 choice = 0;

                // ask confirmation, to permit user to change his mind
                COMMAND_STATES currentState = COMMAND_STATES.NotControllable;
                // The dialog is shown only in NotControlled; in every other state choice stays 0
                // and the request ends as a cancel.
                if (GetCurrentCommandStates(out currentState) && currentState == COMMAND_STATES.NotControlled)
                {
                    object[] result = functionsManager.DisplayComplexDialogBoxNoBorder("GrabControl", this.GrabControlConf);
                    if (result.Length > 0)
                    {
                        ConvertionResult c = Converters.GetInt64ValueInvariant(result[0]);
                        if (c.Success)
                            choice = c.Value;
                    }
                }
                else
                    Servo4Debug.DebugOutput.WriteInfo("StartGrabbingControl : CommandStates don't allow to ask exclusive access");
                // 0 means cancel or an unreadable dialog result; any non-zero result goes on with
                // the request.
                if (choice == 0)
                {
                    Servo4Debug.DebugOutput.WriteInfo("StartGrabbingControl : Cancel button hit");
                    waitForEndOfMovement = false;
                    return;
                }
                Servo4Debug.DebugOutput.WriteInfo("StartGrabbingControl : ALT + F keystroke" );

                // ok, let us try to get it
                if (!IsExclusiveAccessAlreadyGranted())
                {               
                    // this is the main action, ask for exclusive access
                    bool success = DownloadMandAcessexclParameter(Servo4Constants.Mand_AccessExcl.exclusiveAccess.GET);
                    
                    if (success)
                    {                        
                        // The node guard is set to 5000 only after the access request has started;
                        // the controlled state is set later, once zero speed is seen.
                        DownloadValue(SER_NODEGUARD_Attribute, Servo4Constants.SER_NODEGUARD_FOR_COMMANDPANEL);   // and remove the node guard, to aoid a crash of the otehr device
                        waitForEndOfMovement = true;// wait for this to be confirmed later
                        return;
                    }
                    else
                        Servo4Debug.DebugOutput.WriteError("StartGrabbingControl : Can't download exclusive access request");
                }
                else
                    Servo4Debug.DebugOutput.WriteInfo("StartGrabbingControl : Exclusive access has been granted by another device (2)");
                
            }
            else
                Servo4Debug.DebugOutput.WriteInfo("StartGrabbingControl : Exclusive access has been granted by another device (1)");
        }

        // method called when we want to release control
        private void StartReleasingControl()
        {
            // ask confirmation
            object[] result = functionsManager.DisplayComplexDialogBoxNoBorder("ReleaseControl", this.ReleaseControlConf);
            Int64 choice = 0;
            if (result.Length > 0)
            {
                ConvertionResult c = Converters.GetInt64ValueInvariant(result[0]);
                if (c.Success)
                    choice = c.Value;
            }
            if (choice == 0)
            {
                waitForEndOfMovement = false;
                return;
            }
            // The node guard is cleared before access is returned; the release itself waits for
            // zero speed in CheckEndOfMovement.
            DownloadValue(SER_NODEGUARD_Attribute, 0);
            waitForEndOfMovement = true;
        }
        #endregion
    }
}
