/*
 * Exposes removal of an owner and all its tab pages as a kernel service, passing the owner id to
 * TabsPanel.RemoveTabPageOwner.
 */
namespace DeviceView.TabsPanel
{
    public partial class TabsPanel
    {
        // ---------------------------------------------------------
        // REMOVE TAB PAGES OWNER SERVICE
        // ---------------------------------------------------------
        private class RemoveTabPagesOwnerService : TabsPanelService
        {
            public const string _ServiceId = "DeviceView.TabsPanel.RemoveTabsOwner";

            // Function name
            private const string _FunctionNameDoExecute = "DoExecute";

            // Parameters names
            private const string _ParameterNameMyOwnerId = "myOwnerId";

            // Error messages
            private const string _ErrorMsgBadParametersCount = "{0}-{1} : find \"{2}\" parameters, should have \"{3}\".";
            private const string _ErrorMsgBadParameterType = "{0}-{1} : bad parameter type for parameter \"{2}\".";

            /// <summary>
            /// A single argument sits at position 0; Count is 1.
            /// </summary>
            public enum ServiceArgs { OwnerId = 0, Count };

            public RemoveTabPagesOwnerService(TabsPanel myTabsPanel)
                : base(_ServiceId, myTabsPanel)
            {
            }

            protected override object[] LaunchService(object[] data)
            {
                object[] arguments = data;

                // Retrieve the well-typed argumentss
                string myOwnerId = (string)arguments[(int)ServiceArgs.OwnerId];

                // Removes every tab of the owner, releasing their panels, and then the owner entry
                // itself. The owner's attribute providers are left in place, and unknown owners
                // are ignored.
                MyTabsPanel.RemoveTabPageOwner(myOwnerId);
                return new object[] { };
            }
        }
    }
}
