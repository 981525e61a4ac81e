/*
 * Exposes dropping every parameters manager port of one owner as a kernel service, passing the
 * owner id to TabsPanel.RemoveAttributeProviderOwner.
 */
namespace DeviceView.TabsPanel
{
    public partial class TabsPanel
    {
        // ---------------------------------------------------------
        // REMOVE ATTRIBUTE PROVIDER OWNERS SERVICE
        // ---------------------------------------------------------
        private class RemoveOwnerAttributeProvidersService : TabsPanelService
        {
            public const string _ServiceId = "DeviceView.TabsPanel.RemoveOwnerAttributeProviders";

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

            public RemoveOwnerAttributeProvidersService(TabsPanel myTabsPanel)
                : base(_ServiceId, myTabsPanel)
            {
            }

            protected override object[] LaunchService(object[] data)
            {
                object[] arguments = data;

                // This is a direct cast, so a non-string element throws InvalidCastException.
                string myOwnerId = (string)arguments[(int)ServiceArgs.OwnerId];
                // An unknown owner id is a no-op. The owner's tab pages are not touched; only
                // later GetAttribute lookups for that owner return null.
                MyTabsPanel.RemoveAttributeProviderOwner(myOwnerId);
                return new object[] { };
            }
        }
    }
}
