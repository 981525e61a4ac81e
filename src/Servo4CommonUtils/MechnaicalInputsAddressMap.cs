#region using directives

using System;
using System.Collections.Generic;

#endregion using directives

namespace Servo4CommonUtils
{
    /// <summary>
    /// Modbus Address for Mechanical Inputs
    /// </summary>
    public class MechnaicalInputsAddressMap
    {
        /// <summary>
        /// Dictionary representation of all mechanical inputs parameter id's and their corresponding modbus addresses
        /// </summary>
        private readonly IDictionary<string, UInt16> _mechanicalInputsAddressMap;
               
        public MechnaicalInputsAddressMap()
        {
            _mechanicalInputsAddressMap = new Dictionary<string, UInt16>();
            const UInt16 totalParamters = 8;
            for (UInt16 i = 0; i < totalParamters; ++i)
            {               
                // i * 2 is computed as int, and the cast back is safe because the top address is
                // 1372. The parentheses around i + 1 matter: without them the key would be
                // "DEVICE_MECHVAR01", not "DEVICE_MECHVAR1". Keys run DEVICE_MECHVAR1 to
                // DEVICE_MECHVAR8.
                int address = ScalingInputConstants._MECHANICAL_INPUT_BASE_MB_ADDRESS + (i * 2);
                _mechanicalInputsAddressMap.Add(( ScalingInputConstants._MECHANICAL_INPUT_PARAMETER_ID + (i +1)), (UInt16)address);
            }
        }

        public IDictionary<string, UInt16> MechanicalInputsAddressMap { get { return _mechanicalInputsAddressMap; } }
    }
}
