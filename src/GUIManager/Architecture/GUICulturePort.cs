using System.Globalization;
using ArchitectureLayer.Architecture;

namespace GUIManager.Architecture
{
    /// <summary>
    /// GUICulturePort of the GUI manager brick: hands the culture requests to the brick, which
    /// sends them to the HMI as events.
    /// </summary>
    public class GUICulturePort : FunctionalPort, IGUICulturePort
    {
        private readonly GUIManagerBrick guiManagerBrick;

        public GUICulturePort(IArchitectureElement owner) : base(owner)
        {
            this.guiManagerBrick = (GUIManagerBrick)owner;
        }

        protected override void DoRelease()
        {
        }

        public void SupendUI()
        {
            this.guiManagerBrick.SupendUI();
        }

        public void ResumeUI()
        {
            this.guiManagerBrick.ResumeUI();
        }

        public void ChangeUICulture(CultureInfo newCulture)
        {
            this.guiManagerBrick.ChangeUICulture(newCulture);
        }
    }
}
