/*
 * Pairs each drive setting's Value attribute path in the RAM parameters with an enum naming the
 * values that setting takes.
 */
namespace Servo4Modbus
{
    public class ServoConstant
    {
        public class MAND_ACCESSLEVEL
        {
            public const string Path = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_30|ATB#Value";

            /// <summary>
            /// Backed by uint, so each member converts to the unsigned number it names;
            /// MAND_LOGIN's values jump from 0 to 3, so its members are not consecutive.
            /// </summary>
            public enum Constants : uint
            {
                STANDARD = 0,
                EXPERT = 1,
            }
        }

        public class MAND_LOGIN
        {
            public const string Path = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_00|ATB#Value";

            public enum Constants : uint
            {
                LOGOUT = 0,
                COMMISSIONING_TOOL = 3
            }
        }

        public class MAND_CONFIGLOCK
        {
            public const string Path = "MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_06|ATB#Value";

            public enum Constants : uint
            {
                NOLOCK = 0,
                UPLOAD = 1,
                DOWNLOAD = 2,
                UNLOCK_NOSAVE = 3,
                UNLOCK_SAVE = 4
            }
        }
    }
}
