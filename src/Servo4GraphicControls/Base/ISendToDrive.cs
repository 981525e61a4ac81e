/*
 * Internal contract giving an implementing control one settable flag, SendValueToDevice.
 */
namespace Servo4GraphicControls.Base
{
    interface ISendToDrive
    {
        bool SendValueToDevice { get; set; }
    }
}
