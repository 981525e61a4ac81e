/*
 * Rebuilds a parameter group so that it holds the parameters flagged as modified below an input
 * element. DoExecute takes an input path and an output group path and looks up the "Drive" device
 * from the kernel. It then empties the output group and walks the input element recursively,
 * adding each parameter whose Value attribute has a true ModifiedFS property. A missing manager or
 * element is logged through DisplayError and returns false.
 */
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager;
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using Servo4Debug;
using Servo4utils;

namespace Servo4Services.DefaultValues
{
    class RefreshModifiedParametersService : SynchronousService
    {
        public const string SERVICE_ID = "RefreshModifiedParametersService";


        private DeviceBrick drive;
        public RefreshModifiedParametersService(IServiceOwner serviceOwner) :
            base(SERVICE_ID, serviceOwner)
        {
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            bool executionStatus = false;

            drive = ServoUtils.GetDevice(this.kernel,
                "Drive");

            // Fewer than two string arguments, or no drive, returns false without changing any
            // group.
            if (arguments != null && arguments.Length > 1 && (arguments[0] is string) && (arguments[1] is string) 
                && drive != null)
            {
                executionStatus = RefreshModifiedPararameters((string)arguments[0], (string)arguments[1]);
            }

            return new object[]
            {
                executionStatus
            };
        }

        private bool RefreshModifiedPararameters(string inputPath, string outputPath)
        {
            bool executionStatus = false;

            var driveParamsManager = this.drive.ParametersManager;

            if (driveParamsManager != null)
            {
                // The status starts true and is lowered only by the failure branches below, which
                // assign the false returned by DisplayError.
                executionStatus = true;

                var inputElement = driveParamsManager.GetElement(inputPath);

                if (inputElement != null)
                {
                    var outputElement = driveParamsManager.GetElement(outputPath);

                    var groupOutput = outputElement as IGroup;

                    if (groupOutput != null)
                    {
                        // The group is emptied first so that parameters from an earlier run that
                        // are no longer flagged do not remain.
                        RemoveAllParameterFromGroup(groupOutput);

                        AnalyseElement(inputElement, groupOutput);
                    }
                    else
                    {
                        executionStatus = DisplayError("Can't find outputElement");
                    }

                }
                else
                {
                    executionStatus = DisplayError("Can't find inputElement");
                }

            }
            else
            {
                executionStatus = DisplayError("Invalid Drive PM");
            }

            return executionStatus;
        }

        private static void RemoveAllParameterFromGroup(IGroup groupToEmpty)
        {
            foreach (IParameter param in groupToEmpty.GetParameters())
            {
                groupToEmpty.RemoveParameter(param.Id);
            }
        }

        /// <summary>
        /// For a group it recurses through subgroups, and for a configuration through
        /// subconfigurations, feeding each parameter to AnalyseParameter. A parameter passed
        /// directly is analysed alone, and any other element type adds nothing.
        /// </summary>
        protected static void AnalyseElement(IElement elementToAnalyse, IGroup outputGroup)
        {
            if (elementToAnalyse is IGroup)
            {
                foreach (IParameter param in (elementToAnalyse as IGroup).GetParameters())
                {
                    AnalyseParameter(param, outputGroup);
                }

                foreach (IGroup subgroup in (elementToAnalyse as IGroup).GetSubgroups())
                {
                    AnalyseElement(subgroup, outputGroup);
                }
            }
            else if (elementToAnalyse is IConfiguration)
            {
                foreach (IParameter param in (elementToAnalyse as IConfiguration).GetParameters())
                {
                    AnalyseParameter(param, outputGroup);
                }

                foreach (IConfiguration subconf in (elementToAnalyse as IConfiguration).GetSubConfigurations())
                {
                    AnalyseElement(subconf, outputGroup);
                }
            }
            else if (elementToAnalyse is IParameter)
            {
                AnalyseParameter((elementToAnalyse as IParameter), outputGroup);
            }
        }

        private static void AnalyseParameter(IParameter parameterToAnalyse, IGroup outputGroup)
        {
            IExtendedAttribute valueAttribute = parameterToAnalyse.GetAttribute("Value");

            if (valueAttribute != null)
            {
                IAttribute modifiedFlag = valueAttribute.GetProperty("ModifiedFS");

                if (modifiedFlag != null)
                {
                    if (modifiedFlag.AsBoolean())
                    {
                        // The parameter is added under its own Id.
                        outputGroup.AddParameter(parameterToAnalyse, parameterToAnalyse.Id);
                    }
                    else
                    {
                        // A false flag removes the parameter by Id, which has an effect when
                        // outputGroup was not emptied before the call. Parameters that lack Value
                        // or ModifiedFS leave the group unchanged.
                        outputGroup.RemoveParameter(parameterToAnalyse.Id);
                    }
                }
            }
        }

        /// <summary>
        /// Logs the message with the service-name prefix and always returns false, so callers can
        /// assign its result directly to the status.
        /// </summary>
        private static bool DisplayError(string messageToDisplay)
        {
            string errorMessage = @"RefreshModifiedParametersService: " + messageToDisplay;
            DebugOutput.WriteError(errorMessage);

            return false;
        }
    }
}
