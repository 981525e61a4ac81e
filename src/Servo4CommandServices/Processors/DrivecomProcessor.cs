/*
 * Derives a DRIVECOM-style drive status and a power state from the drive's SVSTS word on each
 * calculation and writes both into attributes. DoInitializeProcessor resolves the power state
 * attribute, which DoCalculate then writes. When the drive is not synchronized, both values stay
 * at their not-connected defaults.
 */
using ParametersManager.Valorizations.Attributes;
using RENLAVO.SysDev.Architecture;
using ArchitectureLayer.Architecture;
using Servo4Debug;
using Servo4CommandServices.Constants;
using static Servo4CommandServices.Constants.Servo4Constants.Drive;

namespace Servo4CommandServices.Processors
{
    /**********************************************/
    //||-> DrivecomProcessor :
    //||		- map [SVSTS] on [DRIVECOM]
    //||		- 'OperationEnabled = Power Model'
    //||		- 'SwitchedOn = Power Off'
    /**********************************************/
    public class DrivecomProcessor : Servo4Processor
    {
        #region fields
        private IAttribute powerStateAttribute;
        #endregion

        #region constructors
        public DrivecomProcessor(DeviceBrick serviceOwner)
            : base("DrivecomProcessor", serviceOwner)
        {
        }
        #endregion

        #region methods
        protected override bool DoCalculate()
        {
            // These defaults are written when the drive is not synchronized.
            DRIVECOM.Constants drive_STATUS = DRIVECOM.Constants.NotConnected;

            POWERVALUE.Constants value_Power = POWERVALUE.Constants.Not_connected;

            if (this.DriveSynchronized_Attribute.AsBoolean())
            {
                //go through all possible PCPI bits messages.
                value_Power = POWERVALUE.Constants.POWER_DISABLED;
                // The cast unboxes the value, so the SVSTS attribute must hold a ushort.
                SVSTS.Constants svsts = SVSTS.convertValueToConstant((ushort)this.SVSTS_Attribute.AsObject());
                // Only the bits in 0x43 are compared with the NONE and ALRM constants, and any
                // other masked value falls to the bit tests below. For example, a word with
                // 0x0001, 0x0002 and 0x0008 set, whose masked value matches neither constant,
                // yields OperationEnabled with POWER_ENABLED.
                switch ((SVSTS.Constants)((ushort)svsts & 0x43))
                {
                    case SVSTS.Constants.NONE:
                        drive_STATUS = DRIVECOM.Constants.NotReadyToSwitchOn;
                        break;
                    case SVSTS.Constants.ALRM:
                        drive_STATUS = DRIVECOM.Constants.Fault;
                        value_Power = POWERVALUE.Constants.FAULT;
                        break;
                    default:
                        // If bit 0x0001 is clear the result is SwitchOnDisabled. If it is set and
                        // 0x0002 is clear the result is ReadyToSwitchOn. Power counts as enabled
                        // only when both bits are set.
                        if ((((ushort)svsts) & 0x0001) == 0x0001)
                        {
                            if ((((ushort)svsts) & 0x0002) == 0x0002)
                            {
                                value_Power = POWERVALUE.Constants.POWER_ENABLED;
                                if ((((ushort)svsts) & 0x0138) != 0)
                                    drive_STATUS = DRIVECOM.Constants.OperationEnabled;
                                else
                                    drive_STATUS = DRIVECOM.Constants.SwitchedOn;
                            }
                            else
                                drive_STATUS = DRIVECOM.Constants.ReadyToSwitchOn;
                        }
                        else
                            drive_STATUS = DRIVECOM.Constants.SwitchOnDisabled;
                        break;
                }
            }

            // Because && short-circuits, the power attribute is written only when the status
            // change reports true.
            return DRIVECOM_Status_Attribute.ChangeFrom(this, drive_STATUS)
                && powerStateAttribute.ChangeFrom(this, (short)value_Power);
        }

        protected override bool DoInitializeProcessor()
        {
            // Initialization fails when this power state path does not resolve.
            this.powerStateAttribute = this.drivePm.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#States|PRM#Power|ATB#Value");

            return (this.powerStateAttribute != null);
        }
        #endregion
    }
}
