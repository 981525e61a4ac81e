/*
 * Finds an owner's entry by id in the panel's owner list, as an index or as the entry itself,
 * giving -1 or null when it is absent.
 */
using System.Collections.Generic;
using System;

namespace DeviceView.TabsPanel
{
    public partial class TabsPanel
    {
        // A helper class for owner tab page searching
        private class TabPageOwnerDataFinder
        {
            /// <summary>
            /// Holds the same list instance that TabsPanel owns, so owners added or removed there
            /// are seen by later searches without refreshing the finder.
            /// </summary>
            private readonly List<TabPageOwnerData> tabPageOwnersData;
            private string ownerToFind;

            public TabPageOwnerDataFinder(List<TabPageOwnerData> myTabPageOwners)
            {
                tabPageOwnersData = myTabPageOwners;
            }

            public int FindOwnerIndex(string theSearchedOwner)
            {
                ownerToFind = theSearchedOwner;
                return tabPageOwnersData.FindIndex(HasOwner);
            }

            public TabPageOwnerData FindOwnerData(string theSearchedOwnerId)
            {
                TabPageOwnerData theFoundData = null;

                // Find the index
                int index = FindOwnerIndex(theSearchedOwnerId);

                // Get tab page owner data if possible
                if (index != -1)
                {
                    theFoundData = tabPageOwnersData[index];
                }

                return theFoundData;
            }

            private bool HasOwner(TabPageOwnerData tabPageOwnerData)
            {
                // Compares ids exactly and case-sensitively. As in the tab finder, the search key
                // lives in a field between calls.
                return tabPageOwnerData.Id.Equals(ownerToFind);
            }
        }
    }
}
