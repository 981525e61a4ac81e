/*
 * Holds node names and full paths into a device parameter model. A path is segments joined by "|",
 * each made of a three-letter kind, "#" and a name: MDL for a model, CFG for a configuration
 * (nested as needed), PRM for a parameter and ATB for an attribute. Most paths point at the Value
 * or MaxValue attribute of the scaling numerator and denominator parameters in the EEPROM
 * configuration. The remaining constants name attributes and configurations, or supply the pieces
 * for building paths.
 */
#region using directives

using System;

#endregion using directives

namespace Servo4CommonUtils
{
    /// <summary>
    /// Common Constants are present here for Mechanics,Parameter Manager,Interface Manager
    /// </summary>
    public class ParameterManagerConstants
    {
        /// <summary>
        /// Attributes and Nodes Related Constants
        /// </summary>
        public const string _ID_PRIFIX = "ID_";

        /// <summary>
        /// _MODEL and this constant reappear as the MDL#DeviceParameters and CFG#EEPROM segments of
        /// the paths below.
        /// </summary>
        public const string _EEPROM_CONFIGURATION = "EEPROM";

        public const string _MODEL = "DeviceParameters";

        public const string _SCALING_CONFIGURATION = "Scaling";

        public const string _SCALING_RESOLUTION_CONFIGURATION = "Scaling_Resolutions";

        public const string _MECHANICS_PARAMETER = "Scaling_Mechanics";

        public const string _FUNCTIONS_ATTRIBUTE = "Mechanical_Functions";

        public const string _APPLICATION_INPUTS_CONFIGURATION = "ApplicationInputs";

        public const string _LINEAR_MOTION_SYSTEM_CONFIGURATION = "LinearMotionSystem";

        public const string _REFERENCE_LABEL_ATTRIBUTE = "ReferenceLabel";

        public const string _REFERENCE_VALUE_ATTRIBUTE = "ReferenceValue";

        public const string _REFERENCE_LABEL_PREFIX_ATTRIBUTE = "ReferenceLabel_Prefix";

        public const string _APP_DATA_LABEL_ATTRIBUTE = "AppDataLabel";

        public const string _IMAGE_NAME_ATTRIBUTE = "ImageName";

        public const string _CONFIGURATION_NAME_ATTRIBUTE = "ConfigurationName";

        /// <summary>
        /// The only path rooted at MDL#Environment. Its attribute is lower-case "value", unlike
        /// _VALUE_ATTRIBUTE, so it cannot be rebuilt from the path-part constants.
        /// </summary>
        public const string _SYSNCRONIZED_STATE_ATTRIBUTE_PATH = "MDL#Environment|CFG#States|CFG#ApplicativeStates|PRM#Synchronized|ATB#value";

        /// <summary>
        /// Parameter segments put _ID_PRIFIX before the id: "ID_" + "PARAM_USRRESCALECMD", the id
        /// held by ScalingInputConstants._PARAM_USRRESCALECMD, gives PRM#ID_PARAM_USRRESCALECMD.
        /// </summary>
        public const string _PARAM_USRRESCALECMD_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PARAM_USRRESCALECMD|ATB#Value";

        /// <summary>
        /// This path and the next one end at the parameter, with no ATB# segment, so reading an
        /// attribute means appending _ATTRIBUTE_PATH_PART and the attribute's name.
        /// </summary>
        public const string _PARAM_USRRESCALEINFO_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PARAM_USRRESCALEINFO";

        public const string _PARAM_USRRESCALEERRINFO_PATH = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_PARAM_USRRESCALERRINFO";

        /// <summary>
        /// These six paths cover the numerator and denominator parameters whose bare ids
        /// ScalingInputConstants maps to Modbus addresses, e.g. MOTION_NORMPOSNUM at 1552.
        /// </summary>
        public const string _MOTION_NORMPOSNUM_PATH = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_NORMPOSNUM|ATB#Value";

        public const string _MOTION_NORMPOSDENOM_PATH = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_NORMPOSDENOM|ATB#Value";

        public const string _MOTION_SCALSPEEDNUM_PATH = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALSPEEDNUM|ATB#Value";

        public const string _MOTION_SCALSPEEDDENOM_PATH = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALSPEEDDENOM|ATB#Value";

        public const string _MOTION_SCALRAMPNUM_PATH = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALRAMPNUM|ATB#Value";

        public const string _MOTION_SCALRAMPDENOM_PATH = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALRAMPDENOM|ATB#Value";

        /// <summary>
        /// The same six parameters as above, addressing MaxValue instead of Value.
        /// </summary>
        public const string _MOTION_NORMPOSNUM_MAX_PATH = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_NORMPOSNUM|ATB#MaxValue";

        public const string _MOTION_NORMPOSDENOM_MAX_PATH = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_NORMPOSDENOM|ATB#MaxValue";

        public const string _MOTION_SCALSPEEDNUM_MAX_PATH = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALSPEEDNUM|ATB#MaxValue";

        public const string _MOTION_SCALSPEEDDENOM_MAX_PATH = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALSPEEDDENOM|ATB#MaxValue";

        public const string _MOTION_SCALRAMPNUM_MAX_PATH = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALRAMPNUM|ATB#MaxValue";

        public const string _MOTION_SCALRAMPDENOM_MAX_PATH = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_MOTION_SCALRAMPDENOM|ATB#MaxValue";

        public const string _VALUE_ATTRIBUTE = "Value";

        public const string _DRIVE = "Drive";

        public const string _SYSTEM = "System";

        public const string _DEVICE_PARAMETER_MODEL = "#DEV#Drive#DeviceModule.CD.ParameterModel";

        /// <summary>
        /// Joined, the parts rebuild a full path: _CONFIGURATON_PATH_PART + "Main|CFG#EEPROM" +
        /// _PARAMETER_PATH_PART + _ID_PRIFIX + "MOTION_NORMPOSNUM" + _ATTRIBUTE_PATH_PART +
        /// _VALUE_ATTRIBUTE equals _MOTION_NORMPOSNUM_PATH. The configuration text has to supply
        /// the nested "Main|CFG#" step itself.
        /// </summary>
        public const string _CONFIGURATON_PATH_PART = "MDL#DeviceParameters|CFG#";

        public const string _PARAMETER_PATH_PART = "|PRM#";

        public const string _ATTRIBUTE_PATH_PART = "|ATB#";

        public const string _RELEVANCE_ATTRIBUTE_ID = "Relevance";

        public const string _LOADTYPE_ATTRIBUTE_ID = "LoadType";

        public const string _PAS_AXIS_LIST_ATTRIBUTE_ID = "PASAxisList";

        public const string _MONITORING_SET_ID = "ScalingStatus";

        public const string _CONFIG_NAME_ATTRIBUTE_ID = "ConfigName";

        public const string _TEETH_PER_TURNS_ATTRIBUTE_ID = "TeethPerTurns";

        public const string _TEETH_ATTRIBUTE_ID = "Teeth";

        public const string _LENGTH_ATTRIBUTE_ID = "Length";
    }
}
