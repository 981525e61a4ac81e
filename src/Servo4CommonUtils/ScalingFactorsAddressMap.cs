/*
 * Builds, per instance, a dictionary from the six scaling numerator and denominator parameter ids
 * to their Modbus addresses, both kept as strings taken from ScalingInputConstants. For example,
 * "MOTION_NORMPOSNUM" maps to "1552" and "MOTION_NORMPOSDENOM" to "1550". The six ids are
 * distinct, so Dictionary.Add finds no duplicate key here.
 */
#region using directives

using System.Collections.Generic;

#endregion using directives

namespace Servo4CommonUtils
{ 
    /// <summary>
    /// Modbus Address for User Scaling Factors
    /// </summary>
    public class ScalingFactorsAddressMap
    {
        private readonly IDictionary<string, string> factorsAddressMap;

        /// <summary>
        /// Constructor
        /// </summary>
        public ScalingFactorsAddressMap()
        {
            this.factorsAddressMap = new Dictionary<string, string>();
            factorsAddressMap.Add(ScalingInputConstants._POSITION_NUME_PARAMETER_ID, ScalingInputConstants._POSITION_NUME_MB_ADDRESS);
            factorsAddressMap.Add(ScalingInputConstants._POSITION_DENOM_PARAMETER_ID, ScalingInputConstants._POSITION_DENOM_MB_ADDRESS);
            factorsAddressMap.Add(ScalingInputConstants._VELOCITY_NUME_PARAMETER_ID, ScalingInputConstants._VELOCITY_NUME_MB_ADDRESS);
            factorsAddressMap.Add(ScalingInputConstants._VELOCITY_DENOM_PARAMETER_ID, ScalingInputConstants._VELOCITY_DENOM_MB_ADDRESS);
            factorsAddressMap.Add(ScalingInputConstants._ACCELERATION_NUME_PARAMETER_ID, ScalingInputConstants._ACCELERATION_NUME_MB_ADDRESS);
            factorsAddressMap.Add(ScalingInputConstants._ACCELERATION_DENOM_PARAMETER_ID, ScalingInputConstants._ACCELERATION_DENOM_MB_ADDRESS);
        }

        /// <summary>
        /// Dictionary representation of all parameters id's and their corresponding modbus addresses
        /// </summary>
        public IDictionary<string, string> FactorsAddressMap
        {
            // Returns the field itself, so a caller that adds or removes entries changes the map
            // for every user of this instance.
            get { return factorsAddressMap; }
        }
    }
}
