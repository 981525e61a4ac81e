/*
 * Exposes registration of a parameters manager port for an owner as a kernel service, unpacking
 * the owner id and the provider from the argument array and passing them to
 * TabsPanel.AddAttributeProvider.
 */
using ParametersManager.Architecture;

namespace DeviceView.TabsPanel
{
    public partial class TabsPanel
    {
        // ---------------------------------------------------------
        // ADD ATTRIBUTE PROVIDER SERVICE
        // ---------------------------------------------------------
        public class AddAttributeProviderService : TabsPanelService
        {
            public const string _ServiceId = "DeviceView.TabsPanel.AddAttributeProvider";

            // Function name
            private const string _FunctionNameDoExecute = "DoExecute";

            // Parameters names
            private const string _ParameterNameMyOwnerId = "myOwnerId";
            private const string _ParameterNameAttributeProvider = "attributeProvider";

            // Error messages
            private const string _ErrorMsgBadParametersCount = "{0}-{1} : find \"{2}\" parameters, should have \"{3}\".";
            private const string _ErrorMsgBadParameterType = "{0}-{1} : bad parameter type for parameter \"{2}\".";

            /// <summary>
            /// Positions in the argument array are owner id at 0 and provider at 1; Count equals 2,
            /// the number of expected arguments.
            /// </summary>
            public enum ServiceArgs { OwnerId = 0, AttributeProvider, Count };

            public AddAttributeProviderService(TabsPanel myTabsPanel)
                : base(_ServiceId, myTabsPanel)
            {
            }

            protected override object[] LaunchService(object[] data)
            {
                object[] arguments = data;

                string myOwnerId = (string)arguments[(int)ServiceArgs.OwnerId];
                // This is a direct cast, so any object not implementing IParametersManagerPort
                // throws InvalidCastException before the panel is touched.
                IParametersManagerPort attributeProvider = (IParametersManagerPort)arguments[(int)ServiceArgs.AttributeProvider];

                // Runs on the UI thread because TabsPanelService.DoExecute marshals LaunchService
                // there when needed. A provider whose PMId is already stored for the owner is
                // ignored.
                MyTabsPanel.AddAttributeProvider(myOwnerId, attributeProvider);
                return new object[] { };
            }
        }
    }
}
