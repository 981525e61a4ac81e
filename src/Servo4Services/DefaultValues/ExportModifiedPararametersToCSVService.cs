/*
 * Writes parameters of one group or configuration to a semicolon-separated file, keeping only
 * those whose Value attribute carries a ModifiedFS property set to true. DoExecute expects the
 * element path, the list of attribute IDs and the output file path, in that order, and looks up
 * the "Drive" device from the kernel on each call. The first line lists the attribute IDs, and
 * each exported parameter adds one line with those attributes' text in the same order. The result
 * is a one-element array holding the status.
 */
using System.Collections.Generic;
using System.IO;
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
    class ExportModifiedPararametersToCSVService : SynchronousService
    {
        public const string SERVICE_ID = "ExportModifiedPararametersToCSVService";

        public const string CSV_SEPARATOR = ";";

        private DeviceBrick drive;

        public ExportModifiedPararametersToCSVService(IServiceOwner serviceOwner) :
            base(SERVICE_ID, serviceOwner)
        {
        }

        protected override object[] DoExecute(params object[] arguments)
        {
            bool executionStatus = false;

            drive = ServoUtils.GetDevice(kernel,
                "Drive");

            // Fewer than three arguments, a wrong type at any position, or no drive returns false
            // without touching any file.
            if (arguments != null
                && arguments.Length > 2
                && (arguments[0] is string)
                && (arguments[1] is List<string>)
                && (arguments[2] is string)
                && drive != null)
            {
                executionStatus = ExportModifiedPararametersToCSV((string)arguments[0], (List<string>)arguments[1], (string)arguments[2]);
            }

            return new object[]
            {
                executionStatus
            };
        }

        private bool ExportModifiedPararametersToCSV(string inputPath, List<string> attributeIdsToExport, string outputCsvFilePath)
        {
            bool executionStatus = false;

            var driveParamsManager = this.drive.ParametersManager;

            if (driveParamsManager != null)
            {
                // Status becomes true as soon as the parameters manager exists. A missing element,
                // or an element that is neither a group nor a configuration, only logs and still
                // returns true.
                executionStatus = true;

                var inputElement = driveParamsManager.GetElement(inputPath);

                if (inputElement != null)
                {
                    // The writer opens the output path before any parameter is read, replacing an
                    // existing file. The using block closes it even if writing throws.
                    using (StreamWriter file = new StreamWriter(outputCsvFilePath))
                    {
                        BuildCSVNewline(attributeIdsToExport, file);

                        IList<IParameter> parameterList = null;
                        if (inputElement is IGroup)
                        {
                            // Only the element's own parameters are taken; subgroups and
                            // subconfigurations are not visited.
                            parameterList = (inputElement as IGroup).GetParameters();
                        }
                        else if (inputElement is IConfiguration)
                        {
                            parameterList = (inputElement as IConfiguration).GetParameters();
                        }

                        if (parameterList != null)
                        {
                            foreach (IParameter parameter in parameterList)
                            {
                                BuildCSVLineFromParameter(parameter, attributeIdsToExport, file);
                            }
                        }
                        else
                        {
                            DebugOutput.WriteInfo("Can't extract list of parameters");
                        }
                    }
                }
                else
                {
                    DebugOutput.WriteInfo("Can't find inputElement");
                }

            }
            else
            {
                DebugOutput.WriteInfo("Invalid Drive PM");
            }

            return executionStatus;
        }

        private static void BuildCSVLineFromParameter(IParameter parameterToAnalyse, List<string> attributeIdsToExport, StreamWriter file)
        {
            IExtendedAttribute valueAttribute = parameterToAnalyse.GetAttribute("Value");

            // A parameter without a Value attribute, without the ModifiedFS property, or with that
            // flag false produces no line.
            if (valueAttribute != null)
            {
                IAttribute modifiedFlag = valueAttribute.GetProperty("ModifiedFS");

                if (modifiedFlag != null)
                {
                    if (modifiedFlag.AsBoolean())
                    {
                        List<string> csvdataline = new List<string>();
                        foreach (string attributeId in attributeIdsToExport)
                        {
                            var attribute = parameterToAnalyse.GetAttribute(attributeId);
                            if (attribute != null)
                            {
                                csvdataline.Add(attribute.AsString());
                            }
                            else
                            {
                                // A missing attribute writes an empty field so that later columns
                                // stay aligned with the header.
                                csvdataline.Add(string.Empty);
                            }
                        }

                        BuildCSVNewline(csvdataline, file);
                    }
                }
            }
        }

        /// <summary>
        /// Every field is followed by the separator, including the last one, and then a newline is
        /// written. For example, fields "P1" and "10" become "P1;10;".
        /// </summary>
        private static void BuildCSVNewline(List<string> csvdataline, StreamWriter file)
        {
            foreach (string csvdata in csvdataline)
            {
                file.Write(csvdata);
                file.Write(CSV_SEPARATOR);
            }
            file.Write(file.NewLine);
        }
    }
}
