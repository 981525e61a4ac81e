/*
 * Copies factory default values into drive parameters for a given drive reference. DoExecute looks
 * up the drive device and, given a reference string and a flag, walks each subgroup under the
 * DriveDefaultValues group for that reference. In each subgroup the attributes whose names start
 * with "SourceValue" are the candidates. DetermineSourceValue picks one of them, depending on
 * whether a TargetMinValue or TargetMaxValue attribute is present. The chosen value is written
 * into every attribute of the subgroup whose name starts with "Target". TargetValue is handled
 * apart: it is either overwritten, or only compared so that ModifiedFS flags show whether it
 * differs from the chosen source.
 */
using ArchitectureLayer.Architecture;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Configurations;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using Servo4Debug;
using Servo4utils;
using System;
using System.Collections.Generic;
using System.Linq;

namespace Servo4Services.DefaultValues
{
    /// <summary>
    /// Synchronous service registered under SERVICE_ID. The drive field is set again on each
    /// execution, so it holds the device found by the latest call.
    /// </summary>
    class CopyDefaultValueAccordingDriveReferenceService : SynchronousService
    {
        public const String SERVICE_ID = "CopyDefaultValueAccordingDriveReferenceService";
        /// <summary>
        /// Any attribute of a subgroup whose name begins with this prefix is a copy target;
        /// TargetValue, TargetMinValue and TargetMaxValue all match it.
        /// </summary>
        private const string TARGET_ATB_PREFIX = "Target";
        private const string TARGET_ATB_VALUE = "TargetValue";
        private const string TARGET_ATB_MINVALUE = "TargetMinValue";
        private const string TARGET_ATB_MAXVALUE = "TargetMaxValue";
        private DeviceBrick drive;
        /// <summary>
        /// Which target bound a subgroup declares: min when a TargetMinValue attribute is present,
        /// max for TargetMaxValue, and no when neither is present.
        /// </summary>
        private enum MultiSourceType
        {
            no, max, min
        }

        public CopyDefaultValueAccordingDriveReferenceService(IServiceOwner serviceOwner) : base(SERVICE_ID, serviceOwner)
        {
            
        }

        /// <summary>
        /// Expects arguments[0] to be the drive reference string and arguments[1] a flag choosing
        /// overwrite or compare. With fewer than two arguments, wrong types or no drive device, it
        /// returns { false } without touching any parameter.
        /// </summary>
        protected override object[] DoExecute(params object[] arguments)
        {
            Boolean result = false;
            // Resolved on every call before the argument checks, so each call works on whichever
            // drive device the kernel currently provides.
            drive = ServoUtils.GetDevice(kernel, ServoUtils.DeviceType.Drive.ToString());
            
            if(arguments!=null && arguments.Length>1 && arguments[0] is string && arguments[1] is bool && drive!=null)
            {
                result = CopyDefaultValueToDriveParameters((string)arguments[0], (bool)arguments[1]);
            }

            return new Object[] {result};
        }

