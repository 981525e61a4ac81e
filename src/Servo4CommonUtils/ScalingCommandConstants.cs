#region using directives


#endregion using directives

namespace Servo4CommonUtils
{
    /// <summary>
    /// Common Constants are present here for Mechanics,Parameter Manager,Interface Manager
    /// </summary>
    public class ScalingCommandConstants
    {
        //user defined userimports to manage the scaling  commands and cmd Infos

        public const string _USRRESCALECMD_PARAMETER_ID = "PARAM_USRRESCALECMD";

        /// <summary>
        /// The same ids and addresses, 1064 and 1066, appear in ScalingInputConstants. Change both
        /// sets together.
        /// </summary>
        public const string _USRRESCALECMD_MB_ADDRESS = "1064";

        public const string _USRRESCALEINFO_PARAMETER_ID = "PARAM_USRRESCALEINFO";

        public const string _USRRESCALEINFO_MB_ADDRESS = "1066";

    }
}
