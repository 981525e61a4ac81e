using System;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using Servo4CommandServices.Constants;
using Servo4Debug;
using Servo4utils;
using Servo4CommonUtils;

namespace Servo4CommandServices.Processors
{
    /// <summary>
    /// State processor of drives to determine Controlled ?
    /// </summary>
    class CommandProcessor : Servo4Processor
    {
        #region Constructors
        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceOwner">serviceOwner</param>
        public CommandProcessor(DeviceBrick serviceOwner)
            : base("CommandProcessor", serviceOwner)
        {
        }
        #endregion


        #region Public Methods

        /// <summary>
        /// Change COMMAND Attribute
        /// </summary>
        /// <param name="newCommandState">new COMMAND state</param>
        protected virtual void ChangeCommandAttribute(COMMAND_STATES newCommandState)
        {
            COMMAND_Attribute.ChangeFrom(this, (UInt16)newCommandState);
            DebugOutput.WriteDebug("COMMAND : new state is " + COMMAND_Attribute.AsString());
        }

        /// <summary>
        /// Check NotControllable state for COMMAND
        /// </summary>
        /// <returns></returns>
        protected virtual bool CheckNotControllableState()
        {
            bool DriveNotControllable = false;

            // Logs every input to the decision; note this reads MAND_ACCESSINFO more than once, so
            // a value changing meanwhile can differ from the one logged.
            DebugOutput.WriteInfo(string.Format("DriveSynchronized={0} accessExclusiveStatus={1} MAND_ACCESSINFO_Bit0={2} MandAccessInfoChannel={3}",
                DriveSynchronized_Attribute.AsBoolean(),
                GetStatusOfMANDACCESSEXCL(),
                GetBit0OfMANDACCESSINFO(),
                GetCurrentChannelOfMANDACCESSINFO()));

            if (DriveSynchronized_Attribute.AsBoolean())
            {
                // Over the ModbusRs485 channel, bit 0 does not make the drive NotControllable.
                if (GetCurrentChannelOfMANDACCESSINFO() != Servo4Constants.Mand_AccessInfo.AccessChannel.ModbusRs485)
                {
                    long MandAccessInfo_Bit0 = GetBit0OfMANDACCESSINFO();
                    if (MandAccessInfo_Bit0 == 1)
                    {
                        DriveNotControllable = true;
                    }
                }
            }
            else
            {
                DriveNotControllable = true;
            }

            if (DriveNotControllable)
            {
                SetNotControllableState();
            }
            return DriveNotControllable;
        }

        /// <summary>
        /// Check NotControlled state for COMMAND
        /// </summary>
        /// <returns></returns>
        protected virtual bool CheckNotControlledState()
        {
            bool DriveNotControlled = false;

            if (GetCurrentChannelOfMANDACCESSINFO() != Servo4Constants.Mand_AccessInfo.AccessChannel.ModbusRs485)
            {
                long MandAccessInfo_Bit0 = GetBit0OfMANDACCESSINFO();
                if (MandAccessInfo_Bit0 != 1)
                {
                    DriveNotControlled = true;
                }
            }

            if (DriveNotControlled)
            {
                SetNotControlledState();
            }

            return DriveNotControlled;
        }

        /// <summary>
        /// Checks Controlled state for COMMAND.
        /// </summary>
        /// <returns></returns>
        protected virtual bool CheckControlledState()
        {

            bool isAdmittedDriveState = false;
            if (GetCurrentChannelOfMANDACCESSINFO() == Servo4Constants.Mand_AccessInfo.AccessChannel.ModbusRs485)
            {
                DRIVECOM.Constants driveState =
                    DRIVECOM.convertValueToConstant((short)DRIVECOM_Status_Attribute.AsObject());
                // Other states such as OperationEnabled mean
                // the drive is running, so SWEnabled is set.
                if (driveState == DRIVECOM.Constants.Reserved
                    || driveState == DRIVECOM.Constants.Start
                    || driveState == DRIVECOM.Constants.NotReadyToSwitchOn
                    || driveState == DRIVECOM.Constants.SwitchOnDisabled
                    || driveState == DRIVECOM.Constants.ReadyToSwitchOn
                    || driveState == DRIVECOM.Constants.Fault
                    || driveState == DRIVECOM.Constants.FaultReactionActive)
                {
                    isAdmittedDriveState = true;
                }
            }


            if (isAdmittedDriveState)
            {
                SetControlledState();
            }
            else
            {
                SetSwEnabledState();
            }

            return isAdmittedDriveState;
        }

        #endregion

        #region Protected Methods

