/*
 * Exposes single-tab creation as a kernel service: five string arguments, plus an optional tab
 * order string, are unpacked and passed to TabsPanel.AddTabPage as a visible tab with an empty
 * help context.
 */
using ArchitectureLayer.Architecture;
using GUILibraryInterfaces.BaseClassContainer;
using ArchitectureLayer.Services;
using static GUILibraryInterfaces.Common.PropertyModel;

namespace DeviceView.TabsPanel
{
    public partial class TabsPanel
    {
        // ---------------------------------------------------------
        // ADD TAB PAGE SERVICE
        // ---------------------------------------------------------
        private class AddTabPageService : TabsPanelService
        {
            public const string _ServiceId = "DeviceView.TabsPanel.AddTab";

            // Function name
            private const string _FunctionNameDoExecute = "DoExecute";

            // Parameters names
            private const string _ParameterNameMyOwnerId = "myOwnerId";
            private const string _ParameterNameMyTabPageId = "myTabPageId";
            private const string _ParameterNameMyTitleAttributeFullPath = "myTitleAttributeFullPath";
            private const string _ParameterNameMyBitmapAttributeFullPath = "myBitmapAttributeFullPath";
            private const string _ParameterNameMyPanelId = "myPanelId";

            // Error messages
            private const string _ErrorMsgBadParametersCount = "{0}-{1} : find \"{2}\" parameters, should have \"{3}\".";
            private const string _ErrorMsgBadParameterType = "{0}-{1} : bad parameter type for parameter \"{2}\".";

            /// <summary>
            /// Count sits before TabOrder, so Count is 5 and TabOrder is 6. The optional order
            /// string is read from index 6, and only when the array has exactly 7 elements; index 5
            /// is not read.
            /// </summary>
            public enum ServiceArgs { OwnerId = 0, TabPageId, TitleAttributeFullPath, BitmapAttributeFullPath, PanelId, Count, TabOrder };

            public AddTabPageService(TabsPanel myTabsPanel)
                : base(_ServiceId, myTabsPanel)
            {
            }

            protected override object[] LaunchService(object[] data)
            {
                object[] arguments = data;

                // Retrieve well typed arguments
                string myOwnerId = (string)arguments[(int)ServiceArgs.OwnerId];
                string myTabPageId = (string)arguments[(int)ServiceArgs.TabPageId];
                string myTitleAttributeFullPath = (string)arguments[(int)ServiceArgs.TitleAttributeFullPath];
                string myBitmapAttributeFullPath = (string)arguments[(int)ServiceArgs.BitmapAttributeFullPath];
                string myPanelId = (string)arguments[(int)ServiceArgs.PanelId];
                // A value of -1 means no explicit order, and AddTabPageToTabControl then appends
                // the page instead of inserting it at a position.
                short tabOrder = -1;
                // With 5 or 6 arguments the order stays -1. With 7, the string at index 6 is
                // parsed: "3" gives 3, while "abc" or a value beyond the short range gives -1.
                if (arguments.Length == (int)ServiceArgs.TabOrder + 1)
                {
                    string tabOrderValueAsString = (string)arguments[(int)ServiceArgs.TabOrder];
                    if(!short.TryParse(tabOrderValueAsString, out tabOrder))
                    {
                        // by default do nothing
                        tabOrder = -1;
                    }

                }

                // The short widens to the int parameter. Passing true makes the page visible at
                // once, and the empty string becomes the help context stored in the page's Tag.
                MyTabsPanel.AddTabPage(myOwnerId, myTabPageId, myTitleAttributeFullPath, myBitmapAttributeFullPath, myPanelId, tabOrder, true, "");
                return new object[] { };
            }
        }
    }
}
