/*
 * Two attribute path constants for device parameter values, in the pipe-separated MDL/CFG/PRM/ATB
 * form.
 */
namespace Servo4DeviceView
{
    class ServoDVConstants
    {
        public const string ATTRIBUTE_CONTROL_MODE = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P1_01_AB|ATB#Value";
        public const string P1_01_ATB_PATH = "MDL#DeviceParameters|CFG#Main|CFG#EEPROM|PRM#ID_P1_01|ATB#Value";
    }
}
