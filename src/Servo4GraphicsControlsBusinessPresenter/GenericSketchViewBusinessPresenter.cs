/*
 * Records the panel id when initialized, reports success for setup and release, and returns null
 * for every request.
 */
using GUILibraryInterfaces.UIPresenter;
using KernelInterfaces.Techno;

namespace Servo4GraphicsControlsBusinessPresenter
{
    public class GenericSketchViewBusinessPresenter : FunctionalBusinessPresenter
    {
        public override UiResponseMessage TreatCurrentRequest(UiRequestMessage request)
        {
            return null;
        }

        public override bool InitializePresenter(string panelId)
        {
            // The id goes into the inherited panelId member; this method does not check for a null
            // or empty id.
            base.panelId = panelId;

            return true;
        }

        public override bool ReleasePresenter()
        {
            return true;
        }
    }
}
