/*
 * Exposes removal of one parameters manager port from an owner as a kernel service, unpacking the
 * owner id and provider and passing them to TabsPanel.RemoveAttributeProvider.
 */
using ParametersManager.Architecture;

namespace DeviceView.TabsPanel
{
    public partial class TabsPanel
    {
        // ---------------------------------------------------------
        // REMOVE ATTRIBUTE PROVIDER SERVICE
        // ---------------------------------------------------------
        private class RemoveAttributeProviderService : TabsPanelService
        {
            public const string _ServiceId = "DeviceView.TabsPanel.RemoveAttributeProvider";

            // Function name
            private const string _FunctionNameDoExecute = "DoExecute";

            // Parameters names
            private const string _ParameterNameMyOwnerId = "myOwnerId";
            private const string _ParameterNameAttributeProvider = "attributeProvider";

            // Error messages
            private const string _ErrorMsgBadParametersCount = "{0}-{1} : find \"{2}\" parameters, should have \"{3}\".";
            private const string _ErrorMsgBadParameterType = "{0}-{1} : bad parameter type for parameter \"{2}\".";

            /// <summary>
            /// Positions are 0 for the owner id and 1 for the provider; Count is 2.
            /// </summary>
            public enum ServiceArgs { OwnerId = 0, AttributeProvider, Count };

            public RemoveAttributeProviderService(TabsPanel myTabsPanel)
                : base(_ServiceId, myTabsPanel)
            {
            }

            protected override object[] LaunchService(object[] data)
            {
                object[] arguments = data;

                // Retrieve the well typed arguments
                string myOwnerId = (string)arguments[(int)ServiceArgs.OwnerId];
                // The element must implement IParametersManagerPort or the cast throws. A null
                // element passes the cast, but if the owner is known, RemoveAttributeProvider then
                // throws when it reads PMId.
                IParametersManagerPort attributeProvider = (IParametersManagerPort)arguments[(int)ServiceArgs.AttributeProvider];

                // Removal is by the provider's PMId, so any provider object with the same PMId
                // removes the stored one. Tabs already built keep the attribute references they
                // fetched earlier.
                MyTabsPanel.RemoveAttributeProvider(myOwnerId, attributeProvider);
                return new object[] { };
            }
        }
    }
}
