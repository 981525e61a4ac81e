using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;

namespace ScopeGUI.IView
{
    /// <summary>
    /// The capture widget: the parameters captured with the trace.
    /// </summary>
    public interface ICaptureView
    {
        CaptureDataController Presenter { get; set; }

        bool IsVisible { get; }

        void LoadData(ScopeData.CaptureData captureData, IScopeConfiguration iScopeConfiguration);
    }
}
