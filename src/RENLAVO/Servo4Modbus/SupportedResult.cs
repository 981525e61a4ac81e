/*
 * Reports a topology check as two flags, whether it is supported and whether it matches, with
 * static shortcuts for the three usual combinations.
 */
namespace RENLAVO.Servo4Modbus
{
    public class SupportedResult
    {

        public SupportedResult(bool supported, bool matches)
        {
            this.Supported = supported;
            this.Matches = matches;
        }

        public SupportedResult()
        {
            this.Supported = false;
            this.Matches = false;
        }

        public bool Supported
        {
            get;
            set;
        }

        public bool Matches
        {
            get;
            set;
        }

        /// <summary>
        /// Each shortcut builds a new instance on every read, so setting Supported or Matches on
        /// one result never changes another.
        /// </summary>
        public static SupportedResult NotSupportedTopology
        {
            get
            {
                return new SupportedResult(false, false);
            }
        }

        public static SupportedResult SupportedTopology
        {
            get
            {
                return new SupportedResult(true, true);
            }
        }

        public static SupportedResult TopologyNotMatching
        {
            get
            {
                return new SupportedResult(true, false);
            }
        }
    }
    

}
