/*
 * Builds, per instance, a dictionary from the six fraction parameter ids (the MF and UNT ids for
 * position, velocity and acceleration) to string Modbus addresses "1636" to "1646". For example,
 * "MOTION_USRPMF" maps to "1636" and "MOTION_USRPPU" to "1638". All ids are distinct, so no Add
 * call meets a duplicate key.
 */
#region using directives

using System.Collections.Generic;

#endregion using directives

namespace Servo4CommonUtils
{
    /// <summary>
    /// Modbus Address for User Scaling Fractions
    /// </summary>
    public class ScalingFractionsAddressMap
    {
        private readonly IDictionary<string, string> fractionsAddressMap;

        /// <summary>
        /// Constructor
        /// </summary>
        public ScalingFractionsAddressMap()
        {
            this.fractionsAddressMap = new Dictionary<string, string>();
            fractionsAddressMap.Add(ScalingInputConstants._POSITION_MF_PARAMETER_ID, ScalingInputConstants._POSITION_MF_MB_ADDRESS);
            fractionsAddressMap.Add(ScalingInputConstants._POSITION_UNT_PARAMETER_ID, ScalingInputConstants._POSITION_UNT_MB_ADDRESS);
            fractionsAddressMap.Add(ScalingInputConstants._VELOCITY_MF_PARAMETER_ID, ScalingInputConstants._VELOCITY_MF_MB_ADDRESS);
            fractionsAddressMap.Add(ScalingInputConstants._VELOCITY_UNT_PARAMETER_ID, ScalingInputConstants._VELOCITY_UNT_MB_ADDRESS);
            fractionsAddressMap.Add(ScalingInputConstants._ACCELERATION_MF_PARAMETER_ID, ScalingInputConstants._ACCELERATION_MF_MB_ADDRESS);
            fractionsAddressMap.Add(ScalingInputConstants._ACCELERATION_UNT_PARAMETER_ID, ScalingInputConstants._ACCELERATION_UNT_MB_ADDRESS);
        }

        /// <summary>
        /// Dictionary representation of all fraction parameter id's and their corresponding modbus addresses
        /// </summary>
        public IDictionary<string, string> FractionsAddressMap
        {
            // Returns the field itself, so a caller that adds or removes entries changes the map
            // for every user of this instance.
            get { return fractionsAddressMap; }
        }
    }
}
