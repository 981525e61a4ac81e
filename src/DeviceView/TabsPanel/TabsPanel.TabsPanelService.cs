/*
 * Base class for the panel's kernel services: DoExecute runs each subclass's LaunchService on the
 * panel's UI thread. When called from another thread it posts the work asynchronously with
 * BeginInvoke; otherwise it runs it inline. The caller gets an empty array back in both cases, and
 * in the posted case any exception surfaces on the UI thread rather than to the caller.
 */
using ArchitectureLayer.Services;
using System.Windows.Forms;

namespace DeviceView.TabsPanel
{
    public partial class TabsPanel
    {
        // A computer screen security between call service from new thread and cross thread access to GUI
        public abstract class TabsPanelService : SynchronousService
        {
            private readonly TabsPanel tabsPanel;

            protected TabsPanelService(string serviceId, TabsPanel myTabsPanel) : base(serviceId, myTabsPanel)
            {
                tabsPanel = myTabsPanel;
            }

            public TabsPanel MyTabsPanel => tabsPanel;

            protected override object[] DoExecute(params object[] arguments)
            {
                if (MyTabsPanel.InvokeRequired)
                {
                    // The argument array is wrapped in another array so that BeginInvoke passes it
                    // as the single object[] parameter instead of spreading its elements.
                    object[] theArguments = new[] { arguments };
                    LaunchServiceDeg executor = LaunchService;
                    MyTabsPanel.BeginInvoke(executor, theArguments);
                }
                else
                {
                    LaunchService(arguments);
                }

                return new object[] { };
            }

            private delegate object[] LaunchServiceDeg(object[] arguments);

            protected abstract object[] LaunchService(object[] data);
        }
    }
}
