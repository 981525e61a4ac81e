/*
 * Six event and label keys, whose texts mix upper-case underscore names, camel case and one
 * lower-case hyphenated label.
 */
namespace Servo4CommonUtils
{
    public class ScalingHMIEventConstants
    {
        public const string _SYNCHRONIZED_STATE = "SYNCHRONIZED_STATE";
        public const string _RESCALE_ERR_INFO = "RescaleErrInfo";
        public const string _RESCALE_INFO = "RescaleInfo";
        public const string _SHORT_LABEL = "ShortLabel";
        public const string _MSM_NR_LABEL = "msm-nr";
        public const string _REFRESH_COMPLETED = "REFRESH_COMPLETED";
    }
}
