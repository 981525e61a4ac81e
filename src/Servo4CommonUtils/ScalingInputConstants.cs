/*
 * Pairs each scaling parameter id with its Modbus address and lists the command and status codes
 * of the rescale parameters. Most addresses are strings, which ScalingFactorsAddressMap and
 * ScalingFractionsAddressMap use as dictionary values. The mechanical input base is a UInt16
 * because MechnaicalInputsAddressMap computes addresses from it.
 */
#region using directives

using System;

#endregion using directives

namespace Servo4CommonUtils
{   
    /// <summary>
    /// Common Constants are present here for Mechanics,Parameter Manager,Interface Manager
    /// </summary>
    public class ScalingInputConstants
    {
        //user defined userimports to manage the scaling factors and fractions
        public const string _POSITION_MF_PARAMETER_ID = "MOTION_USRPMF";

        /// <summary>
        /// Fraction addresses run from 1636 to 1646 in steps of 2.
        /// </summary>
        public const string _POSITION_MF_MB_ADDRESS = "1636";

        public const string _POSITION_UNT_PARAMETER_ID = "MOTION_USRPPU";

        public const string _POSITION_UNT_MB_ADDRESS = "1638";

        public const string _VELOCITY_MF_PARAMETER_ID = "MOTION_USRVMF";

        public const string _VELOCITY_MF_MB_ADDRESS = "1640";

        public const string _VELOCITY_UNT_PARAMETER_ID = "MOTION_USRVPU";

        public const string _VELOCITY_UNT_MB_ADDRESS = "1642";

        public const string _ACCELERATION_MF_PARAMETER_ID = "MOTION_USRAMF";

        public const string _ACCELERATION_MF_MB_ADDRESS = "1644";

        public const string _ACCELERATION_UNT_PARAMETER_ID = "MOTION_USRAPU";

        public const string _ACCELERATION_UNT_MB_ADDRESS = "1646";

        /// <summary>
        /// In each numerator and denominator pair, the numerator sits 2 above its denominator, e.g.
        /// 1552 and 1550.
        /// </summary>
        public const string _POSITION_NUME_PARAMETER_ID = "MOTION_NORMPOSNUM";

        public const string _POSITION_NUME_MB_ADDRESS = "1552";

        public const string _POSITION_DENOM_PARAMETER_ID = "MOTION_NORMPOSDENOM";

        public const string _POSITION_DENOM_MB_ADDRESS = "1550";

        public const string _VELOCITY_NUME_PARAMETER_ID = "MOTION_SCALSPEEDNUM";

        public const string _VELOCITY_NUME_MB_ADDRESS = "1604";

        public const string _VELOCITY_DENOM_PARAMETER_ID = "MOTION_SCALSPEEDDENOM";

        public const string _VELOCITY_DENOM_MB_ADDRESS = "1602";

        public const string _ACCELERATION_NUME_PARAMETER_ID = "MOTION_SCALRAMPNUM";

        public const string _ACCELERATION_NUME_MB_ADDRESS = "1634";

        public const string _ACCELERATION_DENOM_PARAMETER_ID = "MOTION_SCALRAMPDENOM";

        public const string _ACCELERATION_DENOM_MB_ADDRESS = "1632";

        public const string _MECHANICAL_INPUT_PARAMETER_ID = "DEVICE_MECHVAR";

        /// <summary>
        /// MechnaicalInputsAddressMap adds 2 per input: "DEVICE_MECHVAR1" gets 1358,
        /// "DEVICE_MECHVAR2" gets 1360, and so on up to "DEVICE_MECHVAR8" at 1372.
        /// </summary>
        public const UInt16 _MECHANICAL_INPUT_BASE_MB_ADDRESS = 1358;

        public const string _PARAM_USRRESCALECMD = "PARAM_USRRESCALECMD";

        /// <summary>
        /// These have the same id and address texts as the _USRRESCALECMD and _USRRESCALEINFO
        /// constants in ScalingCommandConstants.
        /// </summary>
        public const string _PARAM_USRRESCALECMD_MB_ADDRESS = "1064";

        public const string _PARAM_USRRESCALEINFO = "PARAM_USRRESCALEINFO";

        public const string _PARAM_USRRESCALEINFO_MB_ADDRESS = "1066";

        /// <summary>
        /// These are the command codes. The number 2 also appears below as a status code of the
        /// info parameter, so a value must be read against the parameter it came from.
        /// </summary>
        public const Int64 _USRRESCALECMD_INITIALIZE = 1;

        public const Int64 _USRRESCALECMD_EXECUTE_RESCALE = 2;

        public const Int64 _USRRESCALEINFO_INITIALIZE_SUCCESS = 4;

        public const Int64 _USRRESCALEINFO_RESCALING_SUCCESS = 2;

        public const Int64 _USRRESCALEINFO_RESCALING_ERROR = 3;

    }
}
