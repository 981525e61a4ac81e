/*
 * Exposes enabling or disabling one tab page as a kernel service, unpacking owner id, tab page id
 * and a boolean and passing them to TabsPanel.EnableTabPage.
 */
namespace DeviceView.TabsPanel
{
    public partial class TabsPanel
    {
        // ---------------------------------------------------------
        // ENABLE TAB PAGE SERVICE
        // ---------------------------------------------------------
        private class EnableTabPageService : TabsPanelService
        {
            public const string _ServiceId = "DeviceView.TabsPanel.EnableTab";

            // Function name
            private const string _FunctionNameDoExecute = "DoExecute";

            // Parameters names
            private const string _ParameterNameMyOwnerId = "myOwnerId";
            private const string _ParameterNameMyTabPageId = "myTabPageId";
            private const string _ParameterNameEnabledState = "enabledState";

            // Error messages
            private const string _ErrorMsgBadParametersCount = "{0}-{1} : find \"{2}\" parameters, should have \"{3}\".";
            private const string _ErrorMsgBadParameterType = "{0}-{1} : bad parameter type for parameter \"{2}\".";

            /// <summary>
            /// Positions are 0 for the owner id, 1 for the tab page id and 2 for the enabled flag;
            /// Count is the expected total of 3.
            /// </summary>
            public enum ServiceArgs { OwnerId = 0, TabPageId, EnabledState, Count };

            public EnableTabPageService(TabsPanel myTabsPanel)
                : base(_ServiceId, myTabsPanel)
            {
            }

            protected override object[] LaunchService(object[] data)
            {
                object[] arguments = data;

                // Retrieve the well-typed arguments
                string myOwnerId = (string)arguments[(int)ServiceArgs.OwnerId];
                string myTabPageId = (string)arguments[(int)ServiceArgs.TabPageId];
                // This is a direct unbox, so the element must be a boxed bool; null or any other
                // type throws before the panel is reached.
                bool enabledState = (bool)arguments[(int)ServiceArgs.EnabledState];

                // EnableTabPage ignores an unknown owner or tab id. The flag goes to the TabPage's
                // Enabled property whether or not the page is currently in the tab control.
                MyTabsPanel.EnableTabPage(myOwnerId, myTabPageId, enabledState);
                return new object[] { };
            }
        }
    }
}
