/*
 * Stores screen data in two dictionaries that are kept side by side: one groups screens by UI
 * owner id, and a flat one maps each screen id to its ScreenData across all owners. Add fills both
 * maps. RemoveUIOwner releases the owner's screens, disposes their panels and deletes their ids
 * from both maps. Clear empties both maps without releasing anything. Lookups by method return
 * null for unknown ids, while the indexer, Keys, Values and the enumerator all read the flat map.
 * The flat map holds one entry per id, so when owners share a screen id it keeps the first
 * ScreenData added.
 */
using System.Collections;
using System.Collections.Generic;
using GUILibraryInterfaces.BaseClassContainer;

namespace HMIManager
{
    public class DictionnaryScreens: IEnumerable
    {
        #region Private attributs
        /// <summary>
        /// List of screens by Uiowner
        /// Key : UIOwnerId
        /// Value : screens
        /// </summary>
        private readonly Dictionary<string, Dictionary<string, ScreenData>> screensByIdsMapByUIOwner = new Dictionary<string, Dictionary<string, ScreenData>>();
        /// <summary>
        /// Map of screens. 
        /// Key : ScreenMappedId (only Id without UIOwnerId)
        /// Value : ScreenData
        /// </summary>
        private readonly Dictionary<string, ScreenData> screensByIdsMap = new Dictionary<string, ScreenData>();
        #endregion

        #region Properties
        public ICollection Keys
        {
            get { return screensByIdsMap.Keys; }            
        }

        public ICollection Values
        {
            get { return screensByIdsMap.Values; }           
        }

        /// <summary>
        /// Unlike GetScreenData, an unknown key throws KeyNotFoundException from the underlying
        /// dictionary.
        /// </summary>
        public object this[string key]
        {
            get
            {
                return screensByIdsMap[key];
            }
        }
        #endregion

        /// <summary>
        /// This tests owner ids, not screen ids, even though Keys and the indexer work on screen
        /// ids.
        /// </summary>
        public bool ContainsKey(string key)
        {
            return screensByIdsMapByUIOwner.ContainsKey(key);
        }

        /// <summary>
        /// Returns the live flat dictionary, so changes made by callers alter this collection
        /// directly and bypass the per-owner map.
        /// </summary>
        public Dictionary<string, ScreenData> GetScreenIdsList()
        {
            return screensByIdsMap;
        }

        #region private methods      
        /// <summary>
        /// Dictionary.Add throws ArgumentException if the owner or any screen id is already
        /// present. In this class the method is only called with a new, empty map.
        /// </summary>
        private void Add(string uiOwner, Dictionary<string, ScreenData> screensList)
        {
            screensByIdsMapByUIOwner.Add(uiOwner, screensList);
            foreach (KeyValuePair<string, ScreenData> screen in screensList)
            {
                screensByIdsMap.Add(screen.Key, screen.Value);
            }
        }
        #endregion

        public Dictionary<string, Dictionary<string, ScreenData>> GetUIOwnersList()
        {
            return screensByIdsMapByUIOwner;
        }

        public void Add(string uiOwnerId, ScreenData screenData)
        {
            if (!screensByIdsMapByUIOwner.ContainsKey(uiOwnerId))
            {
                Dictionary<string, ScreenData> screensList = new Dictionary<string, ScreenData>();
                Add(uiOwnerId, screensList);
            }

            // Duplicate ids are ignored rather than replaced, so the first ScreenData for an id
            // stays in place.
            if (!screensByIdsMapByUIOwner[uiOwnerId].ContainsKey(screenData.Id))
            {
                screensByIdsMapByUIOwner[uiOwnerId].Add(screenData.Id, screenData);
            }

            // This is checked separately because another owner may already have put the same id in
            // the flat map; in that case the other owner's entry is kept.
            if (!screensByIdsMap.ContainsKey(screenData.Id))
            {
                screensByIdsMap.Add(screenData.Id, screenData);
            }
        }

