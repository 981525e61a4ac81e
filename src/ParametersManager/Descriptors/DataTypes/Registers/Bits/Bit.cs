using System;

namespace ParametersManager.Descriptors.DataTypes.Registers.Bits
{
    /// <summary>
    /// A named bit of a register type and its position in the register.
    /// </summary>
    public struct Bit
    {
        public String _id;
        public Int32 _registerPosition;
    }
}
