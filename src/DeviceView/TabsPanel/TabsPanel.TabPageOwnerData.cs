/*
 * Groups the tab descriptors registered by one owner id. The list is exposed directly, so callers
 * add and remove descriptors in place and insertion order is kept.
 */
using System.Collections.Generic;

namespace DeviceView.TabsPanel
{
    public partial class TabsPanel
    {
        public class TabPageOwnerData
        {
            private readonly string id;
            private readonly List<TabDescriptor> tabDescriptors = new List<TabDescriptor>();

            public TabPageOwnerData(string myId)
            {
                id = myId;
            }

            public string                       Id              => id;

            public List<TabDescriptor>  TabDescriptors
            {
                get
                {
                    return tabDescriptors;
                }
            }
        }
    }
}
