/*
 * Reapplies parameter ReadOnly states across all devices whenever this processor calculates.
 * DoInitializeProcessor resolves the expert level helper attribute from the drive model.
 * DoCalculate reads the level from that attribute and reads the power state of the device named
 * Drive from the kernel. It then hands both to GridVisibility.ApplyNewGridVisibility, which walks
 * every device.
 */
using System;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using ParametersManager.Valorizations.Attributes;
using Servo4Debug;
using Servo4utils;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using ParametersManager.Valorizations.Model;

namespace Servo4CommandServices.Processors
{
    /**********************************************/
    //||-> ToolExpertLevelProcessor :
    //||		- Attached to the Drive
    //||		- Observe Drive.ToolExpertLevel, "MDL#DeviceParameters|CFG#SEM_States_helper|ATB#ToolExpertLevel_helper"
    //||		- Then applies the grid visibility accordingly (input filter)...
    /**********************************************/
    public class ToolExpertLevelProcessor : Servo4Processor
    {
        /// <summary>
        /// Resolved at initialization. While it is null, DoCalculate does nothing but still returns
        /// true.
        /// </summary>
        private IAttribute toolExpertLevelAttribute;
        private short expertLevel;

        /// <summary>
        /// Initializes a new instance of the <see cref="ToolExpertLevelProcessor"/> class.
        /// </summary>
        /// <param name="serviceOwner">The service owner.</param>
        public ToolExpertLevelProcessor(DeviceBrick serviceOwner)
            : base("ToolExpertLevelProcessor", serviceOwner)
        {
        }

        /// <summary>
        /// Executes the processor algorithm.
        /// </summary>        
        /// <returns>
        /// true if the calcul was successful, otherwise false
        /// </returns>      
        protected override bool DoCalculate()
        {
            if (toolExpertLevelAttribute != null)
            {
                // The cast unboxes the value, so the helper attribute must hold a short.
                short newExpertLevel = (short)toolExpertLevelAttribute.AsObject();


                // Sets the "ReadOnly" property of each parameter according to
                // Drive power state & Tool Expert Level.
                bool isPowerModel = false;
                // The Drive device is looked up through the kernel on each calculation, not taken
                // from this processor's own drive field.
                DeviceBrick drive = ServoUtils.GetDevice(this.kernel, "Drive");
                if (drive != null)
                {
                    IAttribute powerAttrib = drive.ParametersManager.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#States|PRM#Power|ATB#Value");
                    if (powerAttrib != null)
                    {
                        // This cast also requires a short. Power counts as enabled only when the
                        // value equals POWER_ENABLED. A missing device or attribute leaves it
                        // false, so AmpOffOnly parameters are not forced read-only.
                        short power = (short)powerAttrib.AsObject();
                        if (power == Constants.POWER_CONSTANTS.POWER_ENABLED)
                            isPowerModel = true;
                    }
                }

                // The whole grid is reapplied on every calculation, even when the level has not
                // changed.
                GridVisibility.ApplyNewGridVisibility(this.kernel, newExpertLevel, isPowerModel);
            }

            // Always true, including when the helper attribute was not resolved.
            return true;
        }

        /// <summary>
        /// Initializes the processor.
        /// </summary>
        /// <returns>
        /// true if the initialisation was sucessful, otherwise false
        /// </returns>
        protected override bool DoInitializeProcessor()
        {
            this.toolExpertLevelAttribute = this.drivePm.GetAttribute("MDL#DeviceParameters|CFG#SEM_States_helper|ATB#ToolExpertLevel_helper");

            return (this.toolExpertLevelAttribute != null);
        }

        private void ApplyNewExpertLevel(short newExpertLevel)
        {
            if (expertLevel == newExpertLevel)
                return;

            expertLevel = newExpertLevel;

            DateTime t0 = DateTime.Now;
            IList<DeviceBrick> devices = this.drive.Kernel.ElementsProvider.GetElements<DeviceBrick>();
            foreach (DeviceBrick dev in devices)
            {
                DebugOutput.WriteDebug(string.Format("ToolExpertLevelProcessor: ApplyNexExpertLevel for {0}", dev.SlotId));
                IModel drivePM = dev.ParametersManager.GetElement("MDL#DeviceParameters") as IModel;
                if (drivePM != null)
                {
                    IList<IGroup> rootGroups = drivePM.GetRootGroups();
                    if (rootGroups != null)
                    {
                        IGroup groupToApplyNewLevel = null;
                        foreach (IGroup g in rootGroups)
                        {
                            if (g.Id.Contains("PM.Group.") && !g.Id.Contains("3RDPARTY"))
                            {
                                groupToApplyNewLevel = g;
                                break;
                            }
                        }

                        if (groupToApplyNewLevel != null)
                        {
                            DebugOutput.WriteDebug(string.Format("ToolExpertLevelProcessor: ApplyNexExpertLevel Group[{0}] found.", groupToApplyNewLevel.Id));
                            UpdateGroupWithNewUserLevel(groupToApplyNewLevel, newExpertLevel);
                        }
                        else
                        {
                            DebugOutput.WriteDebug("ToolExpertLevelProcessor: ApplyNexExpertLevel no Group found.");
                        }
                    }
                }
            }

            DebugOutput.WriteDebug(string.Format("ToolExpertLevelProcessor: ExecutionTime ApplyNexExpertLevel: {0}", DateTime.Now - t0));
        }

        private void UpdateGroupWithNewUserLevel(IGroup groupToApplyNewLevel, short newExpertLevel)
        {
            IList<IParameter> parameters = groupToApplyNewLevel.GetParameters();
            foreach (var parameter in parameters)
            {
                UpdateParameterWithNewUserLevel(parameter, newExpertLevel);
            }

            foreach (var group in groupToApplyNewLevel.GetSubgroups())
            {
                UpdateGroupWithNewUserLevel(group, newExpertLevel);
            }
        }

        private void UpdateParameterWithNewUserLevel(IParameter parameter, short newExpertLevel)
        {
            Int16Attribute paramWriteLevelAttribute = parameter.GetChild("ATB#Value|PPT#WriteLevel") as Int16Attribute;
            IExtendedAttribute paramHiddenAttribute = parameter.GetAttribute("Hidden");

            if (paramWriteLevelAttribute != null && paramHiddenAttribute != null)
            {
                bool setParamHidden = false;

                if (paramWriteLevelAttribute.Value > 2)
                    setParamHidden = false;
                else
                {
                    if (paramWriteLevelAttribute.Value > newExpertLevel + 1)
                        setParamHidden = true;
                    else
                        setParamHidden = false;
                }

                paramHiddenAttribute.ChangeFrom(this, setParamHidden);
            }
        }
    }
}