        /// <summary>
        /// Only the references are dropped; screens are not released and panels are not disposed,
        /// unlike RemoveUIOwner.
        /// </summary>
        public void Clear()
        {
            screensByIdsMapByUIOwner.Clear();
            screensByIdsMap.Clear();
        }

        public Dictionary<string, ScreenData> GetScreensByUIOwner(string uiOwner)
        {
            Dictionary<string, ScreenData> screenDatas = null;

            if(screensByIdsMapByUIOwner.ContainsKey(uiOwner))
            {
                screenDatas = screensByIdsMapByUIOwner[uiOwner];
            }

            return screenDatas;
        }

        /// <summary>
        /// An unknown owner is a no-op. Flat-map entries are removed by id, so an entry with the
        /// same id that was added by another owner is removed as well.
        /// </summary>
        public void RemoveUIOwner(string uiOwner)
        {
            if (screensByIdsMapByUIOwner.ContainsKey(uiOwner))
            {
                Dictionary<string, ScreenData> screensList = screensByIdsMapByUIOwner[uiOwner];
                foreach (KeyValuePair<string, ScreenData> screen in screensList)
                {
                    if (screen.Value != null)
                    {
                        screen.Value.Release();
                        if (screen.Value.Panel != null)
                        {
                            // Delete the panel 
                            DestroyAndDisposePanel(screen.Value.Panel);
                        }
                    }    
                    if (screensByIdsMap.ContainsKey(screen.Key))
                    {
                        screensByIdsMap.Remove(screen.Key);
                    }
                }
            }

            // The owner entry is removed after the loop because screensList is being enumerated
            // there, and changing it mid-loop would throw InvalidOperationException.
            if (screensByIdsMapByUIOwner.ContainsKey(uiOwner))
            {
                screensByIdsMapByUIOwner[uiOwner].Clear();
                screensByIdsMapByUIOwner.Remove(uiOwner);
            }
        }

        /// <summary>
        /// A panel whose handle exists is destroyed on the thread that owns it. Invoke blocks until
        /// the UI thread re-enters this method, where InvokeRequired is then false. Without a
        /// handle, the panel is destroyed on the current thread.
        /// </summary>
        private void DestroyAndDisposePanel(PanelContainer panelContainer)
        {
            // check if we are in the IHM thead
            if (panelContainer.IsHandleCreated && panelContainer.InvokeRequired)
            {
                panelContainer.Invoke((System.Windows.Forms.MethodInvoker)(() => DestroyAndDisposePanel(panelContainer)));
                return;
            }
            panelContainer.DestroyLayout();
            panelContainer.Dispose();
        }

        /// <summary>
        /// Get ScreendData
        /// </summary>
        /// <param name="screenId">Screen Id</param>
        /// <returns>ScreenData</returns>
        public ScreenData GetScreenData(string screenId)
        {
            ScreenData screenData = null;
            if (screensByIdsMap.ContainsKey(screenId))
            {
                screenData = screensByIdsMap[screenId];
            }
            return screenData;
        }

        /// <summary>
        /// Get ScreenData
        /// </summary>
        /// <param name="uiOwner"></param>
        /// <param name="id"></param>
        /// <returns>ScreenData. Null if doesn't exist.</returns>
        public ScreenData GetScreenData(string uiOwner, string id)
        {
            ScreenData screenData = null;

            // The lookup is only within the given owner's map, so this can return a different
            // ScreenData than GetScreenData(id) when two owners share an id.
            if (this.screensByIdsMapByUIOwner.ContainsKey(uiOwner) && this.GetScreensByUIOwner(uiOwner).ContainsKey(id))
            {
                screenData = this.GetScreensByUIOwner(uiOwner)[id];
            }

            return screenData;
        }

        /// <summary>
        /// The non-generic enumerator yields boxed KeyValuePair&lt;string, ScreenData&gt; items
        /// from the flat map, keyed by screen id.
        /// </summary>
        public IEnumerator GetEnumerator()
        {
            return screensByIdsMap.GetEnumerator();
        }
    }
}