        /// <summary>
        /// The result reports only that the drive's parameters manager exists. A missing default
        /// group is logged but still yields true, and write failures inside CopyAttribute are
        /// logged without changing the result.
        /// </summary>
        private bool CopyDefaultValueToDriveParameters(string driveReference, bool modifyValueAttribute)
        {
            bool result = false;
            IParametersManagerPort paramManager = drive.ParametersManager;
            if (paramManager != null)
            {
                result = true;
                // For example, a reference of R1 resolves to
                // MDL#DeviceParameters|GRP#DriveDefaultValues|GRP#R1; each subgroup below it is
                // processed on its own.
                IGroup factoryDriveGroup = paramManager.GetElement("MDL#DeviceParameters|GRP#DriveDefaultValues|GRP#" + driveReference) as IGroup;
                
                if (factoryDriveGroup != null)
                {
                    //Iterate through the Atb groups of the DriveFactoryGroup. For each group:
                    List<IExtendedAttribute> sourceValues;
                    foreach (IGroup atbGroup in factoryDriveGroup.GetSubgroups())
                    {
                        // Subgroups without any SourceValue-prefixed attribute are skipped, and
                        // their targets stay unchanged.
                        sourceValues = getValueAttributesMatchingPrefix(atbGroup, "SourceValue");
                        if (sourceValues != null && sourceValues.Count > 0)
                        {
                            IExtendedAttribute sourceValueAtb = DetermineSourceValue(atbGroup.GetAttributes(), sourceValues);
                            IExtendedAttribute targetValueAtb = null;
                            // Targets other than TargetValue are written at once, in enumeration
                            // order. TargetValue is only remembered, so it can be written or
                            // compared after the loop.
                            foreach (KeyValuePair<string, IExtendedAttribute> property in atbGroup.GetAttributes())
                            {   
                                if (property.Key.StartsWith(TARGET_ATB_PREFIX))
                                {
                                    if (property.Key == TARGET_ATB_VALUE)
                                    {
                                        targetValueAtb = property.Value;
                                    }
                                    else
                                    {
                                        // TargetMinValue and TargetMaxValue also land here, so
                                        // bound targets receive the same selected source value.
                                        CopyAttribute(sourceValueAtb, property.Key, property.Value);
                                    }
                                }
                            }
                            if (targetValueAtb != null)
                            {
                                // True overwrites TargetValue with the source. False leaves
                                // TargetValue as it is and only flags whether it differs from the
                                // source.
                                if (modifyValueAttribute)
                                {
                                    CopyAttribute(sourceValueAtb, TARGET_ATB_VALUE, targetValueAtb);
                                }
                                else
                                {
                                    UpdateModifiedFSProperty(sourceValueAtb, targetValueAtb);
                                }
                            }
                        }
                    }
                }
                else
                {
                    DebugOutput.WriteInfo("Can't find factoryDriveGroup");
                }
            }
            else
            {
                DebugOutput.WriteInfo("Invalid Drive PM");
            }

            return result;
        }

        /// <summary>
        /// Returns all IExtendedAttributes that start with the given prefix as a list
        /// </summary>
        /// <param name="group">the group that the attributes are taken from</param>
        /// <returns></returns>
        private static List<IExtendedAttribute> getValueAttributesMatchingPrefix(IGroup group, String prefix)
        {
            List<IExtendedAttribute> result = new List<IExtendedAttribute>();
            foreach (KeyValuePair<string, IExtendedAttribute> property in group.GetAttributes())
            {
                if (property.Key.StartsWith(prefix))
                {
                    result.Add(property.Value);
                }
            }
            return result;
        }

        /// <summary>
        /// Determines whether the source values utilize multisource capabilities.
        /// </summary>
        /// <param name="attributesDic">all attributes of the group</param>
        /// <returns>MultiSourceType except no, if source values use multisource</returns>
        private static MultiSourceType DetermineMultisourceType(Dictionary<string, IExtendedAttribute> attributesDic)
        {
            MultiSourceType result = MultiSourceType.no;
            foreach (KeyValuePair<string, IExtendedAttribute> property in attributesDic)
            {
                if (property.Key == TARGET_ATB_MINVALUE)
                {
                    result = MultiSourceType.min;
                    break;
                }
                else if (property.Key == TARGET_ATB_MAXVALUE)
                {
                    result = MultiSourceType.max;
                    break;
                }
            }
            return result;
        }

        /// <summary>
        /// Determines the source attribute whose content will be copied to the Target attributes
        /// </summary>
        /// <param name="attributesDic">dictionary of all attributes of the group</param>
        /// <param name="sourceValues">all attributes of the group that start with "SourceValue"</param>
        /// <returns>the determined source attribute</returns>
        private static IExtendedAttribute DetermineSourceValue(Dictionary<string, IExtendedAttribute> attributesDic, List<IExtendedAttribute> sourceValues)
        {
            // A TargetMaxValue attribute selects the smallest numeric source, and a TargetMinValue
            // attribute selects the largest. For example, sources 2, 7 and 4 give 2 when
            // TargetMaxValue exists and 7 when TargetMinValue exists. With neither, the first
            // SourceValue attribute in enumeration order is used.
            switch (DetermineMultisourceType(attributesDic))
            {
                case MultiSourceType.max:
                    return getMinAtbVal(sourceValues);
                case MultiSourceType.min:
                    return getMaxAtbVal(sourceValues);
                case MultiSourceType.no:
                default:
                    return sourceValues.FirstOrDefault();
            }
        }

