using System;
using System.Collections.Generic;

namespace ParametersManager.Descriptors.DataTypes.Registers.Bits
{
    /// <summary>
    /// A named field of a register type: the ids of the bits it groups.
    /// </summary>
    public struct Field
    {
        public String _id;
        public List<String> _bitsIdList;
    }
}
