/*
 * Stores the drive's parameters to EEPROM by writing 1 to parameter P10_08 and downloading it. It
 * then polls that parameter by upload until its ValueChanged event reports 0 or the poll limit
 * runs out. The event handler and the polling loop share only the volatile flag. The result is
 * [true] on success and [false] on timeout, a missing attribute or a missing drive; after a failed
 * download the array returned by that service is passed back.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Parameters;
using Servo4Debug;
using System.Threading;
using Servo4utils;
using Servo4CommonUtils;

namespace Servo4CommandServices
{
    public class Servo4SaveToEEPROM : SynchronousService
    {
        private const string SERVICE_ID = "SaveToEEPROM";
        private IAttribute PARAM_STORE_Attribute = null;
        private DeviceBrick drive;
        /// <summary>
        /// Volatile so the polling loop re-reads the flag on each pass, even when the handler runs
        /// on another thread.
        /// </summary>
        private volatile bool paramStoreValueTo0Detected = false;

        public Servo4SaveToEEPROM(IServiceOwner serviceOwner)
            : base(SERVICE_ID, serviceOwner)
        {
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            object[] result = { false };
            DebugOutput.WriteDebug("SaveToEEPROM : XXO 01 Enter DoExecute()");
            // Getting the Servo drive
            if (this.drive == null)
            {
                DebugOutput.WriteDebug("SaveToEEPROM : XXO 02 this.drive == null");
                this.drive = this.owner as DeviceBrick;
            }
            DebugOutput.WriteDebug("SaveToEEPROM : XXO 03 this.drive != null - Start service loop");
            if (this.drive != null)
            {
                this.PARAM_STORE_Attribute = this.drive.parametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_08|ATB#Value");
                if (this.PARAM_STORE_Attribute != null)
                {
                    // The local write of 1 comes before the flag is reset and the handler is
                    // subscribed, so that write cannot count as the reset to 0.
                    PARAM_STORE_Attribute.ChangeFrom(this, 1);
                    paramStoreValueTo0Detected = false;
                    var parameterP10_08 = PARAM_STORE_Attribute.Parent as IParameter;
                    
                    this.PARAM_STORE_Attribute.ValueChanged += PARAM_STORE_Attribute_ValueChanged;

                    DebugOutput.WriteDebug("SaveToEEPROM : XXO 03 :: Start save to EEPROM (P10.8=1).");
                    result = drive.ExecuteSynchronousDeviceService("DownloadParameter", parameterP10_08);
                    // Success requires a non-empty result whose first element is the bool true.
                    if (result != null && result.Length > 0 && (result[0] is bool) && (bool)result[0])
                    {
                        // At most 31 uploads (nbReads 0 to 30), each followed by a 300 ms sleep,
                        // so the wait ends after about 9.3 s.
                        var readMax = 30;
                        var nbReads = 0;

                        for (; nbReads <= readMax && !this.paramStoreValueTo0Detected; nbReads++)
                        {
                            drive.ExecuteSynchronousDeviceService("UploadParameter", parameterP10_08);
                            Thread.Sleep(300);
                        }
                        if (nbReads <= readMax && paramStoreValueTo0Detected)
                        {
                            result = new object[] { true };
                        }
                        else
                        {
                            result = new object[] { false };
                            DebugOutput.WriteError("SaveToEEPROM : XXO timeout while waiting for parameter to be reset to zero.");
                        }
                    }
                    else
                    {
                        DebugOutput.WriteError("SaveToEEPROM : XXO DownloadParameter service failed.");
                    }
                    // Unsubscribed after either outcome, so later changes to the attribute no
                    // longer touch this instance's flag.
                    this.PARAM_STORE_Attribute.ValueChanged -= PARAM_STORE_Attribute_ValueChanged;
                }
                else
                {
                    DebugOutput.WriteError("SaveToEEPROM : XXO 04 this.PARAM_STORE_Attribute == null");
                }
              
            }
            else
            {
                DebugOutput.WriteError("SaveToEEPROM : XXO 05 this.drive == null");
            }

            return result;
        }


        private void PARAM_STORE_Attribute_ValueChanged(object sender, IAttribute attribute)
        {
            // Only a value that converts to an Int64 equal to 0 sets the flag; failed conversions
            // and other values are ignored, and the flag is never cleared here.
            ConvertionResult attributeValue = Converters.GetInt64ValueInvariant(attribute.AsObject());
            if (attributeValue.Success && (attributeValue.Value == 0))
            {
                paramStoreValueTo0Detected = true;
            }
        }
    }
}
