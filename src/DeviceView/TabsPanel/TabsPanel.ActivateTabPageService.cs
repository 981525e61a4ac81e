/*
 * Exposes tab activation as a kernel service: the argument array holds an owner id and a tab page
 * id, which are unpacked and passed to TabsPanel.ActivateTabPage, on the UI thread as arranged by
 * the base class.
 */
namespace DeviceView.TabsPanel
{
    public partial class TabsPanel
    {
        // ---------------------------------------------------------
        // ACTIVATE TAB PAGE SERVICE
        // ---------------------------------------------------------
        private class ActivateTabPageService : TabsPanelService
        {
            public const string _ServiceId = "DeviceView.TabsPanel.ActivateTab";

            // Function name
            private const string _FunctionNameDoExecute = "DoExecute";

            // Parameters names
            private const string _ParameterNameMyOwnerId = "myOwnerId";
            private const string _ParameterNameMyTabPageId = "myTabPageId";

            // Error messages
            private const string _ErrorMsgBadParametersCount = "{0}-{1} : find \"{2}\" parameters, should have \"{3}\".";
            private const string _ErrorMsgBadParameterType = "{0}-{1} : bad parameter type for parameter \"{2}\".";

            /// <summary>
            /// Enum values are positions in the argument array: owner id at 0 and tab page id at 1,
            /// with Count giving the expected total of 2.
            /// </summary>
            public enum ServiceArgs { OwnerId = 0, TabPageId, Count };

            public ActivateTabPageService(TabsPanel myTabsPanel)
                : base(_ServiceId, myTabsPanel)
            {
            }

            protected override object[] LaunchService(object[] data)
            {
                object[] arguments = data;

                // Retrieve the well-typed arguments
                string myOwnerId = (string)arguments[(int)ServiceArgs.OwnerId];
                // Both positions are cast directly. A missing element throws
                // IndexOutOfRangeException, a non-string value throws InvalidCastException, and a
                // null element passes through unchanged.
                string myTabPageId = (string)arguments[(int)ServiceArgs.TabPageId];

                MyTabsPanel.ActivateTabPage(myOwnerId, myTabPageId);
                // This empty array is the service result, but TabsPanelService.DoExecute returns
                // its own empty array and does not forward this one.
                return new object[] { };
            }
        }
    }
}
