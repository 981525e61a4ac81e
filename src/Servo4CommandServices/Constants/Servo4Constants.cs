/*
 * Gathers the parameter-tree addresses and value codes that the command services use to read and
 * write drive settings. Each address is a pipe-separated path of prefixed segments, such as MDL#,
 * CFG#, PRM#, ATB# and BIT#, that walks from the DeviceParameters model down to one attribute.
 * Nested classes each group one parameter or area, pairing its path with an enum of the values it
 * takes or reports. Callers can then compare and write named codes instead of raw numbers.
 */
namespace Servo4CommandServices.Constants
{
    public class Servo4Constants
    {
        /// <summary>
        /// Reads the Value attribute of a parameter in the RAM configuration, unlike the paths
        /// under CFG#States or CFG#EEPROM.
        /// </summary>
        public const string ALARM_PATH = @"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P0_01|ATB#Value";
        public const string FORCE_RELEASE_CONTROL_SUB_SERVICE_ID = "ForceReleaseControl";
        /// <summary>
        /// The panel ID and the sub-service ID share one string for grab and another for release,
        /// so a single literal matches in either lookup; changing one without the other splits
        /// them.
        /// </summary>
        public const string GRAB_CONTROL_PANEL_ID = "GrabControl";
        public const string GRAB_CONTROL_SUB_SERVICE_ID = "GrabControl";
        public const string RELEASE_CONTROL_PANEL_ID = "ReleaseControl";
        public const string RELEASE_CONTROL_SUB_SERVICE_ID = "ReleaseControl";
        public const int SER_NODEGUARD_FOR_COMMANDPANEL = 5000;
        /// <summary>
        /// P10.03 Nodeguard-Reboot-timeout (Configuration Main, 
        /// Parameter ID_P10_03 (ATB Value) 
        /// </summary>
        public const string SER_NODEGUARD_PATH = @"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_03|ATB#Value";

        public class Dcom_StatusWord
        {
            public const string PATH = @"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P0_46|ATB#Value";
            /// <summary>
            /// These bit paths reuse PATH and append a BIT# segment, so each one addresses a single
            /// bit of the same status word parameter rather than a separate parameter.
            /// </summary>
            public const string Zero_Speed_Bit_PATH = @"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P0_46|ATB#Value|BIT#ID_P0_46_2";
            public const string Ref_OK_Bit_PATH = @"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P0_46|ATB#Value|BIT#ID_P0_46_3";
            public const string Movement_Complete_Bit_PATH = @"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P0_46|ATB#Value|BIT#ID_P0_46_4";
        }

        public class Drive
        {
            public class POWERVALUE
            {
                public const string PATH = @"MDL#DeviceParameters|CFG#Main|CFG#States|PRM#Power|ATB#Value";

                /// <summary>
                /// Not_connected = -1 sits below the 0..2 range of the other codes, so it cannot
                /// collide with any of them.
                /// </summary>
                public enum Constants : int
                {
                    Not_connected = -1,
                    POWER_DISABLED = 0,
                    POWER_ENABLED = 1,
                    FAULT = 2
                }
            }
            /// <summary>
            /// CFG_PATH is the States configuration node itself and ends at CFG#States with no PRM#
            /// or ATB# segment; the paths below extend it down to single attributes.
            /// </summary>
            public const string CFG_PATH = @"MDL#DeviceParameters|CFG#Main|CFG#States";
            public const string OPMODEID_PATH = @"MDL#DeviceParameters|CFG#Main|CFG#States|ATB#OpModeId";
            public const string COMMAND_PATH = @"MDL#DeviceParameters|CFG#Main|CFG#States|PRM#Command|ATB#Value";
            public const string DRIVECOM_PATH = @"MDL#DeviceParameters|CFG#Main|CFG#States|PRM#DRIVECOM|ATB#Value";
            public const string Halt_State_PATH = @"MDL#DeviceParameters|CFG#Main|CFG#States|PRM#Halt|ATB#Value";
            public const string Ref_OK_State_PATH = @"MDL#DeviceParameters|CFG#Main|CFG#States|PRM#Ref_OK|ATB#Value";
            public const string Synchronized_State_PATH = @"MDL#DeviceParameters|CFG#Main|CFG#States|PRM#Synchronized|ATB#Value";
            public const string AccessByChannel_PATH = @"MDL#DeviceParameters|CFG#Main|CFG#States|PRM#AccessByChannel|ATB#Value";
            /// <summary>
            /// Same parameter as AccessByChannel_PATH, but addresses the Exclusive attribute
            /// instead of Value.
            /// </summary>
            public const string AccessByChannelExclusive_PATH = @"MDL#DeviceParameters|CFG#Main|CFG#States|PRM#AccessByChannel|ATB#Exclusive";
        }

