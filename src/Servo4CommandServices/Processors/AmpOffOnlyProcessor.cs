/*
 * Keeps the grid visibility of drive parameters in line with the amplifier power state and the
 * tool expert level. Each calculation reads the Power attribute and the expert level (default 1),
 * then passes both to GridVisibility through MethodStarter. Initialization collects an
 * AttributeChanger for the boolean ReadOnly property of each parameter in the
 * AmpOffOnlyModifiableParameters group. ApplyNewPowerEnabled feeds a changed power state to those
 * changers, and sets the same group's ReadOnly properties on every other device to that state.
 */
using ParametersManager.Valorizations;
using ParametersManager.Valorizations.Attributes;
using ParametersManager.Valorizations.Groups;
using ParametersManager.Valorizations.Parameters;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Architecture;
using System.Collections.Generic;
using ArchitectureLayer.Architecture;
using Servo4CommandServices.Constants;
using Servo4Debug;
using Servo4utils;
using Servo4utils.Services;
using System.Windows.Forms;

namespace Servo4CommandServices.Processors
{
    public class AmpOffOnlyProcessor : Servo4Processor
    {
        #region Constructors

        public AmpOffOnlyProcessor(DeviceBrick serviceOwner)
            : base("AmpOffOnlyProcessor", serviceOwner)
        {

        }

        #endregion

        #region Members
        /// <summary>
        /// Last power state applied by ApplyNewPowerEnabled. It starts false, so a first call with
        /// false changes nothing.
        /// </summary>
        private bool powerIsEnabled;
        private IAttribute powerStateAttribute;
        /// <summary>
        /// Filled only by DoInitializeProcessor, with one entry per boolean ReadOnly property
        /// found.
        /// </summary>
        readonly List<AttributeChanger> readOnlyPropertyChangers = new List<AttributeChanger>();

        #endregion

        #region Protected

        protected override bool DoCalculate()
        {
            if (powerStateAttribute != null)
            {
                // The unboxing cast needs the Power value to be a boxed short. It is compared with
                // POWER_ENABLED (1) further down.
                short powerValue = (short)powerStateAttribute.AsObject();
                // Level 1 is used when there is no Drive device or no level attribute.
                short userLevel = 1;

                // The expert level is read from the device found under "Drive". If that device or
                // its level attribute is missing, the level stays 1.
                DeviceBrick driveDevice = ServoUtils.GetDevice(kernel, "Drive");
                if (driveDevice != null)
                {
                    IAttribute userLevelAttribute =
                        driveDevice.ParametersManager
                        .GetAttribute(
                            "MDL#DeviceParameters|CFG#SEM_States_helper|ATB#ToolExpertLevel_helper"
                        );

                    if (userLevelAttribute != null)
                    {
                        userLevel = (short)userLevelAttribute.AsObject();
                    }
                }

                // The closure captures the level and power values read above, and DoCalculate's
                // return value does not depend on the grid update.
                MethodStarter.Start(
                    new MethodInvoker(delegate
                    {
                        // The visibility of some parameters in the driveside has to be changed depending on the following
                        //     o Tool expert level
                        //     o Amplifier on or off
                        GridVisibility.ApplyNewGridVisibility(
                            kernel,
                            userLevel,
                            (powerValue == POWER_CONSTANTS.POWER_ENABLED)
                        );
                    })
                );
            }

            // Returns true even when the Power attribute is absent, so this case is not reported
            // as a calculation failure.
            return true;
        }

        protected override bool DoInitializeProcessor()
        {
            powerStateAttribute = drivePm.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#States|PRM#Power|ATB#Value");
            IGroup onlyOnAmpOffGroup = drivePm.GetElement("MDL#DeviceParameters|GRP#AmpOffOnlyModifiableParameters") as IGroup;
            // Without the Power attribute or the group, initialization fails and the base class
            // tries it again on the next call.
            if (null == powerStateAttribute || null == onlyOnAmpOffGroup)
                return false;

            // store the Readonly attribute or each param
            foreach (IParameter param in onlyOnAmpOffGroup.GetParameters())
            {
                // ReadOnly property of each parameter's Value attribute. Parameters without a
                // boolean one are skipped.
                BooleanAttribute attr = param.GetChild("ATB#Value|PPT#ReadOnly") as BooleanAttribute;
                
                if (null != attr)
                {
                    readOnlyPropertyChangers.Add(new AttributeChanger(attr, string.Empty, false, false));
                }
            }

            return true;
        }

        private void ApplyNewPowerEnabled(bool newPowerEnabled)
        {
            // A repeated state returns early, so the changers and the other drives are touched
            // only when the state changes.
            if (powerIsEnabled == newPowerEnabled)
                return;

            powerIsEnabled = newPowerEnabled;

            foreach (AttributeChanger attrChanger in readOnlyPropertyChangers)
            {
                attrChanger.Execute(true, powerIsEnabled);
            }

            // Update the ReadOnly status for all other drives in the config.
            IList<DeviceBrick> devices = drive.Kernel.ElementsProvider.GetElements<DeviceBrick>();
            // Devices are compared by reference to skip this processor's own drive, whose ReadOnly
            // properties are handled by the stored changers.
            foreach (DeviceBrick dev in devices)
            {
                // Skip this drive
                if (dev == drive)
                    continue;

                IGroup onlyOnAmpOffGroup = dev.ParametersManager.GetElement("MDL#DeviceParameters|GRP#AmpOffOnlyModifiableParameters") as IGroup;
                if (null == onlyOnAmpOffGroup)
                    continue;

                DebugOutput.WriteDebug(string.Format("Updating Read-only Status for {0}", dev.DeviceId));

                foreach (IParameter param in onlyOnAmpOffGroup.GetParameters())
                {
                    BooleanAttribute attr = param.GetChild("ATB#Value|PPT#ReadOnly") as BooleanAttribute;

                    if (null != attr)
                    {
                        // ReadOnly is set equal to the power state, so enabled power locks these
                        // parameters on the other drives and disabled power unlocks them.
                        attr.ChangeFrom(this, powerIsEnabled);
                    }
                }
            }
        }

        #endregion
    }
}
