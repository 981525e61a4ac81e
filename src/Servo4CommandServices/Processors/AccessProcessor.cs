/*
 * Builds the text shown for the drive's access channel. When the drive is synchronized, it reads
 * the access-info word set up by the base class and takes the channel from bits 8 to 15. It also
 * masks the word with the access-reserved constant to get the exclusive flag. The channel and the
 * flag are written to sibling attributes, and the joined text goes to AccessByChannel. The base
 * class runs DoInitializeProcessor to look up the four attributes before each DoCalculate.
 */
using System.Globalization;
using ArchitectureLayer.Services;
using RENLAVO.SysDev.Architecture;
using ParametersManager.Valorizations.Attributes;
using Servo4utils;
using Servo4CommonUtils;

namespace Servo4CommandServices.Processors
{
    /// <summary>
    /// Processor which determines the type of access to drive
    /// </summary>
    class AccessProcessor : Servo4Processor
    {
        #region Constructors

        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="serviceOwner">serviceOwner</param>
        public AccessProcessor(DeviceBrick serviceOwner)
            : base("AccessProcessor", serviceOwner)
        {
        }

        #endregion

        /// <summary>
        /// calculate type of access
        /// </summary>
        /// <returns>calculation success</returns>
        protected override bool DoCalculate()
        {
            // While the drive is not synchronized, the shown access text becomes a single space.
            string displayedValue = " ";

            if (DriveSynchronized_Attribute.AsBoolean())
            {
                long value = 0;
                // If the conversion fails, value stays 0, which gives channel 0 and no exclusive
                // flag.
                ConvertionResult result = Converters.GetInt64ValueInvariant(MAND_ACCESSINFO_Attribute.AsObject());
                if (result.Success)
                {
                    value = result.Value;
                }

                // Takes the high byte of the low 16 bits: 0x0312 masks to 0x0300, and 0x0300 >> 8
                // gives channel 3.
                long currentChannel = (value & 0xFF00) >> 8;
                if (intermediateValue_Attribute != null)
                {
                    intermediateValue_Attribute.ChangeFrom(null, currentChannel);
                }
                // This masked value is compared with 1 below, both to set the Exclusive boolean
                // and to choose the text prefix.
                long exclusiveValue = value & Constants.Servo4Constants.Mand_AccessInfo.BIT0_AccessReserved;
                if (exclusiveBoolean_Attribute != null)
                {
                    exclusiveBoolean_Attribute.ChangeFrom(null, exclusiveValue == 1);
                }

                // Exclusive access puts the Label0 attribute's displayed value first, or
                // "Exclusive " if that attribute is absent. Otherwise there is no prefix.
                displayedValue = exclusiveValue == 1 ?
                    (exclusivePrefix_Attribute != null ? exclusivePrefix_Attribute.AsDisplayedValue() : "Exclusive ") : string.Empty;

                // The channel part reuses the DisplayedValue attribute that was just set, so it
                // shows that attribute's display form. The invariant number is used only when the
                // attribute is missing.
                displayedValue += intermediateValue_Attribute != null ?
                    intermediateValue_Attribute.AsDisplayedValue() :
                    currentChannel.ToString(CultureInfo.InvariantCulture);

            }

            // DoCalculate's result is whether AccessByChannel accepted the new text.
            return AccessByChannel_Attribute.ChangeFrom(this, displayedValue);
        }

        /// <summary>
        /// Initialize processor
        /// </summary>
        /// <returns></returns>
        protected override bool DoInitializeProcessor()
        {
            AccessByChannel_Attribute = drivePm.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#States|PRM#AccessByChannel|ATB#Value");
            // Replace changes every "Value" in the path, and the only one here is ATB#Value, so
            // this resolves ATB#DisplayedValue and the next line resolves ATB#Label0.
            intermediateValue_Attribute = drivePm.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#States|PRM#AccessByChannel|ATB#Value".Replace("Value", "DisplayedValue"));
            exclusivePrefix_Attribute = drivePm.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#States|PRM#AccessByChannel|ATB#Value".Replace("Value", "Label0"));
            exclusiveBoolean_Attribute = drivePm.GetAttribute("MDL#DeviceParameters|CFG#Main|CFG#States|PRM#AccessByChannel|ATB#Exclusive");
            // All four must exist. Otherwise the base class leaves the processor uninitialized and
            // tries again on the next call.
            return AccessByChannel_Attribute != null &&
                intermediateValue_Attribute != null &&
                exclusivePrefix_Attribute != null &&
                exclusiveBoolean_Attribute != null;
        }

        #region Members

        private IAttribute AccessByChannel_Attribute;
        private IAttribute exclusivePrefix_Attribute;
        private IAttribute intermediateValue_Attribute;
        private IAttribute exclusiveBoolean_Attribute;

        #endregion
    }
}