        /// <summary>
        /// Parameter values defined in section P10 ( ID_P10_32 ) : AccessExclusive, currentChannelHasExclusiveAccess
        /// </summary>
        public class Mand_AccessExcl
        {
            public const string PATH = @"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_32|ATB#Value";


            public enum exclusiveAccess : int
            {
                RELEASE = 0,
                GET = 1
            }

            /// <summary>
            /// Backed by long rather than int, unlike exclusiveAccess, so it converts from 64-bit
            /// readings without narrowing; the two enums are not interchangeable without a cast.
            /// </summary>
            public enum currentChannelHasExclusiveAccess : long
            {
                NO = 0,
                YES = 1
            }
        }

        /// <summary>
        /// Parameter values defined in section P10 ( ID_P10_31 ) : AccessChannel, AccessReserved
        /// </summary>
        public class Mand_AccessInfo
        {
            public const string PATH = @"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_31|ATB#Value";

            /// <summary>
            /// Mask for bit 0 (1 &lt;&lt; 0): (value &amp; BIT0_AccessReserved) != 0 isolates that
            /// bit, e.g. 5 &amp; 1 = 1 and 4 &amp; 1 = 0.
            /// </summary>
            public const long BIT0_AccessReserved = 1;

            /// <summary>
            /// Fieldbus channels run from 4 to 12 and EthernetIP channels from 13 to 28, so
            /// EthernetIPch n equals 13 + n, e.g. ch5 = 18; Invalid (-1) lies outside both ranges.
            /// </summary>
            public enum AccessChannel : int
            {
                Invalid = -1,
                Reserved = 0,
                Io = 1,
                Hmi = 2,
                ModbusRs485 = 3,
                FieldbusMainch = 4,
                Fieldbus5 = 5,
                Fieldbus6 = 6,
                Fieldbus7 = 7,
                Fieldbus8 = 8,
                Fieldbus9 = 9,
                Fieldbus10 = 10,
                Fieldbus11 = 11,
                Fieldbus12 = 12,
                EthernetIPch0 = 13,
                EthernetIPch1 = 14,
                EthernetIPch2 = 15,
                EthernetIPch3 = 16,
                EthernetIPch4 = 17,
                EthernetIPch5 = 18,
                EthernetIPch6 = 19,
                EthernetIPch7 = 20,
                EthernetIPch8 = 21,
                EthernetIPch9 = 22,
                EthernetIPch10 = 23,
                EthernetIPch11 = 24,
                EthernetIPch12 = 25,
                EthernetIPch13 = 26,
                EthernetIPch14 = 27,
                EthernetIPch15 = 28
            }


        }

        public class INH
        {
            /// <summary>
            /// Each RESET_ code is the negative of the code it undoes (1 and -1, 5 and -5). ON and
            /// OFF are aliases that share those values, so Enum.ToString on such a value cannot
            /// tell which name was meant.
            /// </summary>
            public enum Constant : int
            {
                DISABLED_ALL_FUNCTIONS = 0,
                FORCE_SERVO_ON = 1,
                DISABLE_EEPROM_WRITING = 5,
                RESET_FORCE_SERVO_ON = -1,
                RESET_DISABLE_EEPROM_WRITING = -5,
                // Power zone's buttons: ON forces servo on, OFF resets it.
                ON = FORCE_SERVO_ON,
                OFF = RESET_FORCE_SERVO_ON
            }
            public const string PATH = @"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P2_30|ATB#Value";
        }

        public class JOG
        {
            /// <summary>
            /// UNCHANGED is 65535, the largest ushort, which keeps it apart from the codes 0 to 2;
            /// the aliases share values with the codes above them, so casting back yields one value
            /// for two names.
            /// </summary>
            public enum Activate : ushort
            {
                STOP = 0,
                P_CCW = 1,
                N_CW = 2,
                UNCHANGED = 65535,
                // Jog panel's names; None queues a speed change only and leaves the command as is.
                None = UNCHANGED,
                Forward = P_CCW,
                Backward = N_CW,
                Disabled = STOP
            }

            /// <summary>
            /// The speed is in the EEPROM configuration while the activation command is in RAM, so
            /// the two are written to different configurations.
            /// </summary>
            public const string SPEED_PATH = @"MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P4_05|ATB#Value";
            public const string ACTIVATE_PATH = @"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_25|ATB#Value";
        }

        public class SEGMENT_DISPLAY
        {
            public const int NUMBER = 5;
            public const string HMI_1234_PATH = @"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_01|ATB#Value";
            public const string HMI_5_PATH = @"MDL#DeviceParameters|CFG#Main|CFG#RAM|PRM#ID_P10_02|ATB#Value";
        }


    }
}
