/*
 * Names each of the sixteen bits of an unsigned 16-bit servo status word as a flag, so callers can
 * test single bits or combinations.
 */
using System;

namespace Servo4CommandServices.Constants
{
    public class SVSTS
    {
        [Flags()]
        public enum Constants : ushort
        {
            NONE = 0x0000,
            SRDY = 0x0001,
            SON = 0x0002,
            ZSPD = 0x0004,
            TSPD = 0x0008,
            TPOS = 0x0010,
            TQL = 0x0020,
            ALRM = 0x0040,
            BKRK = 0x0080,
            HOME = 0x0100,
            OLW = 0x0200,
            WARN = 0x0400,
            BIT11 = 0x0800,
            BIT12 = 0x1000,
            BIT13 = 0x2000,
            BIT14 = 0x4000,
            BIT15 = 0x8000
        }

        #region Utilities
        public static SVSTS.Constants convertValueToConstant(ushort value)
        {
            // Every bit has a name, so any ushort converts by a plain cast: 0x0003 gives SRDY |
            // SON.
            return (SVSTS.Constants)value;
        }
        #endregion
    }

}
