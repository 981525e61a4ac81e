/*
 * Keeps the unit label of every analog output parameter in step with an analog output mode value.
 * DoExecute receives the changed mode attribute as its second argument and, on the first call,
 * loads the analog output parameter list from the owning device. It then converts the attribute to
 * an integer, maps it to a unit string and writes that string into each parameter's UnitLabel
 * attribute. The loaded list and the initialized flag persist between calls, so the device is
 * queried again only after a failed load.
 */
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using Servo4utils;
using Servo4Debug;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Model;
using Servo4CommonUtils;

namespace Servo4CommandServices.Processors
{
    /**********************************************/
    //||-> AnalogOutputsUnitsProcessor :
    //||		- Observe AnalogOutputMode parameters
    //||		- Update all units included in Analog Outputs Model
    /**********************************************/
    internal class AnalogOutputsUnitsProcessor : SynchronousService
    {
        /// <summary>
        /// Filled once by InitializeObjects from the device's parametersAnalogOutputs objects and
        /// reused by every later update.
        /// </summary>
        private List<IParameter> ParamListAnalogOutputs;
        private DeviceBrick device;
        private bool initialized;

        public AnalogOutputsUnitsProcessor(IServiceOwner serviceOwner)
            : base("AnalogOutputsUnitsProcessor", serviceOwner)
        {
            // Null when the owner is not a DeviceBrick.
            this.device = this.owner as DeviceBrick;
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            bool resultExecution = false;

            // Index 0 is never read. With fewer than two arguments, or when loading fails, the
            // result stays false.
            if (this.Initialize() && 1 < arguments.Length)
            {
                IAttribute handledAttribute = arguments[1] as IAttribute;

                resultExecution = this.UpdateUnits(handledAttribute);
            }

            return new object[] { resultExecution };
        }

        protected virtual bool Initialize()
        {
            if (this.initialized)
                return true;

            // The flag is set before loading so that later calls skip the load. ReleaseObjects
            // clears it again on failure, so the next execution retries.
            this.initialized = true;

            bool resultExecute = this.InitializeObjects();

            if (!resultExecute)
                this.ReleaseObjects();

            return resultExecute;
        }

        private bool InitializeObjects()
        {
            //Initialize ParamListAnalogOutputs
            ParamListAnalogOutputs = new List<IParameter>();
            object[] resultDevice = device.ExecuteSynchronousDeviceService("GetDeviceObjects", "parametersAnalogOutputs");
            // Element 0 of the device reply gates success. Element 1 supplies the list, with a new
            // empty list passed as the default.
            if (!ServoUtils.CheckArgumentAs(resultDevice, false, 0))
                return false;
            ParamListAnalogOutputs = ServoUtils.CheckArgumentAs(resultDevice, new List<IParameter>(), 1);

            return true;
        }

        private void ReleaseObjects()
        {
            if(ParamListAnalogOutputs != null)
                ParamListAnalogOutputs.Clear();

            this.initialized = false;
        }

        private bool UpdateAnalogOutputUnits(long value)
        {
            string unit = string.Empty;

            // Mode 1 gives mV and mode 2 gives µA. Any other value, including 0 or a negative one,
            // falls back to mV.
            switch (value)
            {
                //mV
                case 1:
                   unit = "mV";
                   break;

                //µA
                case 2:
                   unit = "µA";
                   break;

                //mV
                default:
                   unit = "mV";
                   break;
            }

            DebugOutput.WriteDebug("AnalogOutputsProcessor: Updating Analog Output units with " + unit);

            IAttribute unitLabelAttribute;
            AttributeChanger attChanger;

            foreach (IParameter param in ParamListAnalogOutputs)
            {
                unitLabelAttribute = param.GetAttribute("UnitLabel");

                // Parameters without a UnitLabel attribute are left untouched.
                if (unitLabelAttribute != null)
                {
                    attChanger = new AttributeChanger(unitLabelAttribute, unit, true);

                    attChanger.Execute(true);
                }
            }

            // Always true once reached, even when no parameter carried a label.
            return true;
        }

        private bool UpdateUnits(IAttribute handledAttribute)
        {
            bool result = false;

            if (handledAttribute != null)
            {
                // A null attribute, or a value that does not convert to a 64-bit integer, leaves
                // the result false and changes no label.
                ConvertionResult resAnalogOutPutModeValue = Converters.GetInt64ValueInvariant(handledAttribute.AsObject());

                if (resAnalogOutPutModeValue.Success)
                {
                    result = this.UpdateAnalogOutputUnits(resAnalogOutPutModeValue.Value);
                }
            }

            return result;
        }
    }
}
