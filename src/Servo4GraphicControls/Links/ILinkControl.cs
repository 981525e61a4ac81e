/*
 * Internal contract through which a control is handed an ILinkManager instance.
 */
namespace Servo4GraphicControls.Links
{
    interface ILinkControl 
    {
        void SetLinkManager(ILinkManager linkManager);
    }
}
