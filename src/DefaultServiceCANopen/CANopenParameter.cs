using System;

namespace DefaultServiceCANopen
{
    /// <summary>
    /// Structure associating a CANOpenIndex, a SubIndex and a Value (String)
    /// </summary>
    public class CANopenParameter
    {
        /// <summary>
        /// Fields are public and mutable so GetParameters can write the value back into the
        /// caller's object.
        /// </summary>
        public uint index = 0;
        public uint subIndex = 0;
        public String value = null;

        public CANopenParameter(uint index, uint subIndex, String value)
        {
            this.index = index;
            this.subIndex = subIndex;
            this.value = value;
        }
    }
}
