/*
 * Sets each device parameter's ReadOnly property from a user expert level and from whether drive
 * power is enabled. ApplyNewGridVisibility walks every DeviceBrick known to the kernel and picks
 * the first root group of its DeviceParameters model whose id contains PM.Group. It then
 * recursively visits that group's parameters and subgroups. For each parameter, membership in the
 * model's AmpOffOnlyModifiableParameters group while power is enabled forces read-only; otherwise
 * the parameter's WriteLevel decides.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using GUIManager.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Groups;
using Servo4Debug;
using Servo4utils;
using ParametersManager.Valorizations.Model;
using RENLAVO.SysDev.Architecture;

namespace Servo4CommandServices.Processors
{
    /**********************************************/
    //||-> GridVisibility :
    //||		- Receives the tool expert level and the drive power state
    //||		- Then applies the ReadOnly property of the parameters of each device accordingly (input filter)...
    /**********************************************/
    public class GridVisibility
    {
        #region SetGridVisibility
        public static void ApplyNewGridVisibility(IKernel kernel, short expertLevel, bool powerEnabled)
        {
            DateTime t0 = DateTime.Now;

            DebugOutput.WriteDebug(string.Format("ApplyNewGridVisibility Start: [userLevel={0}] [powerEnabled={1}]", expertLevel, powerEnabled));

            // Every device is processed, not only the drive. A device without a DeviceParameters
            // model or without root groups is skipped silently.
            IList<DeviceBrick> devices = kernel.ElementsProvider.GetElements<DeviceBrick>();

            foreach (DeviceBrick dev in devices)
            {
                DebugOutput.WriteDebug(string.Format("ApplyNewGridVisibility for {0}", dev.SlotId));

                IModel drivePM = dev.ParametersManager.GetElement("MDL#DeviceParameters") as IModel;

                if (drivePM != null)
                {
                    IList<IGroup> rootGroups = drivePM.GetRootGroups();

                    if (rootGroups != null)
                    {
                        IGroup groupToApplyNewLevel = null;
                        foreach (IGroup@group in rootGroups)
                        {
                            // This is a substring test, and only the first matching root group is
                            // used.
                            if (@group.Id.Contains("PM.Group"))
                            {
                                groupToApplyNewLevel = @group;
                                break;
                            }
                        }

                        if (groupToApplyNewLevel != null)
                        {
                            // May be null, in which case the AmpOffOnly rule is skipped for this
                            // device's parameters.
                            IGroup ampOffOnlyGroup = drivePM.GetGroup("AmpOffOnlyModifiableParameters");
                            DebugOutput.WriteDebug(string.Format("ApplyNewGridVisibility Group[{0}] found.", groupToApplyNewLevel.Id));
                            UpdateGroupWithNewUserLevel(groupToApplyNewLevel, ampOffOnlyGroup, expertLevel, powerEnabled);
                        }
                        else
                        {
                            DebugOutput.WriteDebug("ApplyNewGridVisibility no Group found.");
                        }
                    }
                }
            }

            DebugOutput.WriteDebug(string.Format("ApplyNewGridVisibility ExecutionTime : {0}", DateTime.Now - t0));
        }

        private static void UpdateGroupWithNewUserLevel(IGroup groupToApplyNewLevel, IGroup ampOffOnlyGroup, short expertLevel, bool powerEnabled)
        {
            // Returning here leaves the whole subtree, parameters and subgroups alike, with its
            // current ReadOnly state.
            if (groupToApplyNewLevel.Id.Contains("PM.Group.WIZARD"))
                return;
            if (groupToApplyNewLevel.Id.Contains("PM.Group.PRMODE"))
                return;


            IList<IParameter> parameters = groupToApplyNewLevel.GetParameters();

            foreach (IParameter parameter in parameters)
            {
                UpdateParameterWithNewUserLevel(parameter, ampOffOnlyGroup, expertLevel, powerEnabled);
            }

            foreach (IGroup group in groupToApplyNewLevel.GetSubgroups())
            {
                UpdateGroupWithNewUserLevel(group, ampOffOnlyGroup, expertLevel, powerEnabled);
            }
        }

        private static void UpdateParameterWithNewUserLevel(IParameter parameter, IGroup ampOffOnlyGroup, short expertLevel, bool powerEnabled)
        {
            BooleanAttribute ReadOnlyAttribute = parameter.GetChild("ATB#Value|PPT#ReadOnly") as BooleanAttribute;

            // Parameters without a ReadOnly property on their value are left as they are.
            if (ReadOnlyAttribute == null)
                return;

            // With power enabled, parameters of the AmpOffOnly group are always read-only.
            if (powerEnabled && ampOffOnlyGroup != null && ampOffOnlyGroup.GetParameters().Contains(parameter))
            {
                var attChangerAmpOffOnly = new AttributeChanger(ReadOnlyAttribute, true, string.Format("ApplyNewGridVisibility:     ->AttribChanger: [{0}] AmpOffOnly - %1", parameter.Id.PadRight(25)));
                attChangerAmpOffOnly.Execute(true);
                // Returning skips the WriteLevel rule. With power off, AmpOffOnly parameters fall
                // through to that rule instead.
                return;
            }

            Int16Attribute paramWriteLevelAttribute = parameter.GetChild("ATB#Value|PPT#WriteLevel") as Int16Attribute;

            // Without a WriteLevel, the ReadOnly property keeps its current value.
            if (paramWriteLevelAttribute != null)
            {
                bool setParamReadOnly = false;

                // WriteLevel 0 is always read-only. Otherwise the parameter is read-only when
                // WriteLevel exceeds expertLevel + 1, computed as an int. With expertLevel 1,
                // WriteLevel 3 is read-only and WriteLevel 2 stays writable.
                if (paramWriteLevelAttribute.Value == 0)
                    setParamReadOnly = true;
                else
                {
                    if (paramWriteLevelAttribute.Value > expertLevel + 1)
                        setParamReadOnly = true;
                    else
                        setParamReadOnly = false;
                }

                var attChanger = new AttributeChanger(ReadOnlyAttribute, setParamReadOnly, string.Format("ApplyNewGridVisibility:     ->AttribChanger: [{0}] AmpOffOnly - %1", parameter.Id.PadRight(25)));
                attChanger.Execute(true);
            }
        }
        #endregion
    }
}
