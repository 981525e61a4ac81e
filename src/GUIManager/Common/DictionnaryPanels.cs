/*
 * Indexes panel data two ways that are kept in step: by UI owner and then panel id, and by panel
 * id alone. Add fills both maps, lookups read whichever map matches the arguments, and
 * RemoveUIOwner removes an owner's panel ids from the flat map before dropping the owner.
 * Enumeration walks the flat map. Both map getters return the live dictionaries, so changes a
 * caller makes to them alter this object.
 */
using System.Collections;
using System.Collections.Generic;

namespace GUIManager.Common
{
    /// <summary>
    /// The panels of the GUI manager, by panel id and by UI owner. Enumerating gives the
    /// KeyValuePair&lt;string, PanelData&gt; of the flat map.
    /// </summary>
    public class DictionnaryPanels : IEnumerable<KeyValuePair<string, PanelData>>
    {
        /// <summary>
        /// Owner id to panel id to data; each owner has its own inner map.
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, PanelData>> panelsByIdsMapByUIOwner = new Dictionary<string, Dictionary<string, PanelData>>();
        /// <summary>
        /// Panel id to data across all owners, used by GetPanelData(panelId) and by enumeration.
        /// </summary>
        private readonly Dictionary<string, PanelData> panelsByIdsMap = new Dictionary<string, PanelData>();

        /// <summary>
        /// True when the UI owner holds panels
        /// </summary>
        public bool ContainsKey(string uiOwner)
        {
            // A null owner makes Dictionary.ContainsKey throw ArgumentNullException.
            return panelsByIdsMapByUIOwner.ContainsKey(uiOwner);
        }

        public Dictionary<string, PanelData> GetPanelIdsList()
        {
            return panelsByIdsMap;
        }

        public Dictionary<string, Dictionary<string, PanelData>> GetUIOwnersList()
        {
            return panelsByIdsMapByUIOwner;
        }

        /// <summary>
        /// Adds a panel to its owner; a panel id already known keeps its first data.
        /// </summary>
        public void Add(string uiOwnerId, PanelData panelData)
        {
            // The inner map is created on the owner's first panel.
            if (!panelsByIdsMapByUIOwner.ContainsKey(uiOwnerId))
                panelsByIdsMapByUIOwner.Add(uiOwnerId, new Dictionary<string, PanelData>());

            if (!panelsByIdsMapByUIOwner[uiOwnerId].ContainsKey(panelData.Id))
                panelsByIdsMapByUIOwner[uiOwnerId].Add(panelData.Id, panelData);

            // If two owners add the same panel id, this map keeps the first owner's data.
            if (!panelsByIdsMap.ContainsKey(panelData.Id))
                panelsByIdsMap.Add(panelData.Id, panelData);
        }

        public Dictionary<string, PanelData> GetPanelsByUIOwner(string uiOwner)
        {
            // Returns null, not an empty map, for an unknown owner.
            Dictionary<string, PanelData> panels = null;
            if (panelsByIdsMapByUIOwner.ContainsKey(uiOwner))
                panels = panelsByIdsMapByUIOwner[uiOwner];
            return panels;
        }

        /// <summary>
        /// Forgets the owner and its panels
        /// </summary>
        public void RemoveUIOwner(string uiOwner)
        {
            if (panelsByIdsMapByUIOwner.ContainsKey(uiOwner))
            {
                // Each of the owner's panel ids is removed from the flat map. A panel id that
                // another owner also holds therefore disappears from that map too.
                foreach (string panelId in panelsByIdsMapByUIOwner[uiOwner].Keys)
                    panelsByIdsMap.Remove(panelId);
                panelsByIdsMapByUIOwner.Remove(uiOwner);
            }
        }

        public PanelData GetPanelData(string panelId)
        {
            PanelData panelData = null;
            // The null check lets a null id return null instead of throwing.
            if (panelId != null && panelsByIdsMap.ContainsKey(panelId))
                panelData = panelsByIdsMap[panelId];
            return panelData;
        }

        public PanelData GetPanelData(string uiOwner, string panelId)
        {
            PanelData panelData = null;
            // Unlike the one-argument overload, a null owner or id throws here.
            if (panelsByIdsMapByUIOwner.ContainsKey(uiOwner) && panelsByIdsMapByUIOwner[uiOwner].ContainsKey(panelId))
                panelData = panelsByIdsMapByUIOwner[uiOwner][panelId];
            return panelData;
        }

        public IEnumerator<KeyValuePair<string, PanelData>> GetEnumerator()
        {
            // Changing the panels while this enumerator is in use makes the Dictionary enumerator
            // throw InvalidOperationException.
            return panelsByIdsMap.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}
