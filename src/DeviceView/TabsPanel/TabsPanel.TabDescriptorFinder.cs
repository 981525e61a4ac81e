/*
 * Finds a descriptor in a list by tab page id and returns its index or the descriptor itself,
 * giving -1 or null when it is absent.
 */
using System.Collections.Generic;
using GUILibraryInterfaces.BaseClassContainer;
using System;

namespace DeviceView.TabsPanel
{
    public partial class TabsPanel
    {
        // A helper class for tab page searching
        private class TabDescriptorFinder
        {
            /// <summary>
            /// The search key is kept in a field that the predicate methods read, so one finder
            /// instance must not run two searches at the same time.
            /// </summary>
            private ReferencedPanelContainer panelToFind;
            private string idToFind;

            public TabDescriptorFinder()
            {
            }

            public int FindTabIndex(List<TabDescriptor> tabDescriptors, ReferencedPanelContainer theSearchedPanel)
            {
                panelToFind = theSearchedPanel;
                return tabDescriptors.FindIndex(HasPanel);
            }

            public int FindTabIndex(List<TabDescriptor> tabDescriptors, string theSearchedId)
            {
                idToFind = theSearchedId;
                // List.FindIndex returns the first match or -1. Ids are compared with
                // string.Equals, which is ordinal and case-sensitive.
                return tabDescriptors.FindIndex(HasId);
            }

            public TabDescriptor FindTabDescriptor(List<TabDescriptor> tabDescriptors, string theSearchedId)
            {
                TabDescriptor theFoundPage = null;

                int index = FindTabIndex(tabDescriptors, theSearchedId);

                if (index != -1)
                {
                    theFoundPage = tabDescriptors[index];
                }

                return theFoundPage;
            }

            private bool HasPanel(TabDescriptor tabDescriptor)
            {
                return tabDescriptor.MyTabPage.Controls.Contains(panelToFind);
            }

            private bool HasId(TabDescriptor tabDescriptor)
            {
                // Throws if a descriptor has a null id; a null search key simply never matches.
                return tabDescriptor.MyId.Equals(idToFind);
            }
        }
    }
}
