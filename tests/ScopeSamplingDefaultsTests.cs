/*
 * Opens the device view's Scope tab online against the simulated drive and reads the text of the
 * duration, rate and point-count combo boxes through their private fields. Release comes before
 * the assertion, so a failed comparison still frees the frame. The expected defaults agree with
 * each other: 1000 points × 250 µs = 250 ms.
 */
using System.Windows.Forms;
using Frame;
using ScopeGUI;
using ScopeGUI.IView;
using ScopePanel.Widgets.Channels;
using ScopePanel.Widgets.Scope;
using Xunit;

namespace Tests
{
    // The sampling that the device view's Scope tab shows when it opens, against the simulated drive.
    public class ScopeSamplingDefaultsTests
    {
        [Fact]
        public void TheScopeTabOpensOnSamplingChoicesThatTheDriveOffers()
        {
            using FrameWindow frame = new FrameWindow { Interactive = false, Bus = "modbusserial" };
            DeviceTabsTests.Online(frame);
            ScopeView view = DeviceTabsTests.OpenTab<ScopeView>(frame, "Scope");
            ChannelWidget channels = (ChannelWidget)view.GetWidget<IChannelView>(WidgetType.Channel);
            string[] shown = { "cmbDuration", "cmbRate", "cmbNbOfPoints" };
            shown = System.Array.ConvertAll(shown, name => ((ComboBox)CommandZonesTests.Field(channels, name)).Text);
            frame.Release();
            Assert.Equal(new[] { "250 ms", "250 µs", "1000" }, shown);
        }
    }
}