        /// <summary>
        /// Gets the attribute of the given list with the lowest value
        /// </summary>
        /// <param name="atbList">list of attributes to compare</param>
        /// <returns>attribute with lowest value</returns>
        private static IExtendedAttribute getMinAtbVal(List<IExtendedAttribute> atbList)
        {
            // First throws on an empty list, but the only caller passes non-empty lists. Ties keep
            // the earliest attribute, and non-numeric values count as 0, so sources 5, abc and 3
            // yield abc.
            IExtendedAttribute result = atbList.First();
            long resultAsInt = ConvertAtbToInt(result);

            long atbValueAsInt;
            foreach (IExtendedAttribute curAtb in atbList)
            {
                atbValueAsInt = ConvertAtbToInt(curAtb);
                if (atbValueAsInt < resultAsInt)
                {
                    resultAsInt = atbValueAsInt;
                    result = curAtb;
                }
            }
            return result;
        }

        /// <summary>
        /// Gets the attribute of the given list with the highest value
        /// </summary>
        /// <param name="atbList">list of attributes to compare</param>
        /// <returns>attribute with highest value</returns>
        private static IExtendedAttribute getMaxAtbVal(List<IExtendedAttribute> atbList)
        {
            // Ties keep the earliest attribute here too. With sources -2 and abc, the non-numeric
            // abc counts as 0 and wins.
            IExtendedAttribute result = atbList.First();
            long resultAsInt = ConvertAtbToInt(result);

            long atbValueAsInt;
            foreach (IExtendedAttribute curAtb in atbList)
            {
                atbValueAsInt = ConvertAtbToInt(curAtb);
                if (atbValueAsInt > resultAsInt)
                {
                    resultAsInt = atbValueAsInt;
                    result = curAtb;
                }
            }
            return result;
        }

        /// <summary>
        /// Converts an IAtribute to an int value.
        /// If conversion not possible it returns 0 as default
        /// </summary>
        /// <param name="atb">The attribute to convert into an integer</param>
        /// <returns>the converted integer value</returns>
        private static long ConvertAtbToInt(IExtendedAttribute atb)
        {
            long result = 0;
            // TryParse leaves 0 on failure, so text, hex strings or values beyond the long range
            // all compare as 0. Parsing follows current-culture integer rules.
            Int64.TryParse(atb.AsString(), out result);
            return result;
        }

        /// <summary>
        /// Writes the source's object value into the target through ChangeFrom, with this service
        /// as originator. A null source or target is skipped and returns false. A rejected write is
        /// logged with the source path and the target name.
        /// </summary>
        private bool CopyAttribute(IExtendedAttribute sourceAttribute, string targetAttributeName, IExtendedAttribute targetAttribute)
        {
            bool result = false;
            if(sourceAttribute!=null && targetAttribute!=null)
            {
                result = targetAttribute.ChangeFrom(this,sourceAttribute.AsObject());
                if (!result)
                {
                    DebugOutput.WriteError("Can't write sourceValue (" + sourceAttribute.Path + ") to " + targetAttributeName);
                }
            }
            return result;
        }

        private void UpdateModifiedFSProperty(IExtendedAttribute sourceValueAtb, IExtendedAttribute targetValueAtb)
        {
            // Values are judged on their hex-string forms, so they count as unchanged only when
            // those representations match exactly.
            bool modifiedStatus = sourceValueAtb.AsHexString() != targetValueAtb.AsHexString();

            // Flags are set only when the target attribute belongs to a parameter. ModifiedFS is
            // updated on the TargetValue attribute and on that parameter's DisplayedValue
            // attribute, each only if present.
            IParameter parameter = targetValueAtb.Parent as IParameter;
            if (parameter != null)
            {
                IAttribute targetModifiedFS = targetValueAtb.GetProperty("ModifiedFS");
                if (targetModifiedFS != null)
                {
                    targetModifiedFS.ChangeFrom(this, modifiedStatus);
                }

                IExtendedAttribute displayedValue = parameter.GetAttribute("DisplayedValue");
                if (displayedValue != null)
                {
                    IAttribute modifiedFS = displayedValue.GetProperty("ModifiedFS");
                    if (modifiedFS != null)
                    {
                        modifiedFS.ChangeFrom(this, modifiedStatus);
                    }
                }
            }
        }
    }
}
