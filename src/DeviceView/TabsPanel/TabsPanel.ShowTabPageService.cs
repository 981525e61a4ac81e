/*
 * Exposes showing or hiding a tab page as a kernel service, unpacking owner id, tab page id and a
 * boolean and passing them to TabsPanel.ShowTabPage.
 */
namespace DeviceView.TabsPanel
{
    public partial class TabsPanel
    {
        // ---------------------------------------------------------
        // SHOW TAB PAGE SERVICE
        // ---------------------------------------------------------
        private class ShowTabPageService : TabsPanelService
        {
            public const string _ServiceId = "DeviceView.TabsPanel.ShowTab";

            // Function name
            private const string _FunctionNameDoExecute = "DoExecute";

            // Parameters names
            private const string _ParameterNameMyOwnerId = "myOwnerId";
            private const string _ParameterNameMyTabPageId = "myTabPageId";
            private const string _ParameterNameShowedState = "showedState";

            // Error messages
            private const string _ErrorMsgBadParametersCount = "{0}-{1} : find \"{2}\" parameters, should have \"{3}\".";
            private const string _ErrorMsgBadParameterType = "{0}-{1} : bad parameter type for parameter \"{2}\".";

            /// <summary>
            /// Positions are 0 for the owner id, 1 for the tab page id and 2 for the show flag;
            /// Count is 3.
            /// </summary>
            public enum ServiceArgs { OwnerId = 0, TabPageId, ShowedState, Count };

            public ShowTabPageService(TabsPanel myTabsPanel)
                : base(_ServiceId, myTabsPanel)
            {
            }

            protected override object[] LaunchService(object[] data)
            {
                object[] arguments = data;

                // Retrieve the well-typed arguments
                string myOwnerId = (string)arguments[(int)ServiceArgs.OwnerId];
                string myTabPageId = (string)arguments[(int)ServiceArgs.TabPageId];
                // This is a direct unbox: the element must be a boxed bool, otherwise an exception
                // is thrown here.
                bool showedState = (bool)arguments[(int)ServiceArgs.ShowedState];

                // Unlike ChangeVisibilityOfTabPage, hiding here releases the tab's referenced
                // panel and leaves the descriptor's visibility flag unchanged. Showing an already
                // shown tab, or hiding a hidden one, does nothing.
                MyTabsPanel.ShowTabPage(myOwnerId, myTabPageId, showedState);
                return new object[] { };
            }
        }
    }
}
