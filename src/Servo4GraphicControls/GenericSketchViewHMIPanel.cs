using GUILibraryInterfaces.FunctionalPanel;
using GUILibraryInterfaces.UIPresenter;

namespace Servo4GraphicControls
{
	/// <summary>
	/// Sketch view panel driven through a coded HMI presenter instead of direct parameter links.
	/// Derived panels override CreateHMIPresenter to return their own presenter.
	/// </summary>
	public class GenericSketchViewHMIPanel : FunctionalPanel
	{
		/// <summary>
		/// Keeps the screen id as the panel id, so the presenter sends its requests under it.
		/// </summary>
		public override HMIPresenter CreateHMIPresenter(string id)
		{
			panelId = id;
			return new GenericSketchViewHMIPresenter(this);
		}
	}
}
