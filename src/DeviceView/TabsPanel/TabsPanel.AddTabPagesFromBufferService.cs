/*
 * Exposes bulk tab creation as a kernel service, taking an owner id and an XML tab page list
 * buffer and passing them to TabsPanel.AddTabPagesFromBuffer on the UI thread.
 */
using ArchitectureLayer.Architecture;

namespace DeviceView.TabsPanel
{
    public partial class TabsPanel
    {
        // ---------------------------------------------------------
        // ADD TAB PAGES FROM BUFFER SERVICE
        // ---------------------------------------------------------
        private class AddTabPagesFromBufferService : TabsPanelService
        {
            public const string _ServiceId = "DeviceView.TabsPanel.AddTabsFromBuffer";

            // Function name
            private const string _FunctionNameDoExecute = "DoExecute";

            // Parameters names
            private const string _ParameterNameMyOwnerId = "myOwnerId";
            private const string _ParameterNameMyTabPageListBuffer = "myTabPageListBuffer";
            private const string _ParameterNameMyBitmapAttributeFullPath = "myBitmapAttributeFullPath";
            private const string _ParameterNameMyPanelId = "myPanelId";

            // Error messages
            private const string _ErrorMsgBadParametersCount = "{0}-{1} : find \"{2}\" parameters, should have \"{3}\".";
            private const string _ErrorMsgBadParameterType = "{0}-{1} : bad parameter type for parameter \"{2}\".";

            /// <summary>
            /// Argument positions are 0 for the owner id and 1 for the XML buffer; Count gives the
            /// expected total of 2.
            /// </summary>
            public enum ServiceArgs { OwnerId = 0, TabPageListBuffer, Count };

            public AddTabPagesFromBufferService(TabsPanel myTabsPanel)
                : base(_ServiceId, myTabsPanel)
            {
            }

            protected override object[] LaunchService(object[] data)
            {
                object[] arguments = data;

                string myOwnerId = (string)arguments[(int)ServiceArgs.OwnerId];
                // The buffer is XML text, not a file path. It is validated against the tab page
                // list schema while being read, and each tab is described by the attributes of a
                // TabPageDescription element.
                string xmlBuffer = (string)arguments[(int)ServiceArgs.TabPageListBuffer];

                MyTabsPanel.AddTabPagesFromBuffer(myOwnerId, xmlBuffer);
                // Nothing is returned to the caller; all effects land on the panel's owner lists
                // and tab control.
                return new object[] { };
            }
        }
    }
}
