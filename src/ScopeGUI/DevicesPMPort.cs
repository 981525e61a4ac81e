/*
 * Hands the device PM tree to its owning ScopeGUIBrick and withdraws it again. The constructor
 * casts the owner, so an owner of any other type throws InvalidCastException at construction.
 */
using ArchitectureLayer.Architecture;
using RENLAVO.FM;
namespace ScopeGUI
{
	public class DevicesPMPort : FunctionalPort,IDevicesPMPort
	{

        private readonly ScopeGUIBrick scopeGUIBrick;

        public DevicesPMPort(IArchitectureElement owner)
            : base(owner)
        {
            scopeGUIBrick = (ScopeGUIBrick)owner;
        }

        public void SetDevicesPM(ScopeGUI.tools.ITreeElement devicesPM)
        {
            scopeGUIBrick.SetDevicesPM(devicesPM);
        }

        public void UnSetDevicesPM()
        {
            scopeGUIBrick.UnSetDevicesPM();
        }

        protected override void DoRelease()
        {

        }
	}
}
