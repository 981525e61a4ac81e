/*
 * Presenter bound to a GenericSketchViewHMIPanel, registered under the panel's id; it keeps the
 * panel reference and ignores responses to asynchronous requests.
 */
using GUILibraryInterfaces.BaseClassContainer;
using GUILibraryInterfaces.UIPresenter;
using KernelInterfaces.Techno;

namespace Servo4GraphicControls 
{
	public class GenericSketchViewHMIPresenter : HMIPresenter
	{
        private GenericSketchViewHMIPanel hmiPanel;

        public GenericSketchViewHMIPresenter(GenericSketchViewHMIPanel panel)
            : base(panel.PanelId, panel)
        {
            hmiPanel = panel;
        }

		#region Interfaces ascendantes : reponse service pour les parametres

        /// <summary>
        /// The empty body discards every response message the base class passes in.
        /// </summary>
        protected override void NotifyAsyncRequestFinish(UiResponseMessage[] responseMessages)
		{
		}
		#endregion Interfaces ascendantes : reponse service pour les parametres
	}
}