        /// <summary>
        /// Method to calculate drive state
        /// </summary>
        /// <returns></returns>
        protected override bool DoCalculate()
        {
            // A reentry guard: a call nested inside a check does nothing and still reports
            // success. The flag is not reset if a check throws.
            if (!checkIsInProgress)
            {
                checkIsInProgress = true;

                // Checks run in priority order. NotControllable wins, then NotControlled, then
                // Controlled or SWEnabled, and only the first match sets COMMAND.
                if (!CheckNotControllableState())
                {
                    // check client and client states has been checked
                    if (!CheckNotControlledState())
                    {
                        // check drive state and processor state
                        CheckControlledState();
                    }
                }
                
                checkIsInProgress = false;
            }

            return true;
        }

        /// <summary>
        /// Initializes COMMAND parameter
        /// </summary>
        /// <returns>Attribute has been initialized or not</returns>
        protected override bool DoInitializeProcessor()
        {
            COMMAND_Attribute =
                drivePm.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#States|PRM#Command|ATB#Value");

            bool result = (COMMAND_Attribute != null);

            // if command has been correctly initialized then set state not controllable
            if (result)
            {
                // COMMAND starts as NotControllable until the first calculation sets it.
                SetNotControllableState();
            }

            return result;
        }

        #endregion

        #region Accessor

        /// <summary>
        /// Get Bit0 of attribute MAND_ACCESSINFO
        /// </summary>
        /// <returns>
        ///		0 or 1 if MAND_ACCESSINFO value has been get
        /// else
        ///		1
        ///     </returns>
        protected virtual long GetBit0OfMANDACCESSINFO()
        {
            // Defaults to 1 when conversion fails, which makes the drive NotControllable unless
            // the channel is ModbusRs485.
            long mandAccessInfo_Bit0 = 1;

            ConvertionResult result = Converters.GetInt64ValueInvariant(MAND_ACCESSINFO_Attribute.AsObject());

            if (result.Success)
            {
                mandAccessInfo_Bit0 = result.Value & Servo4Constants.Mand_AccessInfo.BIT0_AccessReserved;
            }

            return mandAccessInfo_Bit0;
        }

        /// <summary>
        /// Get Current Channel given by MAND_ACCESSINFO
        /// </summary>
        /// <returns>
        ///		Channel if MAND_ACCESSINFO value has been get
        /// else
        ///		Invalid
        ///     </returns>
        protected virtual Servo4Constants.Mand_AccessInfo.AccessChannel GetCurrentChannelOfMANDACCESSINFO()
        {
            ConvertionResult result = Converters.GetInt64ValueInvariant(MAND_ACCESSINFO_Attribute.AsObject());

            if (result.Success)
            {
                int value = 0;
                if (result.Success)
                {
                    // Bits 8 to 15 hold the channel; e.g. 0x0201 gives 2. Undefined values map to
                    // Invalid.
                    value = (int)((result.Value & 0xFF00) >> 8);
                }

                if (Enum.IsDefined(typeof(Servo4Constants.Mand_AccessInfo.AccessChannel), value))
                {
                    return (Servo4Constants.Mand_AccessInfo.AccessChannel)value;
                }
            }

            return Servo4Constants.Mand_AccessInfo.AccessChannel.Invalid;
        }

        /// <summary>
        /// Get status of MAND_ACCESSEXCL
        /// </summary>
        /// <returns>Status</returns>
        protected virtual long GetStatusOfMANDACCESSEXCL()
        {
            long accessExclusiveStatus = 0;

            ConvertionResult result = Converters.GetInt64ValueInvariant(MAND_ACCESSEXCL_Attribute.AsObject());

            if (result.Success)
            {
                accessExclusiveStatus = result.Value;
            }

            return accessExclusiveStatus;
        }

        /// <summary>
        /// Set Controlled state to COMMAND
        /// </summary>
        protected virtual void SetControlledState()
        {
            ChangeCommandAttribute(COMMAND_STATES.Controlled);
        }

        /// <summary>
        /// Set NotControllable state to COMMAND
        /// </summary>
        protected virtual void SetNotControllableState()
        {
            ChangeCommandAttribute(COMMAND_STATES.NotControllable);
        }

        /// <summary>
        /// Set NotControlled state to COMMAND
        /// </summary>
        protected virtual void SetNotControlledState()
        {
            ChangeCommandAttribute(COMMAND_STATES.NotControlled);
        }

        /// <summary>
        /// Set SW Enabled state to COMMAND
        /// </summary>
        protected virtual void SetSwEnabledState()
        {
            ChangeCommandAttribute(COMMAND_STATES.SWEnabled);
        }

        #endregion

        #region Members

        private IAttribute COMMAND_Attribute;

        bool checkIsInProgress;

        #endregion
    }
}
