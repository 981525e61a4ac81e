/*
 * Data holders filled during a topology check; TopologyInfo groups the drive and motor results
 * with the flag saying whether the motor belongs to the drive's supported bundle.
 */
using System.Collections.Generic;

namespace RENLAVO.Servo4Modbus
{
    public class TopologyInfo
    {
        /// <summary>
        /// Both parts are created up front, so the check code can read and fill them without null
        /// tests. BundleMatch stays false until the bundle check sets it.
        /// </summary>
        public TopologyInfo()
        {
            DriveTopologyInfo = new DriveInfo();
            MotorTopologyInfo = new MotorInfo();
            BundleMatch = false;
        }

        public DriveInfo DriveTopologyInfo { get; set; }

        public MotorInfo MotorTopologyInfo { get; set; }

        public bool BundleMatch { get; set; }
    }

    public class DriveInfo
    {
        public SupportedResult TopologySupportedResult { get; set; }
        public List<string> SupportedVersionList { get; set; }
        public int BestSupportedIndex { get; set; }
        public string VersionInDevice { get; set; }
        public string ProductCode { get; set; }
        public string DtmName { get; set; }
        public SourceConfiguration SourceToCompare { get; set; }
    }

    public class MotorInfo
    {
        public ModuleSuportStatus MotorSupportedStatus { get; set; }
        public string MotorName { get; set; }
        public bool MotorIsNotConnected { get; set; }
    }
}
