using GUILibraryInterfaces.BaseClassContainer;

namespace GUILibraryInterfaces.UIPresenter
{
    /// <summary>
    /// Presenter that a panel gets when it codes none of its own.
    /// </summary>
    public class HMIPresenterGeneric : HMIPresenter
    {
        public HMIPresenterGeneric(string id, PanelContainer panel)
            : base(id, panel)
        {
        }
    }
}
