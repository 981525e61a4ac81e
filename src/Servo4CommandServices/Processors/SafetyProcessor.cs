/*
 * Raises an error log on the system device while a drive input bit reads false. Initialization
 * resolves that bit from the drive model and finds the system device, which is either the drive
 * itself or its parent. It also builds the message from the system error-code table. Calculation
 * then starts Servo4LogErrorService with that message whenever the drive is synchronized and the
 * bit is false.
 */
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using ArchitectureLayer.Services;
using Servo4utils.Services;
using ParametersManager.Architecture;
using Servo4Debug;

namespace Servo4CommandServices.Processors
{
    /**********************************************/
    /// <summary>
    /// This processor is attached to the Drive.
    /// Its role is to log an error in the system device while the drive is not able
    /// to execute its functions
    /// </summary>
    /**********************************************/
    internal class SafetyProcessor : Servo4Processor
    {
        private const string IO_STO_PARAMETERPATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P4_25|ATB#Value|BIT#ID_P4_25_00";

        private IAttribute STO_BitAttribute;
        private SystemDeviceBrick m_systemDevice;
        private string STOMsg;

        public SafetyProcessor(DeviceBrick serviceOwner)
            : base("SafetyProcessor", serviceOwner)
        {
        }

        protected override bool DoCalculate()
        {
            if (this.DriveSynchronized_Attribute.AsBoolean())
            {
                // The cast unboxes the value, so the bit attribute must hold a bool. A log request
                // is started on every calculation that sees the bit false, not only when it
                // changes.
                bool STO = (bool)STO_BitAttribute.AsObject();
                if (STO == false)
                {
                    if (m_systemDevice != null)
                    {
                        // If either error-code attribute was missing at initialization, the
                        // message stays null and nothing is logged.
                        if (string.IsNullOrEmpty(STOMsg) == false)
                        {
                            Servo4utils.Services.ServiceStarter.Start(m_systemDevice, "Servo4LogErrorService", STOMsg);
                        }
                    }
                }
            }
            // Reports true whether or not an error was logged.
            return true;
        }

        protected override bool DoInitializeProcessor()
        {
            STO_BitAttribute = drivePm.GetAttribute(IO_STO_PARAMETERPATH);

            // The system device and the message are resolved once, and later initializations keep
            // the first result.
            if (m_systemDevice == null)
            {
                if (drive != null)
                {
                    m_systemDevice = (drive as SystemDeviceBrick) ?? (drive.ParentDevice as SystemDeviceBrick);
                    if (m_systemDevice != null)
                    {
                        IAttribute txtAttrib = m_systemDevice.ParametersManager.GetAttribute("MDL#Errorcodes|CFG#Errorcodes|PRM#ID_E0501|ATB#ErrText");
                        IAttribute ErrCauseAttrib = m_systemDevice.ParametersManager.GetAttribute("MDL#Errorcodes|CFG#Errorcodes|PRM#ID_E0501|ATB#ErrorCause");
                        if ((txtAttrib != null) && (ErrCauseAttrib != null))
                        {
                            STOMsg = txtAttrib.AsString() + " : " + ErrCauseAttrib.AsString();
                        }
                    }

                }
            }


            // Succeeds only when both the bit and the system device are found. A missing message
            // does not fail it.
            return STO_BitAttribute != null && m_systemDevice != null;
        }
    }
}
