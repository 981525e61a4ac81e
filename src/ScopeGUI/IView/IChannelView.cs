using ScopeGUI.Architecture.ScopeModel;
using ScopeGUI.Controller;

namespace ScopeGUI.IView
{
    /// <summary>
    /// The channel widget: the parameters shown on the channels, their colour and their traces.
    /// </summary>
    public interface IChannelView
    {
        ChannelController Presenter { get; set; }

        bool IsVisible { get; }

        void LoadData(ScopeData.ChannelData channelData, IScopeConfiguration iScopeConfiguration);

        void SelectTrace(string parameterPath, string deviceName, string traceId);

        void UnSelectChannels();
    }
}
